using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 今のレベルのボール残数 / 上限を表示する。
/// </summary>
public class BallBarController : VALVINOR.SingletonMonoBehaviour<BallBarController>
{
    public Text _ballCountText;

    public void initilize()
    {
        refreshBallCountUI();
    }

    public void setBallCount()
    {
        refreshBallCountUI();
    }

    public void refreshBallCountUI()
    {
        UserInfo info = UserInfo.GetInstance();
        _ballCountText.text = info.m_BallStock + " / " + info.m_BallLimit;
    }
}
