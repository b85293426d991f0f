/*
 * Turns a held button into repeated clicks that come faster the longer it is held. A caller
 * reports press state through OnPress, polls IsClickReady, and calls RegisterClick to consume a
 * click, which plays a sound and pulses the object's scale. Update adds up time only while pressed
 * and clears the active flag once released.
 */
using UnityEngine;


public class ButtonRepeater : MonoBehaviour
{
    private bool m_pressed;
    private double m_lastClickTime;
    private double m_totalTimeActive;
    private bool m_isActive;
    private float m_repeatHoldTime;
    private float m_repeatHoldTimeLeft;
    private double m_clickEverySec;
    private double m_acceleration;
    private bool m_clickReady;

    public ButtonRepeater()
    {
        // Defaults are a click every 0.5 seconds, with 20 as the divisor that sets how fast the
        // rate speeds up.
        m_clickEverySec = 0.5;
        m_acceleration = 20.0;
    }

    public double GetLastClickTime()
    {
        return m_lastClickTime;
    }

    public bool IsActive()
    {
        return m_isActive;
    }

    public bool IsClickReady()
    {
        return m_clickReady;
    }

    public bool IsPressed()
    {
        return m_pressed;
    }

    public void OnPress(bool state)
    {
        // Each change of press state restarts the hold delay and the timers.
        m_repeatHoldTimeLeft = m_repeatHoldTime;
        m_pressed = state;
        m_lastClickTime = 0.0;
        m_totalTimeActive = 0.0;
        m_clickReady = false;
    }

    public void RegisterClick()
    {
        m_isActive = true;
        m_clickReady = false;
        m_lastClickTime = 0.0;
        AudioMgr.Play(TagEnum.ui_click);
        // Scales up to 1.1 over 0.1 seconds, then OnScaleUpFinished scales back to 1.
        TweenScale.Begin(base.gameObject, 0.1f, new Vector3(1.1f, 1.1f, 1f)).onFinished.Add(new EventDelegate(new EventDelegate.Callback(this.OnScaleUpFinished)));
    }

    public void Reset()
    {
        m_repeatHoldTimeLeft = 0f;
        m_pressed = false;
        m_lastClickTime = 0.0;
        m_totalTimeActive = 0.0;
        m_clickReady = false;
    }

    public void SetAcceleration(double accel)
    {
        m_acceleration = accel;
    }

    public void SetRate(double rate)
    {
        m_clickEverySec = rate;
    }

    public void Update()
    {
        if (m_pressed)
        {
            float deltaTime = Time.deltaTime;
            this.m_repeatHoldTimeLeft -= deltaTime;
            this.m_totalTimeActive += deltaTime;
            if (this.m_repeatHoldTimeLeft <= 0f)
            {
                // Each frame adds the elapsed time plus the squared hold time divided by
                // acceleration. For example, after 2 seconds held with the default 20, each frame
                // adds an extra 0.2.
                this.m_lastClickTime += deltaTime + ((this.m_totalTimeActive * this.m_totalTimeActive) / this.m_acceleration);
                // The ready flag stays set until RegisterClick resets the timer.
                if (this.m_lastClickTime >= this.m_clickEverySec)
                {
                    this.m_clickReady = true;
                }
            }
        }
        else
        {
            m_isActive = false;
        }
    }

    private void OnScaleUpFinished()
    {
        TweenScale.Begin(base.gameObject, 0.1f, Vector3.one);
    }
}
