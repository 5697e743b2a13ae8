/*
 * Extension method that lazily splits a string into consecutive chunks of a fixed length; the last
 * chunk may be shorter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class StringExtensions
{
    public static IEnumerable<string> SplitInParts(this string given_string, int part_length)
    {
        if ( given_string == null )
            throw new ArgumentNullException("s");

        if ( part_length <= 0 )
            throw new ArgumentException("Part length has to be positive.", "partLength");

        // "abcdefg" with length 3 yields "abc", "def", "g". Because this is an iterator, the
        // argument checks run on first enumeration, not at the call.
        for ( var i = 0 ; i < given_string.Length ; i += part_length )
            yield return given_string.Substring(i, Math.Min(part_length, given_string.Length - i));
    }
}
