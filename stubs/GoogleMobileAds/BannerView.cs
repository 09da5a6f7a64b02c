// Stand-in for the Google Mobile Ads banner view. There is no ad network here: a blank banner loads
// at once, and each step is printed.
using System;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		readonly AdPosition m_position;
		bool m_bLoaded, m_bDestroyed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { m_position = position; }

		public void LoadAd(AdRequest request)
		{
			if (m_bDestroyed) return;
			m_bLoaded = true;
			Console.WriteLine("ad banner: loaded");
		}
		public void Show()
		{
			if (m_bDestroyed) return;
			Console.WriteLine(m_bLoaded ? "ad banner: shown at " + m_position : "ad banner: not loaded");
		}
		public void Hide()
		{
			if (m_bDestroyed) return;
			Console.WriteLine("ad banner: hidden");
		}
		public void Destroy()
		{
			if (m_bDestroyed) return;
			m_bDestroyed = true;
			Console.WriteLine("ad banner: destroyed");
		}
	}
}
