// Stand-in for the Google Analytics component: prints each event; sends nothing.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogEvent(EventHitBuilder builder)
	{
		System.Console.WriteLine("analytics: " + builder);
	}
	public void DispatchHits() { }
}
