using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene object that runs queued callbacks every half second, plus a one-shot batch of delayed
/// callbacks.
/// </summary>
public class AdGameObject : MonoBehaviour
{
    public static AdGameObject Instance;
    List<Action> Actions = new List<Action>();
    List<Action> RemoveActions = new List<Action>();
    List<Action> AddActions = new List<Action>();
    List<Action> DelayActions = new List<Action>();

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        // Starts the half-second tick immediately; callbacks added before this still wait for the
        // first tick.
        InvokeRepeating("InvokeRepeatingF", 0, 0.5f);
    }

    public void AddAction(Action action)
    {
        if (action == null) return;
        lock (AddActions)
        {
            AddActions.Add(action);
        }
    }

    public void RemoveAction(Action action)
    {
        if (action == null) return;
        // Both lists are locked, since the network's threads add and remove too.
        lock (AddActions)
        {
            AddActions.Remove(action);
            RemoveActions.Add(action);
        }
    }

    /// <summary>
    /// Removals are applied before additions, so an action removed and re-added in the same
    /// interval stays registered; one added and then removed is dropped from the additions.
    /// </summary>
    void InvokeRepeatingF()
    {
        lock (AddActions)
        {
            RemoveActions.ForEach(action =>
            {
                Actions.Remove(action);
            });
            RemoveActions.Clear();

            AddActions.ForEach(action =>
            {
                Actions.Add(action);
            });
            AddActions.Clear();
        }

        Actions.ForEach(action =>
        {
            if (action != null)
            {
                action();
            }
        });
    }

    /// <summary>
    /// Every call restarts the 4.91 second wait; all queued delayed actions then run together once
    /// and the repeat is cancelled.
    /// </summary>
    public void DelayTimeAction(Action action)
    {
        DelayActions.Add(action);
        InvokeRepeating("DelayRepeat", 4.91f, 100);
    }

    void DelayRepeat()
    {
        DelayActions.ForEach(action =>
        {
            if (action != null) action();
        });
        DelayActions.Clear();
        CancelInvoke("DelayRepeat");
    }
}
