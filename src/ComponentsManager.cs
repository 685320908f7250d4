/*
 * Keeps a registry of components keyed by their GameObject's instance ID and exposes a read-only
 * list in registration order. It raises Registered and Unregistered as entries come and go.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class ComponentsManager<T> where T : MonoBehaviour
{
    public event System.Action<T> Registered;
    public event System.Action<T> Unregistered;

    /// <summary>
    /// Keying by instance ID allows one entry per GameObject: a second component on the same object
    /// is refused.
    /// </summary>
    private readonly Dictionary<int, T> dictionary = new Dictionary<int, T>();
    private readonly List<T> list = new List<T>();
    public readonly ReadOnlyCollection<T> List;

    public ComponentsManager()
    {
        // A live read-only view, so List reflects later adds and removes.
        List = list.AsReadOnly();
    }

    public T Get(GameObject gameObject)
    {
        var instanceID = gameObject.GetInstanceID();

        // Returns null when the object is not registered.
        dictionary.TryGetValue(instanceID, out var component);

        return component;
    }

    public bool Register(T component)
    {
        var instanceID = component.gameObject.GetInstanceID();

        if (dictionary.ContainsKey(instanceID))
        {
            return false;
        }

        dictionary.Add(instanceID, component);
        list.Add(component);

        // Raised after both collections hold the component, so handlers already see it in List.
        Registered?.Invoke(component);

        return true;
    }

    public bool Unregister(T component)
    {
        var instanceID = component.gameObject.GetInstanceID();

        if (!dictionary.ContainsKey(instanceID))
        {
            return false;
        }

        dictionary.Remove(instanceID);
        list.Remove(component);

        Unregistered?.Invoke(component);

        return true;
    }

    public void Clear()
    {
        // Raises Unregistered for every entry first, then empties both collections in one step
        // instead of going through Unregister.
        if (Unregistered != null)
        {
            for (int i = 0, c = list.Count; i < c; i++)
            {
                Unregistered(list[i]);
            }
        }

        dictionary.Clear();
        list.Clear();
    }
}
