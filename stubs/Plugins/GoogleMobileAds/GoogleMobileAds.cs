// Stand-in for the Google Mobile Ads plug-in (AdSize, AdRequest and its ad client): not the
// plug-in and no ad service. The factory builds the ad client, which logs each call and counts as loaded once LoadAd was called.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}

namespace GoogleMobileAds
{
	internal class GoogleMobileAdsClientFactory
	{
		internal static GoogleMobileAds.Common.IGoogleMobileAdsBannerClient BuildBannerClient()
		{
			return new GoogleMobileAds.Common.AdClient();
		}

		internal static GoogleMobileAds.Common.IGoogleMobileAdsInterstitialClient BuildInterstitialClient()
		{
			return new GoogleMobileAds.Common.AdClient();
		}
	}
}

namespace GoogleMobileAds.Common
{
	internal class AdClient : IGoogleMobileAdsBannerClient, IGoogleMobileAdsInterstitialClient
	{
		bool loaded;

		static void Log(string call)
		{
			Debug.Log("[Ads] " + call);
		}

		public void CreateBannerView(string adUnitId, GoogleMobileAds.Api.AdSize adSize, GoogleMobileAds.Api.AdPosition position) { Log("CreateBannerView " + position); }
		public void LoadAd(GoogleMobileAds.Api.AdRequest request) { Log("LoadAd"); loaded = true; }
		public void ShowBannerView() { Log("ShowBannerView"); }
		public void HideBannerView() { Log("HideBannerView"); }
		public void DestroyBannerView() { Log("DestroyBannerView"); loaded = false; }
		public void CreateInterstitialAd(string adUnitId) { Log("CreateInterstitialAd"); }
		public bool IsLoaded() { return loaded; }
		public void ShowInterstitial() { Log("ShowInterstitial"); }
		public void DestroyInterstitial() { Log("DestroyInterstitial"); loaded = false; }
	}
}
