// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api), an ad service that is not rebuilt: ads load
// as blank ads at once, and nothing is shown or paid.
using System;
using EngineHost;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public abstract class Ad
	{
		bool loaded;
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		// Loads a blank ad and raises AdLoaded.
		public void LoadAd(AdRequest request)
		{
			Player.Write("Ads: " + GetType().Name + " requested");
			loaded = true;
			if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
		}
		public bool IsLoaded() { return loaded; }
		// Raises AdOpened; the ad is then no longer loaded.
		public void Show()
		{
			Player.Write("Ads: " + GetType().Name + " shown");
			loaded = false;
			if (AdOpened != null) AdOpened(this, EventArgs.Empty);
		}
		public void Destroy()
		{
			Player.Write("Ads: " + GetType().Name + " destroyed");
			loaded = false;
		}
	}

	public class BannerView : Ad
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) { }
	}

	public interface IInAppPurchaseResult
	{
		void FinishPurchase();
	}

	// Declared for the handler; the billing stand-in never reports anything as paid.
	public interface IInAppPurchaseHandler
	{
		void OnInAppPurchaseFinished(IInAppPurchaseResult result);
		bool IsValidPurchase(string sku);
		string AndroidPublicKey { get; }
	}
}
