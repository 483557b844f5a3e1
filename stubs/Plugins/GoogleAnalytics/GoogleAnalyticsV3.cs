// Stand-in for the Google Analytics plug-in (GoogleAnalyticsV3, EventHitBuilder): not the plug-in.
// Nothing is sent: each hit is logged.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public static GoogleAnalyticsV3 getInstance()
	{
		return (GoogleAnalyticsV3)FindObjectOfType(typeof(GoogleAnalyticsV3));
	}

	public void LogScreen(string title)
	{
		Debug.Log("[Analytics] screen " + title);
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Debug.Log("[Analytics] event " + builder.category + "/" + builder.action);
	}
}

public class EventHitBuilder
{
	internal string category = string.Empty;
	internal string action = string.Empty;

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		category = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		action = eventAction;
		return this;
	}
}
