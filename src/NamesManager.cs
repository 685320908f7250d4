/*
 * Hands out fake names from a shuffled pool without repeats, and keeps the username persisted in
 * LocalData.
 */
using System.Collections.Generic;
using ListExtensions;
using UnityEngine;

public class NamesManager
{
    private readonly string[] fakeNames;

    private readonly List<string> availableNames = new List<string>();

    /// <summary>
    /// Field initializers run before the constructor body, so the stored username is read when the
    /// manager is created.
    /// </summary>
    private string m_Username = Drakesio.Local.GetString("username");

    public string Username
    {
        get => m_Username;
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            Drakesio.Local.SetString("username", value);
            m_Username = value;
        }
    }

    //
    // Lifecycle
    //

    public NamesManager(string[] fakeNames)
    {
        this.fakeNames = fakeNames;
        Reset();
    }

    //
    // Functions
    //

    public string GetRandomName()
    {
        // Random.Range with ints excludes the maximum, so any remaining index can be drawn. The
        // drawn name is removed, so none repeats until Reset, and an empty pool throws.
        var rand = Random.Range(0, availableNames.Count);
        var name = availableNames[rand];

        availableNames.RemoveAt(rand);

        return name;
    }

    public void Reset()
    {
        availableNames.Clear();
        availableNames.AddRange(fakeNames);
        availableNames.Shuffle();
    }
}
