// Stand-in for the AppLovin SDK: prints what it would send; ALEventReceiver logs the ad events it gets.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppLovin
{
    public static void SetSdkKey(string sdkKey)
    {
        Debug.Log("AppLovin SetSdkKey: " + sdkKey);
    }

    public static void InitializeSdk()
    {
        Debug.Log("AppLovin InitializeSdk");
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        Debug.Log("AppLovin SetUnityAdListener: " + gameObjectName);
    }

    public static void TrackEvent(string eventName, IDictionary<string, string> parameters)
    {
        string text = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        Debug.Log("AppLovin TrackEvent: " + eventName + " {" + text + "}");
    }

    /// <summary>
    /// Only logs here; no ad is loaded, unlike the SDK.
    /// </summary>
    public static void LoadRewardedInterstitial()
    {
        Debug.Log("AppLovin LoadRewardedInterstitial");
    }
}

public class ALEventReceiver : MonoBehaviour
{
    public void onAppLovinEventReceived(string ev)
    {
        Debug.Log("AppLovin event received: " + ev);
    }
}
