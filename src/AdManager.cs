/*
 * Keeps one ad object alive across scene loads and wraps interstitial ads from an Android ad
 * controller singleton. MyInit sets the unit ids, hooks the load and close events and preloads an
 * ad. Closing an ad starts the next load. ShowIntersitital shows a loaded ad or requests one.
 */
using UnityEngine;

public class AdManager : MonoBehaviour{

    static private AdManager Instance = null;

    // Initialization
    public void Awake() {
      if (Instance == null) {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        MyInit();
      } else {
        Destroy(gameObject);
      }
    }

    static bool hasInterstitial = false;
    private void MyInit() {
        //Set unit ids as soon as possible
        SA_Singleton< AndroidAdMobController>.Instance.Init("YOUR_BANNER_AD_UNIT_ID", "YOUR_INTERSTITIAL_AD_UNIT_ID");

        //add events
        SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded += OnInterstitialLoaded;
        SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialClosed += OnInterstitialClosed;

        SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
    }

    void OnInterstitialLoaded() {
        hasInterstitial = true;
    }

    void OnInterstitialClosed() {
        SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
    }

    static int counter = 0;
    public static void ShowIntersitital() {
        // counter starts at 0 and is set to 1 after each show. The next call drops it back to 0,
        // so it shows again once a new ad has loaded.
        counter--;
        if (hasInterstitial) {
            if (counter <= 0) {
                counter = 1;
                SA_Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
                hasInterstitial = false;
            }
        } else {
            SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
        }
    }
}
