/*
 * Loads an interstitial ad on Awake for lite profiles. When the ad is closed or fails to load, it
 * destroys the ad and loads scene index 1. ShowAd is the exit path: it shows the ad in lite builds
 * outside the editor, and otherwise goes straight to scene 1.
 */
using System;
using UnityEngine;

public class InterAdScene : MonoBehaviour
{
	private GoogleMobileAds.Api.InterstitialAd	m_intstAd;

	void Awake ()
	{
		if( Defines.MyProfile.bLite )
			InitInterAd();
	}

	public void InitInterAd() {
		m_intstAd = new GoogleMobileAds.Api.InterstitialAd("ca-app-pub-0000000000000000/0000000000");
		
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
				.Build ();
		
		m_intstAd.AdLoaded += HandleAdLoaded;
		m_intstAd.AdClosed += HandleAdClosed;
		// Load failure reuses the close handler, so an error still moves on to scene 1 as a close
		// would.
		m_intstAd.AdFailedToLoad += HandleAdClosed;
		
		m_intstAd.LoadAd (request);

	}
	
	public void CloseInterAd() {
		if (m_intstAd != null) {
			m_intstAd.Destroy();
			m_intstAd = null;
		}
	}
	
	public void HandleAdLoaded(object sender, EventArgs args) {
	}

	public void HandleAdClosed(object sender, EventArgs args) {
		DestroyAd ();
		Application.LoadLevel(1);
	}

	public void ShowAd() {
		if( Defines.MyProfile.bLite && !Application.isEditor )
		{
			m_intstAd.Show ();
		}
		else
		{
			Debug.Log("Exit");
			Application.LoadLevel(1);
		}
	}
	
	public void DestroyAd() {
		if (m_intstAd != null) {
			m_intstAd.Destroy();
			m_intstAd = null;
			
		}
	}
}
