// Stand-in for the Unity engine (not Unity itself): UI controls, UnityEvents and WWW, with the members the
// game's scripts call. WWW makes a real HTTP request in the background.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// Minimal UI controls and events. A Button here has no click handling, so onClick runs only
    /// when code invokes it, unlike Unity, where a pointer click fires it.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase copy();
    }

    /// Listeners run in the order they were added.
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
        internal override UnityEventBase copy() { UnityEvent e = (UnityEvent)MemberwiseClone(); e.m_Calls = new List<UnityAction>(m_Calls); return e; }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0); }
        internal override UnityEventBase copy() { UnityEvent<T0> e = (UnityEvent<T0>)MemberwiseClone(); e.m_Calls = new List<UnityAction<T0>>(m_Calls); return e; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Material material;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; }
    public class RawImage : Graphic { public Texture texture; }
    public class GridLayoutGroup : MonoBehaviour { public TextAnchor childAlignment; }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float> { }
        float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();
        public float value
        {
            get { return m_Value; }
            // Any value is stored with no clamping or rounding, unlike Unity, which keeps it
            // within the slider's range.
            set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); }
        }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> m_Fields = new List<string>();
        public void AddField(string fieldName, string value) { m_Fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value)); }
        /// The fields url-encoded, as a form body or query string.
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields)); } }
    }

    public class WWW
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        readonly Task m_Task;
        string m_Text, m_Error;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            m_Task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = form == null ? await s_Client.GetAsync(url)
                        : await s_Client.PostAsync(url, new ByteArrayContent(form.data) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } });
                    m_Text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e) { m_Error = e.Message; m_Text = ""; }
            });
        }

        public bool isDone { get { return m_Task.IsCompleted; } }
        public string error { get { return isDone ? m_Error : null; } }
        public string text { get { return isDone ? m_Text : ""; } }
    }
}
