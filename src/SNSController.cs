using UnityEngine;
using SWorker;

/// <summary>
/// SNS でシェアする。
/// </summary>
public class SNSController : MonoBehaviour
{
    private string _message = "モンスターをつかまえたよ！";

    // 0 = twitter, 1 = facebook, 2 = line
    public void post(int sns)
    {
        post((ExternalManager.SNSName)sns);
    }

    public void post(ExternalManager.SNSName sns)
    {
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
