// Stand-in for iTween: ValueTo only, a linear tween that calls the onUpdate method by name each frame.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private object m_From;
    private object m_To;
    private float m_Time;
    private float m_Elapsed;
    private string m_OnUpdate;
    private bool m_Done;

    public static void ValueTo(GameObject target, Hashtable args)
    {
        // 動作中のものがあれば値を差し替える
        iTween tween = null;
        foreach (iTween t in target.GetComponents<iTween>())
        {
            if (t != null && !t.m_Done) { tween = t; break; }
        }
        if (tween == null) tween = target.AddComponent<iTween>();

        Hashtable a = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        tween.m_From = a["from"];
        tween.m_To = a["to"];
        tween.m_Time = a["time"] == null ? 1f : Convert.ToSingle(a["time"]);
        tween.m_OnUpdate = a["onupdate"] as string;
        tween.m_Elapsed = 0f;
    }

    private void Update()
    {
        if (m_Done) return;
        m_Elapsed += Time.deltaTime;
        // The tween is always linear here; in iTween the default easetype eases rather than being
        // linear. Delay and oncomplete are ignored.
        float rate = m_Time <= 0f ? 1f : Mathf.Min(m_Elapsed / m_Time, 1f);
        if (rate >= 1f) m_Done = true;
        send(m_Done ? m_To : lerp(rate));
        if (m_Done) Destroy(this);
    }

    private object lerp(float rate)
    {
        if (m_To is Vector2 v2) { Vector2 f = (Vector2)m_From; return f + (v2 - f) * rate; }
        if (m_To is Vector3 v3) { Vector3 f = (Vector3)m_From; return f + (v3 - f) * rate; }
        float from = Convert.ToSingle(m_From);
        return from + (Convert.ToSingle(m_To) - from) * rate;
    }

    private void send(object value)
    {
        if (string.IsNullOrEmpty(m_OnUpdate)) return;
        if (!(value is Vector2) && !(value is Vector3)) value = Convert.ToSingle(value);
        foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
        {
            if (behaviour == null) continue;
            MethodInfo method = behaviour.GetType().GetMethod(m_OnUpdate, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { value.GetType() }, null);
            if (method != null) method.Invoke(behaviour, new[] { value });
        }
    }
}
