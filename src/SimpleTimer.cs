/*
 * Frame-based interval timer: callers poll IsTime once per frame and get true once 1/frequency
 * seconds of deltaTime have built up.
 */
using UnityEngine;

[System.Serializable]
public class SimpleTimer
{
    float timeSinceLastUpdate;
    float correctTimeBetweenCalls;

    float frequency = 1;
    public bool Enable = true;

    public SimpleTimer()
    {
        Frequency = 1;
    }

    public SimpleTimer(float frequency)
    {
        this.frequency = frequency;
        correctTimeBetweenCalls = 1 / frequency;
    }

    public float TimeRemaining { get { return correctTimeBetweenCalls - timeSinceLastUpdate; } }

    public float Frequency
    {
        get { return frequency; }
        set
        {
            frequency = value;
            // A frequency of zero gives an infinite interval under float division, so IsTime never
            // fires.
            correctTimeBetweenCalls = 1 / frequency;
            timeSinceLastUpdate = 0;
        }
    }

    public float Delay {
        get { return correctTimeBetweenCalls; }
        set { Frequency = 1 / value; }
    }

    public void Reset()
    {
        timeSinceLastUpdate = 0;
    }

    public bool IsTime()
    {
        if(!Enable)
        {
            return false;
        }

        timeSinceLastUpdate += Time.deltaTime;

        if (timeSinceLastUpdate > correctTimeBetweenCalls)
        {
            // Subtracting rather than zeroing carries the overshoot forward. At 10 per second (0.1
            // s), a 0.25 s frame returns true and leaves 0.15, so the next call fires again; each
            // call returns true at most once.
            timeSinceLastUpdate -= correctTimeBetweenCalls;
            return true;
        }

        return false;
    }
}
