// Stand-in for the Android plugin's AdMob controller (ads are not served here).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

public class GoogleMobileAdBanner {
	public int id;
	public GADBannerSize size;
	public TextAnchor anchor;
	public int x, y;   // custom position, when made with one
	public bool IsVisible { get; internal set; }

	// Noted only on a change, since the game calls these every frame.
	public void Show() { if (!IsVisible) { IsVisible = true; Player.note("ads: banner " + id + " shown"); } }
	public void Hide() { if (IsVisible) { IsVisible = false; Player.note("ads: banner " + id + " hidden"); } }
	public void Refresh() { Player.note("ads: banner " + id + " refreshed"); }

	public void SetBannerPosition(TextAnchor a) { anchor = a; Player.note("ads: banner " + id + " moved to " + a); }
}

public class AndroidAdMobController : EventDispatcher {
	public string banner_unit_id;
	public string interstitial_unit_id;
	public List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();
	public bool interstitial_loaded;
	public int interstitials_opened;
	public GADInAppResolution? in_app_resolution;   // null until one is recorded
	int next_id = 1;

	public void Init(string bannerUnitId) { banner_unit_id = bannerUnitId; }
	public void SetInterstisialsUnitID(string unitId) { interstitial_unit_id = unitId; }

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		return add_banner(anchor, 0, 0, size, anchor.ToString());
	}

	public GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size) {
		return add_banner(TextAnchor.UpperLeft, x, y, size, x + "," + y);
	}

	// Shown once loaded, as AdMob does.
	GoogleMobileAdBanner add_banner(TextAnchor anchor, int x, int y, GADBannerSize size, string where) {
		GoogleMobileAdBanner b = new GoogleMobileAdBanner { id = next_id++, anchor = anchor, x = x, y = y, size = size, IsVisible = true };
		banners.Add(b);
		Player.note("ads: banner " + b.id + " " + size + " shown at " + where);
		return b;
	}

	public void DestroyBanner(int id) {
		GoogleMobileAdBanner b = banners.Find(x => x.id == id);
		if (b == null) return;
		b.IsVisible = false;
		banners.Remove(b);
		Player.note("ads: banner " + id + " destroyed");
	}

	public void LoadInterstitialAd() {
		interstitial_loaded = true;
		Player.note("ads: interstitial loaded");
		dispatch("on_interstitial_ad_loaded");
	}

	// Opens only a loaded one; each load is shown once.
	public void ShowInterstitialAd() {
		if (!interstitial_loaded) return;
		interstitial_loaded = false;
		interstitials_opened++;
		Player.note("ads: interstitial opened");
		dispatch("on_interstitial_ad_opened");
	}

	public void StartInterstitialAd() { LoadInterstitialAd(); ShowInterstitialAd(); }

	// The host's purchase tap on an ad.
	public void request_in_app(string productId) { dispatch("on_ad_purchase_request", productId); }

	public void RecordInAppResolution(GADInAppResolution resolution) {
		in_app_resolution = resolution;
		Player.note("ads: in-app resolution " + resolution);
	}
}
