// Stand-in for the reward-video ad network: the "video" plays for 2 s of game time, then reports that it finished.
using System;
using System.Collections;
using UnityEngine;

public static class RewardVideoAd
{
    public static void play(MonoBehaviour host, Action onFinished)
    {
        host.StartCoroutine(playing(onFinished));
    }

    static IEnumerator playing(Action onFinished)
    {
        Debug.Log("[RewardVideoAd] video playing");
        yield return new WaitForSeconds(2f);
        Debug.Log("[RewardVideoAd] video finished");
        onFinished();
    }
}
