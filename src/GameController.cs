/*
 * On singleton initialisation, logs an app start-up event to Google Analytics, initialises the
 * AppLovin SDK with this object as its ad listener, adds an ALEventReceiver component if none
 * exists yet, tracks a start-up level event when _useApplovinTracking is set, and starts loading a
 * rewarded interstitial.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameController : VALVINOR.SingletonMonoBehaviour<GameController> {

    public bool _useApplovinTracking = false;

    GoogleAnalyticsV3 m_Analytics;
	// Use this for initialization
	protected override void initialize () {
        m_Analytics = GetComponent<GoogleAnalyticsV3>();

        m_Analytics.LogEvent("Application", "StartUp", "Start up app", 0);

        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        AppLovin.InitializeSdk();
        AppLovin.SetUnityAdListener(gameObject.name);

        if (GetComponent<ALEventReceiver>() == null)
        {
            gameObject.AddComponent<ALEventReceiver>();
        }

        if (_useApplovinTracking)
        {
            Dictionary<string, string> level = new Dictionary<string, string>();
            level.Add("level", "StartUp");

            AppLovin.TrackEvent("level", level);
        }

        AppLovin.LoadRewardedInterstitial();
	}	
}
