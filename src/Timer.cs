/*
 * Measures game time since the last Reset; Seconds recomputes the difference from Time.time and
 * caches it in seconds. Start, Update and Main are empty virtual hooks.
 */
using System;
using UnityEngine;

[Serializable]
public class Timer
{
    public float lastTimerReset;
    public float time;
    public float seconds;

    public virtual float Seconds()
    {
        // Before any Reset, lastTimerReset is 0, so this returns the time since startup.
        seconds = Time.time - lastTimerReset;
        return seconds;
    }

    public virtual void Reset()
    {
        lastTimerReset = Time.time;
        time = 0;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
