// Stand-in for the second Android ad plugin behind AdmobAdListener (AdmobAdAgent, AdmobAd).
// The events are plain delegates, raised by the plugin's native side, here by whoever stands in for it.
using System;
using UnityEngine;

public class AdmobAdAgent
{
	public static Action OnReceiveAd;
	public static Action<string> OnFailedToReceiveAd;
	public static Action OnPresentScreen;
	public static Action OnDismissScreen;
	public static Action OnLeaveApplication;
	public static Action OnReceiveAdInterstitial;
	public static Action<string> OnFailedToReceiveAdInterstitial;
	public static Action OnPresentScreenInterstitial;
	public static Action OnDismissScreenInterstitial;
	public static Action OnLeaveApplicationInterstitial;
	public static Action OnAdShown;
	public static Action OnAdHidden;

	// Keeps the first object and destroys later copies.
	public static void RetainGameObject(ref bool found, GameObject gameObject)
	{
		if (found)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		found = true;
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}
}

public class AdmobAd
{
	static AdmobAd instance;

	public static AdmobAd Instance()
	{
		if (instance == null) instance = new AdmobAd();
		return instance;
	}

	public void LoadInterstitialAd(bool isTestPhone)
	{
		Debug.Log("Admob: loading interstitial, test phone " + isTestPhone);
		if (AdmobAdAgent.OnReceiveAdInterstitial != null) AdmobAdAgent.OnReceiveAdInterstitial();
	}
}
