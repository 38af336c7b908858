/*
 * Runs the round's countdown bar. Time starts at half the slider's maximum, drains every physics
 * step at a rate that grows until it caps, and is refilled by the Plus methods up to the maximum.
 * Reaching zero calls GameManager.GameOver, which freezes the timer and so stops repeat calls.
 * While frozen, draining and the Plus and Minus calls leave time alone, but the separate bonus bar
 * keeps counting down.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeManager : MonoBehaviour
{
    public static TimeManager singleton;
    public Slider bonusSlider;
    public const float startAmount = 1.0f;
    public const float amountThreshold = 5.5f;
    const float startDelta = 50.0f;
    float time, halfTime, maxBonusTime, bonusTime;
    float amountDelta = 10.0f;
    Slider timeSlider;
    float lastAmount;
    bool freezeTime;

    void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
        }
        else
        {
            Destroy(gameObject);
        }

        timeSlider = GetComponentInChildren<Slider>();
        time = timeSlider.maxValue / 2;
        halfTime = time;
        lastAmount = startAmount;
    }

    void FixedUpdate()
    {
        if (bonusTime > 0)
        {
            bonusTime -= Time.fixedDeltaTime;
            bonusSlider.value = bonusTime;
        }

        if (freezeTime)
        {
            return;
        }

        // The drain starts at 1 per step and grows by 0.003 per step, passing 5.5 after about 1500
        // steps (30 s at 0.02 s per step); from then on it is a flat 5.5.
        if(lastAmount > amountThreshold)
        {
            time -= amountThreshold;
        }
        else
        {
            time -= lastAmount;
            lastAmount += 0.003f;
        }
        timeSlider.value = time;

        if (time <= 0)
        {
            GameManager.singleton.GameOver();
            timeSlider.value = 0.0f;
        }
    }

    public void MinusTime()
    {
        if (freezeTime)
        {
            return;
        }

        if (lastAmount > amountThreshold)
        {
            time -= amountThreshold;
        }
        else
        {
            time -= lastAmount;
            // A penalty costs the current drain and also raises it by 1, so three quick penalties
            // from the start take roughly 1, 2 and 3.
            lastAmount++;
        }

        if (time <= 0)
        {
            GameManager.singleton.GameOver();
            timeSlider.value = 0.0f;
        }

        timeSlider.value = time;
    }

    public void PlusTime()
    {
        if (freezeTime)
        {
            return;
        }

        // With amountDelta at 50 after StartNewRound and a drain of 1, this adds 51, clamped to
        // the slider maximum; amountDelta is 10 until the first StartNewRound.
        time += lastAmount + amountDelta;

        if (time > timeSlider.maxValue)
        {
            time = timeSlider.maxValue;
        }
        timeSlider.value = time;
    }

    public void PlusTimeDouble()
    {
        if (freezeTime)
        {
            return;
        }

        time += (lastAmount + amountDelta) * 2;

        if (time > timeSlider.maxValue)
        {
            time = timeSlider.maxValue;
        }
        timeSlider.value = time;
    }

    public void StartNewRound()
    {
        // Integer division here: a maximum of 101 gives 50, where Awake gives 50.5.
        time = (int)timeSlider.maxValue / 2;
        timeSlider.value = time;
        lastAmount = startAmount;
        amountDelta = startDelta;
        // Rounds begin frozen; the timer runs only once SetFreezeTime(false) is called.
        freezeTime = true;
    }

    public void SetFreezeTime(bool _freezeTime)
    {
        freezeTime = _freezeTime;
    }

    public void AddHalfTime()
    {
        time += halfTime;

        if (time > timeSlider.maxValue)
        {
            time = timeSlider.maxValue;
        }
        timeSlider.value = time;
    }

    public void SetBonusMaxTime(float _maxBonusTime)
    {
        // Zero clears the bar at once, since FixedUpdate updates it only while bonusTime is
        // positive.
        if(_maxBonusTime == 0)
        {
            bonusSlider.value = 0;
        }
        maxBonusTime = _maxBonusTime;
        bonusTime = _maxBonusTime;
    }
}
