/*
 * The wind value set here keeps pushing the ball along world x on every physics step while it is
 * non-kinematic, until it is set again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 風を表示し、飛んでいるボールを横に押す。
/// </summary>
public class ObstractCharacter : MonoBehaviour
{
    public Text _windText;
    public Rigidbody _ball;

    private float m_WindPow;

    public void setWindPow(float wind)
    {
        m_WindPow = wind;
        // For example, -0.37 shows "風 ←0.4", and zero shows a right arrow.
        _windText.text = "風 " + (wind < 0 ? "←" : "→") + Mathf.Abs(wind).ToString("0.0");
    }

    void FixedUpdate()
    {
        // 投げたボールにだけ風が当たる
        if (!_ball.isKinematic)
        {
            _ball.AddForce(new Vector3(m_WindPow, 0f, 0f));
        }
    }
}
