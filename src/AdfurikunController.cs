using UnityEngine;

/// <summary>
/// リワード動画広告。見終わるとボールが1つ増える。
/// </summary>
public class AdfurikunController : MonoBehaviour
{
    public UIController _uiController;

    public void showAdfurikunRewardAd()
    {
        RewardVideoAd.play(this, onFinished);
    }

    void onFinished()
    {
        UserInfo.GetInstance().addRewardBall();
        BallBarController.GetInstance().refreshBallCountUI();
        _uiController.showRewardDialog();
        MainController.GetInstance().PlayMainBGM();
    }
}
