// Stand-in for the Google Mobile Ads interstitial. There is no ad network here: a blank ad loads at
// once (AdLoaded), and Show shows it and closes it (AdClosed); each step is printed.
using System;
using System.Reflection;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdClosed;
		/// <summary>Raised only when a test sets bNoFill. Its argument is the game's own
		/// GoogleMobileAds.Api.AdFailedToLoadEventArgs, found by name, as this library cannot refer to
		/// the game's types; so the declared type is EventArgs, which the game's handlers take.</summary>
		public event EventHandler<EventArgs> AdFailedToLoad;

		/// <summary>Set by a test: loads fail (no fill) until it is cleared.</summary>
		public static bool bNoFill;

		bool m_bLoaded, m_bDestroyed;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request)
		{
			if (m_bDestroyed) return;
			if (bNoFill)
			{
				Console.WriteLine("ad interstitial: failed to load");
				if (AdFailedToLoad != null) AdFailedToLoad(this, FailedArgs("No fill"));
				return;
			}
			m_bLoaded = true;
			Console.WriteLine("ad interstitial: loaded");
			if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
		}
		public void Show()
		{
			if (m_bDestroyed || !m_bLoaded) { Console.WriteLine("ad interstitial: not loaded"); return; }
			m_bLoaded = false;
			Console.WriteLine("ad interstitial: shown");
			Console.WriteLine("ad interstitial: closed");
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}
		/// <summary>The game's AdFailedToLoadEventArgs (in the Game library) with its Message set.</summary>
		static EventArgs FailedArgs(string message)
		{
			Type t = Type.GetType("GoogleMobileAds.Api.AdFailedToLoadEventArgs, Game", false);
			if (t == null) return EventArgs.Empty;
			EventArgs args = (EventArgs)Activator.CreateInstance(t);
			PropertyInfo p = t.GetProperty("Message");
			if (p != null) p.SetValue(args, message);
			return args;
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
