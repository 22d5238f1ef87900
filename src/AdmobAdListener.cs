/*
 * Relays ad events from AdmobAdAgent to console logging and to a static flag that tracks whether
 * an interstitial is available. Awake hands the game object to the agent and creates the AdmobAd
 * singleton. OnEnable subscribes one handler to each agent event, and OnDisable removes each one,
 * so handlers run only while the component is enabled. Every handler logs when debug is set. The
 * interstitial handlers also set HasInterstitial on receipt, clear it on presentation, and request
 * a fresh interstitial after dismiss or leave-application.
 */
using UnityEngine;

public class AdmobAdListener : MonoBehaviour {

	/// <summary>
	/// Static, so other code can read it without a reference to this listener; set true in
	/// OnReceiveAdInterstitial and false in OnPresentScreenInterstitial.
	/// </summary>
	public static bool HasInterstitial;

	public bool	debug = true;
	/// <summary>
	/// Passed by ref to AdmobAdAgent.RetainGameObject, so that call can read and update it; being
	/// static, one value is shared by every instance of this listener.
	/// </summary>
	private static bool	_instanceFound = false;

	void	Awake() {
		AdmobAdAgent.RetainGameObject( ref _instanceFound, gameObject );
		
		AdmobAd.Instance();// trigger creation of singleton
	}

	// subscribe to delegates
	void OnEnable () {
		//events for banner
		AdmobAdAgent.OnReceiveAd 				+= OnReceiveAd;
		AdmobAdAgent.OnFailedToReceiveAd 		+= OnFailedToReceiveAd;
		AdmobAdAgent.OnPresentScreen 			+= OnPresentScreen;
		AdmobAdAgent.OnDismissScreen 			+= OnDismissScreen;
		AdmobAdAgent.OnLeaveApplication 		+= OnLeaveApplication;

		//events for interstitial
		AdmobAdAgent.OnReceiveAdInterstitial 			+= OnReceiveAdInterstitial;
		AdmobAdAgent.OnFailedToReceiveAdInterstitial 	+= OnFailedToReceiveAdInterstitial;
		AdmobAdAgent.OnPresentScreenInterstitial 		+= OnPresentScreenInterstitial;
		AdmobAdAgent.OnDismissScreenInterstitial 		+= OnDismissScreenInterstitial;
		AdmobAdAgent.OnLeaveApplicationInterstitial 	+= OnLeaveApplicationInterstitial;

		//common events
		AdmobAdAgent.OnAdShown 					+= OnAdShown;
		AdmobAdAgent.OnAdHidden 				+= OnAdHidden;
	}
	
	// remove listeners
	void OnDisable () {
		// Each subscription in OnEnable has a matching removal here; without it the static agent
		// events would keep calling this component after it is disabled or destroyed.
		AdmobAdAgent.OnReceiveAd 				-= OnReceiveAd;
		AdmobAdAgent.OnFailedToReceiveAd 		-= OnFailedToReceiveAd;
		AdmobAdAgent.OnPresentScreen 			-= OnPresentScreen;
		AdmobAdAgent.OnDismissScreen 			-= OnDismissScreen;
		AdmobAdAgent.OnLeaveApplication 		-= OnLeaveApplication;
		
		AdmobAdAgent.OnReceiveAdInterstitial 			-= OnReceiveAdInterstitial;
		AdmobAdAgent.OnFailedToReceiveAdInterstitial 	-= OnFailedToReceiveAdInterstitial;
		AdmobAdAgent.OnPresentScreenInterstitial 		-= OnPresentScreenInterstitial;
		AdmobAdAgent.OnDismissScreenInterstitial 		-= OnDismissScreenInterstitial;
		AdmobAdAgent.OnLeaveApplicationInterstitial 	-= OnLeaveApplicationInterstitial;
		
		AdmobAdAgent.OnAdShown 					-= OnAdShown;
		AdmobAdAgent.OnAdHidden 				-= OnAdHidden;
	}

	// debug console output
	void OnReceiveAd() 
	{
		if (debug) Debug.Log( GetType().ToString() + " - OnReceiveAd() Fired." );
	}
	
	void OnFailedToReceiveAd( string err ) 
	{
		if (debug) Debug.Log( GetType().ToString() + " - OnFailedToReceiveAd() Fired. Error: " + err );

	}
	
	void OnPresentScreen() 
	{
		if ( debug )Debug.Log( GetType().ToString() + " - OnPresentScreen() Fired." );

	}
	
	void OnDismissScreen() 
	{
		if (debug) Debug.Log( GetType().ToString() + " - OnDismissScreen() Fired." );

	}
	
	void OnLeaveApplication() 
	{
		if (debug) Debug.Log( GetType().ToString() + " - OnLeaveApplication() Fired." );

	}
	
	void OnReceiveAdInterstitial() 
	{
		if (debug) Debug.Log( GetType().ToString() + " - OnReceiveAdInterstitial() Fired." );

		// Remains true until the interstitial is presented, even across dismissals of banner
		// screens.
		HasInterstitial = true;
	}
	
	/// <summary>
	/// A failed interstitial load only logs; HasInterstitial keeps whatever value it had.
	/// </summary>
	void OnFailedToReceiveAdInterstitial( string err ) 
	{
		if (debug) 
			Debug.Log( GetType().ToString() + " - OnFailedToReceiveAdInterstitial() Fired. Error: " + err );
	}
	
	void OnPresentScreenInterstitial() 
	{
		if (debug) Debug.Log( GetType().ToString() + " - OnPresentScreenInterstitial() Fired." );
		HasInterstitial = false;
	}
	
	void OnDismissScreenInterstitial() 
	{
		if (debug) Debug.Log( GetType().ToString() + " - OnDismissScreenInterstitial() Fired." );
		// Dismissing the interstitial immediately requests the next one, so a new ad can arrive
		// and set HasInterstitial again before the next show.
		AdmobAd.Instance().LoadInterstitialAd(isTestPhone: true);
	}
	
	void OnLeaveApplicationInterstitial() 
	{
		if (debug) Debug.Log( GetType().ToString() + " - OnLeaveApplicationInterstitial() Fired." );
		// Leaving the application through the interstitial takes the same reload path as
		// dismissing it.
		AdmobAd.Instance().LoadInterstitialAd(isTestPhone: true);
	}
	
	void OnAdShown() 
	{
		if (debug) Debug.Log( GetType().ToString() + " - OnAdShown() Fired." );
	}
	
	void OnAdHidden() 
	{
		if (debug) Debug.Log( GetType().ToString() + " - OnAdHidden() Fired." );
	}
}
