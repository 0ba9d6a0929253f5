/*
 * Turns a mouse or touch drag on the ball into a throw. Each frame, while throwing is allowed and
 * UserInfo still has balls, touchCheck tracks a press on the ball-tagged collider, the drag and
 * the release, and records the pointer in a short viewport-space queue. An upward release turns
 * the queued motion into a force, scales it by fixedDeltaTime and passes it to Ball.shotBall; any
 * other release resets the ball. A throw clears canTouch, which must be set again through
 * setCanTouch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Throw : MonoBehaviour
{
    public UIController _uicontroller;
    [SerializeField]
    private bool canTouch; //ボールを弾く事ができるかどうか
    public GameObject ball; //ボール
    private Ball mBall;
    private Vector3 force;
    private Vector3 prevMousePos;
    private Vector3 mouseSpeed;

    private bool _touchBall = false;

    /// <summary>
    /// Base y and z magnitudes for a throw; drag speed scales them, up to 100 for y and 192 for z.
    /// </summary>
    readonly Vector3 dir = new Vector3 (0f, 100f, 160f);
    private Queue<Vector3> posQueue = new Queue<Vector3>();

    public void initialize()
    {
        mBall = ball.GetComponent<Ball>();
        mBall.setThrow(this.GetComponent<Throw>());
    }

    void Update()
    {
        if(canTouch == true && UserInfo.GetInstance().checkStockBall() == true)
        {
            touchCheck();
        }
    }

    public void touchCheck()
    {
        Vector3 mousePos = Input.mousePosition;

        if(ball!=null)
        {
            if(Input.GetMouseButtonDown(0) && canTouch)
            {
               
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(ray, out hit) && hit.transform.tag == Const.BALL_TAG)
                {
                    _touchBall = true;
                    mBall.setBallPosition(Input.mousePosition);
                }
            }
            else if(Input.GetMouseButton(0) && canTouch && _touchBall)
            {
                mBall.setFixedBallPosition(Input.mousePosition);
            }

            if(Input.GetMouseButtonUp(0) && canTouch)
            {
                //ボールを発射、とりあえず大体縦に引っ張った時だけ
                if(mousePos.y > prevMousePos.y + 2.0f)
                {
                    if (_touchBall){
                        setCanTouch(false);
                        force = getAveQueuePos();
                        mouseSpeed = force;
                        setForce();
                        _uicontroller.hiddenButtons();
                        MainController.GetInstance().throwBall();
                    }
                }
                else
                {
                    mBall.resetBall();
                }
                _touchBall = false;
            }
        }

        prevMousePos = Input.mousePosition;
        
        enqueuePos(prevMousePos);
    }

    //Queueにpush
    void enqueuePos(Vector3 pos)
    {
        // Keeps at most five samples: trims the queue to four, then adds the new one.
        while (posQueue.Count > 4)
        {
            posQueue.Dequeue();
        }
        posQueue.Enqueue(Camera.main.ScreenToViewportPoint(pos));
    }

    //Queueから平均値をだす
    Vector3 getAveQueuePos()
    {
        int count = posQueue.Count;
        float aveDist = 0;
        Vector3 aveDelta = Vector3.zero;
        // Dequeuing empties the queue, so sampling starts fresh from the next frame.
        Vector3 v1 = posQueue.Dequeue();
        while (posQueue.Count > 0)
        {
            Vector3 v2 = posQueue.Dequeue();
            aveDist += Vector3.Distance(v2, v1) * 10;
            aveDelta += v2 - v1;
            v1 = v2;
        }
        // With five samples, four steps are averaged. If each step is 0.02 viewport units, aveDist
        // is 0.2: y becomes 100 × 0.2 = 20, and z becomes 160 × sin(18°) × 1.2 ≈ 59.3.
        aveDist /= count - 1;
        aveDelta = aveDelta / (count - 1) * 0.35f;
        aveDist = Mathf.Min(aveDist, 1);
        aveDelta = new Vector3(aveDelta.x * 1600f, dir.y * calcSin(aveDist, 0), dir.z * calcSin(aveDist, 1) * 1.2f);
        return aveDelta;
    }

    /// <summary>
    /// Replaces value with sin(value × 90°), count times over; with count 0 the value is returned
    /// unchanged. Inputs from 0 to 1 stay between 0 and 1.
    /// </summary>
    float calcSin(float value, int count)
    {
        if (count > 0)
        {
            return calcSin(Mathf.Sin(value * 90f * Mathf.Deg2Rad), count - 1);
        }
        else
        {
            return value;
        }
    }

    void setForce()
    {
        mouseSpeed = mouseSpeed * Time.fixedDeltaTime;
        mBall.shotBall(mouseSpeed);
    }

    public bool getCanTouch()
    { 
        return canTouch;
    }

    public void setCanTouch(bool iCanTouch)
    {
        canTouch = iCanTouch;
    }

    private void speedLimitSet()
    { 
        var y = mouseSpeed.y;
        if( mouseSpeed.y > 5 )
        {
            y = 5;
        }
        mouseSpeed = new Vector3(mouseSpeed.z, y, y) ;
    }

}
