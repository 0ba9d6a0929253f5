// Stand-in for the SNS sharing plug-in: prints the post instead of opening the app and reports Success.
using System;
using UnityEngine;

namespace SWorker
{
    public static class SocialWorker
    {
        public static void PostTwitter(string message, Action<SocialWorkerResult> onResult) { post("twitter", message, onResult); }
        public static void PostFacebook(string message, Action<SocialWorkerResult> onResult) { post("facebook", message, onResult); }
        public static void PostLine(string message, Action<SocialWorkerResult> onResult) { post("line", message, onResult); }

        static void post(string app, string message, Action<SocialWorkerResult> onResult)
        {
            Debug.Log("[SNS] " + app + ": " + message);
            onResult(SocialWorkerResult.Success);
        }
    }
}
