// Stand-in for the Google Analytics component: keeps and prints each event; sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	/// <summary>Every event logged in this process, oldest first (tests may read or clear it).</summary>
	public static readonly List<EventHitBuilder> listEvent = new List<EventHitBuilder>();

	public void LogEvent(EventHitBuilder builder)
	{
		listEvent.Add(builder);
		System.Console.WriteLine("analytics: " + builder);
	}
	public void DispatchHits() { }
}
