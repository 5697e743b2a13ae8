/*
 * At Start, sets the text of this object's UI Text by object name: "Text" gets "GET" and "10" gets
 * "12"; any other name is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetTitleText : MonoBehaviour 
{
    void Start () 
    {
        switch (name)
        {
            case "Text":
                GetComponent<Text>().text = "GET";
                break;
            case "10":
                GetComponent<Text>().text = "12";
                break;
        }
    }

    void Update () {
	
	}
}
