using UnityEngine;

/// <summary>
/// 指に付いて動き、弾かれると飛ぶボール。モンスターに当たらず地面に落ちるか時間切れで元に戻る。
/// </summary>
public class Ball : MonoBehaviour
{
    public UIController _uiController;
    public float _power = 3f;       // 弾いた勢いに掛ける倍率
    public float _flyTime = 3f;     // 外れた時に戻るまでの秒数

    private Throw mThrow;
    private Rigidbody mRigidbody;
    private Vector3 mStartPosition;
    private bool mIsFlying;
    private float mShotTime;

    void Awake()
    {
        mRigidbody = GetComponent<Rigidbody>();
        mStartPosition = transform.position;
    }

    public void setThrow(Throw iThrow)
    {
        mThrow = iThrow;
    }

    public void setBallPosition(Vector3 screenPosition)
    {
        setFixedBallPosition(screenPosition);
    }

    //指の位置にボールを合わせる（奥行きはそのまま）
    public void setFixedBallPosition(Vector3 screenPosition)
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(screenPosition);
        transform.position = new Vector3(world.x, world.y, mStartPosition.z);
    }

    public void shotBall(Vector3 force)
    {
        mRigidbody.isKinematic = false;
        mRigidbody.velocity = Vector3.zero;
        mRigidbody.AddForce(force * _power, ForceMode.Impulse);
        mIsFlying = true;
        mShotTime = Time.time;
    }

    public void resetBall()
    {
        mIsFlying = false;
        mRigidbody.isKinematic = true;
        mRigidbody.velocity = Vector3.zero;
        transform.position = mStartPosition;
    }

    /// <summary>
    /// 投球を終える: ボールを戻し、投球とボタンを戻し、ボールが無ければ確認を出す。
    /// </summary>
    public void finishThrow()
    {
        resetBall();
        mThrow.setCanTouch(true);
        _uiController.showButtons();
        if (!UserInfo.GetInstance().checkStockBall())
        {
            _uiController.showNotEnoughBall();
        }
    }

    void FixedUpdate()
    {
        if (mIsFlying && Time.time - mShotTime > _flyTime)
        {
            finishThrow();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (mIsFlying && collision.gameObject.GetComponent<Ground>() != null)
        {
            finishThrow();
        }
    }
}
