/*
 * Tracks how many dragons are registered in Drakesio.Dragons and raises Drakesio.Finishes when one
 * or none remain during a round. Run waits a second, borrows the Clock's three-second countdown
 * display and then starts the round.
 */
using System;
using System.Collections;
using UnityEngine;

public class DragonsCounter : MonoBehaviour
{
    public event System.Action<int> Tick;

    private int m_Count;

    public int Count
    {
        get => m_Count;
        private set
        {
            // Negative and unchanged counts are dropped. Any count of 1 or less stops the round,
            // which raises Finishes only if it was running, so low counts during setup end
            // nothing.
            if (value < 0 || value == m_Count)
            {
                return;
            }

            m_Count = value;
            Tick?.Invoke(value);

            if (value <= 1)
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
        Drakesio.Dragons.Registered += OnNewDragon;
        Drakesio.Dragons.Unregistered += OnDragonDeleted;
    }

    private void OnDisable()
    {
        Drakesio.Dragons.Registered -= OnNewDragon;
        Drakesio.Dragons.Unregistered -= OnDragonDeleted;
    }

    //
    // Events
    //

    private void OnNewDragon(Dragon dragon)
    {
        Count++;
    }

    private void OnDragonDeleted(Dragon dragon)
    {
        Count--;
        // Removing the player's dragon raises Finishes directly, whatever the count and running
        // state, and stops the round so that a later count of one raises no second Finishes.
        if (dragon.IsPlayer)
        {
            m_Running = false;
            Drakesio.Finishes();
        }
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
        yield return new WaitForSeconds(1);
        Drakesio.Clock.Countdown(3);
        yield return new WaitForSeconds(3);
        // The round starts after the countdown whatever the count is; if only one dragon is
        // already left, it ends only when the count next changes to 1 or less.
        running = true;
    }
}
