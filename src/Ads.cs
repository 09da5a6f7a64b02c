using UnityEngine;
using GoogleMobileAds.Api;

public class Ads: MonoBehaviour 
{	

	void Awake()
	{
	}

	BannerView m_banner;
	
	public void InitBanner()
	{
		// Creates and requests a smart banner at the bottom, in place of the one an earlier call made.
		if(m_banner != null)
			m_banner.Destroy();
		m_banner = new BannerView("YOUR_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Bottom);

		AdRequest request = new AdRequest.Builder().Build();
		m_banner.LoadAd (request);

		m_banner.Show();
	}

	public void CloseBanner()
	{
		if(m_banner != null)
		{
			m_banner.Hide();
		}
	}

	/// <summary>
	/// Releases the native banner along with this object.
	/// </summary>
	void OnDestroy(){
		if(m_banner != null)
		{
			m_banner.Destroy();
			m_banner = null;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
