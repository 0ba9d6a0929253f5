/*
 * toggle goes through the isOn setter, so taps and code assignments share the same change check
 * before onValueChanged fires.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// オン/オフのスイッチ。タップで切り替わり、値が変わった時だけ onValueChanged を呼ぶ。
/// </summary>
public class ToggleSwitch : MonoBehaviour
{
    /// <summary>
    /// The serialized start value is set without the setter, so it never raises the event.
    /// </summary>
    [SerializeField]
    private bool _isOn = true;

    public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

    public bool isOn
    {
        get { return _isOn; }
        set
        {
            if (_isOn == value)
            {
                return;
            }
            _isOn = value;
            onValueChanged.Invoke(value);
        }
    }

    // タップされた時
    public void toggle()
    {
        isOn = !isOn;
    }
}
