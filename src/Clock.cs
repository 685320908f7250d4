/*
 * Counts a round down from Drakesio.Remote.PlayTime in whole seconds, raising Tick on each new
 * second and Drakesio.Starts and Finishes when the round starts and when it reaches zero. Run sets
 * the time, waits one second, plays a three-second countdown through CountdownTick and then starts
 * the clock. Update subtracts frame time only while the clock is running.
 */
using System;
using System.Collections;
using UnityEngine;

public class Clock : MonoBehaviour
{
    public event System.Action<int> Tick;
    public event System.Action<int> CountdownTick;

    private float m_FloatTime;

    private float floatTime
    {
        get => m_FloatTime;
        set
        {
            // The int cast truncates, so 60.0 gives 60 and anything from 0.99 down to just above
            // -1 gives 0, which ends the round once less than one second remains.
            time = (int)value;
            m_FloatTime = value;
        }
    }

    private int m_Time;

    private int time
    {
        get => m_Time;
        set
        {
            // Negative and unchanged values are dropped, so Tick fires once per whole second and
            // the clock stops only at exactly 0.
            if (value < 0 || value == m_Time)
            {
                return;
            }

            m_Time = value;
            Tick?.Invoke(value);

            if (value <= 0)
            {
                running = false;
            }
        }
    }

    private bool m_Running;

    private bool running
    {
        get => m_Running;
        set
        {
            if (m_Running == value)
            {
                return;
            }

            m_Running = value;

            if (value)
            {
                Drakesio.Starts();
            }
            else
            {
                Drakesio.Finishes();
            }
        }
    }

    //
    // MonoBehaviour functions
    //

    private void OnEnable()
    {
        Drakesio.Finished += OnFinished;
    }

    private void OnDisable()
    {
        Drakesio.Finished -= OnFinished;
    }

    private void Update()
    {
        if (!running)
        {
            return;
        }

        floatTime -= Time.deltaTime;
    }

    //
    // Functions
    //

    public void Run()
    {
        StartCoroutine(RunCoroutine());
    }

    private IEnumerator RunCoroutine()
    {
        floatTime = Drakesio.Remote.PlayTime;

        yield return new WaitForSeconds(1);
        Countdown(3);
        yield return new WaitForSeconds(3);
        running = true;
    }

    /// <summary>
    /// A round that ends otherwise (the player's dragon removed) stops the clock too, so the next
    /// Run starts again.
    /// </summary>
    private void OnFinished()
    {
        // Writes the field rather than the property, so reacting to Finished raises no second
        // Finishes.
        m_Running = false;
    }

    public void Countdown(int seconds)
    {
        StartCoroutine(CountdownCoroutine(seconds));
    }

    private IEnumerator CountdownCoroutine(int seconds)
    {
        // Counts from seconds down to 0 inclusive, one second apart: 3 gives ticks 3, 2, 1 and 0
        // across three seconds.
        for (var i = seconds; i >= 0; i--)
        {
            CountdownTick?.Invoke(i);

            yield return new WaitForSeconds(1);
        }
    }
}
