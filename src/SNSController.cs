/*
 * Posts one fixed message to the SNS chosen by the enum through SocialWorker, and only logs the
 * result that the plug-in hands back.
 */
using UnityEngine;
using SWorker;

/// <summary>
/// SNS でシェアする。
/// </summary>
public class SNSController : MonoBehaviour
{
    private string _message = "モンスターをつかまえたよ！";

    public void post(ExternalManager.SNSName sns)
    {
        // An enum value with no case posts nothing, and onResult is not called.
        switch (sns)
        {
            case ExternalManager.SNSName.twitter:
                SocialWorker.PostTwitter(_message, onResult);
                break;
            case ExternalManager.SNSName.facebook:
                SocialWorker.PostFacebook(_message, onResult);
                break;
            case ExternalManager.SNSName.line:
                SocialWorker.PostLine(_message, onResult);
                break;
        }
    }

    void onResult(SocialWorkerResult result)
    {
        Debug.Log("SNS post: " + result);
    }
}
