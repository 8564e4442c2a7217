// Stand-in for the AdMob plug-in: a banner that logs its loading and showing.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdSize
	{
		Banner
	}

	public enum AdPosition
	{
		Bottom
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

	public class BannerView
	{
		string id;
		AdPosition position;

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			id = adUnitId;
			this.position = position;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("AdMob: banner " + id + " loaded");
		}

		public void Show()
		{
			Debug.Log("AdMob: banner " + id + " shown at " + position);
		}
	}
}
