/*
 * Creates, loads and shows Google Mobile Ads banner and interstitial ads in a Unity scene, and
 * logs each ad event to the console. RequestBanner and RequestInterstitial skip the request when
 * the device reports no network. Otherwise they build a fresh ad object, wire its six events to
 * this component's handlers and load it with the request from createAdRequest. ShowInterstitial
 * and the Destroy methods call through the stored fields, so the matching Request method must have
 * created an instance first. When an ad sends the user out of the app, its handler unsubscribes
 * every handler and destroys that ad.
 */
using UnityEngine;
using System;
using System.Xml.XPath;
using GoogleMobileAds;
using GoogleMobileAds.Api;




/// <summary>
/// Owns one banner and one interstitial at a time; each Request call destroys the stored instance
/// before it replaces it.
/// </summary>
public class AdManager : MonoBehaviour {

    /// <summary>
    /// Current banner; stays null until a RequestBanner call gets past the network check.
    /// </summary>
    private BannerView bannerView;
    /// <summary>
    /// Current interstitial; stays null until a RequestInterstitial call gets past the network
    /// check.
    /// </summary>
    private InterstitialAd interstitial;

    /// <summary>
    /// Unity creates MonoBehaviours through AddComponent, so the protected constructor keeps other
    /// code from calling new.
    /// </summary>
    protected AdManager()
    { }
	
    
	/// <summary>
	/// Returns the stored view as is, which may be null or may already have been destroyed by
	/// HandleAdLeftApplication.
	/// </summary>
	public BannerView GetBanner(){
	
		return bannerView;
	}
	
	public InterstitialAd GetInterstitial(){
	
			return interstitial;
	}
	
	/// <summary>
	/// Precondition: RequestBanner has created a banner, since the field is used without a null
	/// check.
	/// </summary>
	public void DestroyBanner(){
		bannerView.Destroy ();
	}
	
	/// <summary>
	/// Precondition: RequestInterstitial has created an interstitial, since the field is used
	/// without a null check.
	/// </summary>
	public void DestroyInterstitial(){
		interstitial.Destroy ();
	}
	
	public void RequestBanner(){
	
		// Unity's reachability flag only tells whether a network route exists. When it reports
		// none, any banner already stored is left untouched.
		if(Application.internetReachability == NetworkReachability.NotReachable){
			print ("NO INTERNET CONNECTION!!! --> BANNER REQUEST");
			return;
		}
	
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
		if(bannerView != null){
			bannerView.Destroy ();
		}
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

		// Handlers are attached before LoadAd, so the AdLoaded or AdFailedToLoad answer to this
		// load reaches them.
		this.bannerView.AdLoaded += this.HandleAdLoaded;
		this.bannerView.AdFailedToLoad += this.HandleAdFailedToLoad;
		this.bannerView.AdOpened += this.HandleAdOpened;
		this.bannerView.AdClosing += this.HandleAdClosing;
		this.bannerView.AdClosed += this.HandleAdClosed;
		this.bannerView.AdLeftApplication += this.HandleAdLeftApplication;
		
		// Both ad kinds use the same request settings.
		AdRequest request = createAdRequest();
        
		bannerView.LoadAd(request);

    }


	public void RequestInterstitial(){

		if(Application.internetReachability == NetworkReachability.NotReachable){
			print ("NO INTERNET CONNECTION!!! --> INTERSTITIAL_REQUEST");
			return;
		}

   		string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		
		if(interstitial != null){
			interstitial.Destroy ();
		}
        interstitial = new InterstitialAd(adUnitId);
		interstitial.AdLoaded += HandleInterstitialLoaded;
        interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.AdOpened += HandleInterstitialOpened;
        interstitial.AdClosing += HandleInterstitialClosing;
        interstitial.AdClosed += HandleInterstitialClosed;
        interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
		
        AdRequest request = createAdRequest();
        
        // Loading is asynchronous: ShowInterstitial only succeeds once IsLoaded turns true, which
        // HandleInterstitialLoaded reports.
        interstitial.LoadAd(request);
    }
	
	/// <summary>
	/// Builds the request shared by both ad kinds. It registers the simulator and one device ID as
	/// test devices, adds a keyword, and sets gender and a birthday for targeting. It also marks
	/// the request as not child-directed and passes one extra key-value pair.
	/// </summary>
	private AdRequest createAdRequest(){
	
		return new AdRequest.Builder ()
                .AddTestDevice (AdRequest.TestDeviceSimulator)
                .AddTestDevice ("YOUR_TEST_DEVICE_ID")
				.AddKeyword ("YOUR_AD_UNIT_ID")
                .SetGender (Gender.Male)
                .SetBirthday (new DateTime (1985, 1, 1))
                .TagForChildDirectedTreatment (false)
                .AddExtra ("color_bg", "9B30FF")
                .Build ();
	
	}


    public void ShowInterstitial()
    {

        // When the ad has not finished loading, nothing is shown and no new request is made. The
        // caller has to try again later.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            print("Interstitial is not ready yet.");

        }

    }



    /// <summary>
    /// The banner handlers below only log; HandleAdLeftApplication is the only one with side
    /// effects.
    /// </summary>
    public void HandleAdLoaded(object sender, EventArgs args)
    {
            print("HandleAdLoaded event received.");

     }

    /// <summary>
    /// args.Message carries the SDK's reason for the failure. No retry is scheduled.
    /// </summary>
    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
   
     }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
     }

	
    private void HandleAdClosing(object sender, EventArgs args)
    {
        print("HandleAdClosing event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    /// <summary>
    /// After cleanup the field still points at the destroyed view until the next RequestBanner
    /// replaces it.
    /// </summary>
    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
	
		this.bannerView.AdLoaded -= this.HandleAdLoaded;
		this.bannerView.AdFailedToLoad -= this.HandleAdFailedToLoad;
		this.bannerView.AdOpened -= this.HandleAdOpened;
		this.bannerView.AdClosing -= this.HandleAdClosing;
		this.bannerView.AdClosed -= this.HandleAdClosed;
		this.bannerView.AdLeftApplication -= this.HandleAdLeftApplication;

		bannerView.Destroy ();
		
		print ("CLEANED_UP_BANNER");
    }

	
	public void HandleInterstitialLoaded(object sender, EventArgs args)
        {
            print("HandleInterstitialLoaded event received.");

         }

        public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
       
         }

        public void HandleInterstitialOpened(object sender, EventArgs args)
        {
           print("HandleInterstitialOpened event received");
         }

		
        private void HandleInterstitialClosing(object sender, EventArgs args)
        {
            print("HandleInterstitialClosing event received");
        }

        public void HandleInterstitialClosed(object sender, EventArgs args)
        {
            print("HandleInterstitialClosed event received");
        }

        /// <summary>
        /// Mirrors HandleAdLeftApplication for the interstitial. The field keeps the destroyed
        /// instance until the next RequestInterstitial.
        /// </summary>
        public void HandleInterstitialLeftApplication(object sender, EventArgs args)
        {
            print("HandleInterstitialLeftApplication event received");
		
		
		interstitial.AdLoaded -= HandleInterstitialLoaded;
		interstitial.AdFailedToLoad -= HandleInterstitialFailedToLoad;
		interstitial.AdOpened -= HandleInterstitialOpened;
		interstitial.AdClosing -= HandleInterstitialClosing;
		interstitial.AdClosed -= HandleInterstitialClosed;
		interstitial.AdLeftApplication -= HandleInterstitialLeftApplication;
		
		interstitial.Destroy ();
		
		print ("CLEANED_UP_INTERSTITIAL");
    }
	
	
	
	
	
	/// <summary>
	/// Returns the same field as GetInterstitial.
	/// </summary>
	public InterstitialAd GetGADInterstitial(){
	
		return interstitial;
	}
}
