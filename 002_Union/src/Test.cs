/*
 * Shows on-screen buttons that switch between a looping idle1 and one-shot idle2 or idle3. After a
 * one-shot, a TimerAxis timer returns the model to idle1. Start creates the TimerAxis singleton,
 * and Update calls its CheckTimer every frame. Each button first kills the pending timer, so at
 * most one return-to-idle is scheduled under animTimeID.
 */
using UnityEngine;
using System;
using QualeZo;

public class Test : MonoBehaviour, ITimer
{
    private Animation m_animation;

    /// <summary>
    /// Fixed ID for the single animation timer. SetTimer and KillTimer use it, and OnTimer ignores
    /// every other ID.
    /// </summary>
    uint animTimeID = 12321;
    // Use this for initialization
    void Start()
    {
        Singleton<TimerAxis>.Instance.Create();
        m_animation = GetComponent<Animation>();
        if (m_animation != null)
        {
            m_animation.wrapMode = WrapMode.Loop;
            m_animation.Play("idle1");
        }

    }

    // Update is called once per frame
    void Update()
    {
        Singleton<TimerAxis>.Instance.CheckTimer();
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 50, 150, 30), "idle1"))
        {
            if (m_animation != null)
            {
                Singleton<TimerAxis>.Instance.KillTimer(animTimeID, this);
                m_animation.wrapMode = WrapMode.Loop;
                m_animation.Play("idle1");
                Debug.Log("idle1 time:  " + m_animation["idle1"].clip.length);
            }
        }

        if (GUI.Button(new Rect(10, 100, 150, 30), "idle2"))
        {
            if (m_animation != null)
            {
                Singleton<TimerAxis>.Instance.KillTimer(animTimeID, this);
                m_animation.wrapMode = WrapMode.Once;
                Debug.Log("idle2 time:  " + m_animation["idle2"].clip.length);
                // The interval is the clip length in milliseconds, rounded up. For example, a
                // 1.2345 s clip gives 1234.5, which becomes 1235.
                Singleton<TimerAxis>.Instance.SetTimer(animTimeID, (uint)Math.Ceiling(m_animation["idle2"].clip.length * 1000), this, uint.MaxValue, "");
                m_animation.Play("idle2");
            }
        }

        if (GUI.Button(new Rect(10, 150, 150, 30), "idle3"))
        {
            if (m_animation != null)
            {
                Singleton<TimerAxis>.Instance.KillTimer(animTimeID, this);
                m_animation.wrapMode = WrapMode.Once;
                m_animation.Play("idle3");
                Singleton<TimerAxis>.Instance.SetTimer(animTimeID, (uint)Math.Ceiling(m_animation["idle3"].clip.length * 1000), this, uint.MaxValue, "");
                Debug.Log("idle1 time:  " + m_animation["idle3"].clip.length);
            }
        }
    }

    void _playIdle1()
    {
        m_animation.wrapMode = WrapMode.Loop;
        m_animation.Play("idle1");
        Debug.Log("idle1 time:  " + m_animation["idle1"].clip.length);
    }

    public void OnTimer(uint uTimerID)
    {
        if (uTimerID == animTimeID)
        {
            // Kills the timer on its first firing, so each button press returns to looping idle1
            // once.
            Singleton<TimerAxis>.Instance.KillTimer(animTimeID, this);
            m_animation.wrapMode = WrapMode.Loop;
            m_animation.Play("idle1");
            Debug.Log("idle1 time:  " + m_animation["idle1"].clip.length);
        }
    }     
}
