/*
 * Initializes Unity Ads on Start with test mode off; ViewAD shows the default placement only when
 * an ad is ready, and only logs the result.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : iGoSingleTone<UnityAds>
{
	// Use this for initialization
	void Start() 
	{
		Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
		
	}
	
	public void ViewAD()
	{
		if (Advertisement.isReady())
		{
			ShowOptions options = new ShowOptions();

			options.pause = false;

			options.resultCallback = result =>
			{
				Debug.Log(result.ToString());

				if (result == ShowResult.Finished) {
					Debug.Log("ViewAD. result: " + result.ToString());
				}

			};

			Advertisement.Show(null, options);
		}
	}
}
