// Stand-in for the Google Mobile Ads interstitial. There is no ad network here: a blank ad loads at
// once (AdLoaded), and Show shows it; the player closes it on the next frame (AdClosed). Each step is
// printed.
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdClosed;
		/// <summary>A blank ad never fails to load, so this is never raised. Declared with EventArgs, which
		/// the game's handlers take; the game's own AdFailedToLoadEventArgs derives from it.</summary>
		public event EventHandler<EventArgs> AdFailedToLoad;

		bool m_bLoaded, m_bDestroyed;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request)
		{
			if (m_bDestroyed) return;
			m_bLoaded = true;
			Console.WriteLine("ad interstitial: loaded");
			if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
		}
		public void Show()
		{
			if (m_bDestroyed || !m_bLoaded) { Console.WriteLine("ad interstitial: not loaded"); return; }
			m_bLoaded = false;
			Console.WriteLine("ad interstitial: shown");
			UnityEngine.Engine.NextFrame(() =>
			{
				Console.WriteLine("ad interstitial: closed");
				if (AdClosed != null) AdClosed(this, EventArgs.Empty);
			});
		}
		public void Destroy()
		{
			if (m_bDestroyed) return;
			m_bDestroyed = true;
			m_bLoaded = false;
			Console.WriteLine("ad interstitial: destroyed");
		}
	}
}
