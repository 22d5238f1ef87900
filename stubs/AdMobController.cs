// Stand-in for the Android ad plugin behind AdManager (SA_Singleton, AndroidAdMobController).
// No ad network: loading succeeds at once, and a shown ad is closed at once, as by the player.
using System;
using UnityEngine;

public class SA_Singleton<T> where T : new()
{
	static T instance;

	public static T Instance { get { if (instance == null) instance = new T(); return instance; } }
}

public class AndroidAdMobController
{
	public Action OnInterstitialLoaded;
	public Action OnInterstitialClosed;

	public void Init(string bannerId, string interstitialId)
	{
		Debug.Log("AdMob: init, banner " + bannerId + ", interstitial " + interstitialId);
	}

	public void LoadInterstitialAd()
	{
		Debug.Log("AdMob: interstitial loaded");
		if (OnInterstitialLoaded != null) OnInterstitialLoaded();
	}

	public void ShowInterstitialAd()
	{
		Debug.Log("AdMob: interstitial shown");
		if (OnInterstitialClosed != null) OnInterstitialClosed();
	}
}
