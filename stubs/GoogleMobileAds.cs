// Stand-in of the Google Mobile Ads plug-in. No ad network is reached: LoadAd loads at once and
// raises AdLoaded, Show raises AdOpened then AdClosed, Destroy ends the ad. Each step is printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom
	}

	public enum Gender
	{
		Unknown,
		Male,
		Female
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";

		public class Builder
		{
			private readonly List<string> m_TestDevices = new List<string>();

			/// <summary>
			/// Only AddTestDevice keeps its argument, and Build drops even those; the plug-in's
			/// builder carries keywords, gender, birthday, the child-directed flag, extras and test
			/// devices into the request.
			/// </summary>
			public Builder AddTestDevice(string device_id) { m_TestDevices.Add(device_id); return this; }
			public Builder AddKeyword(string keyword) { return this; }
			public Builder SetGender(Gender gender) { return this; }
			public Builder SetBirthday(DateTime birthday) { return this; }
			public Builder TagForChildDirectedTreatment(bool value) { return this; }
			public Builder AddExtra(string key, string value) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	// What a banner and an interstitial share.
	public abstract class Ad
	{
		private readonly string m_Kind;
		protected bool m_Loaded;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		protected Ad(string kind, string ad_unit_id)
		{
			m_Kind = kind + " " + ad_unit_id;
		}

		public void LoadAd(AdRequest request)
		{
			m_Loaded = true;
			Debug.Log("AD: " + m_Kind + " loaded");
			AdLoaded?.Invoke(this, EventArgs.Empty);
		}

		protected void Open()
		{
			Debug.Log("AD: " + m_Kind + " shown");
			AdOpened?.Invoke(this, EventArgs.Empty);
			AdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			m_Loaded = false;
			Debug.Log("AD: " + m_Kind + " destroyed");
		}
	}

	public class BannerView : Ad
	{
		public BannerView(string ad_unit_id, AdSize size, AdPosition position) : base("banner", ad_unit_id)
		{
		}
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string ad_unit_id) : base("interstitial", ad_unit_id)
		{
		}

		public bool IsLoaded()
		{
			return m_Loaded;
		}

		public void Show()
		{
			if (m_Loaded)
				Open();
		}
	}
}
