/*
 * Collects actions from any thread and runs them on the main thread during the next Update of the
 * instance registered in Awake. Invoke adds each callback to one multicast delegate under a lock.
 * Update swaps that delegate out under the lock and calls it outside the lock, so callbacks queued
 * while it runs wait for the following frame.
 */
using System;
using UnityEngine;

public class InvokePump : MonoBehaviour
{
    private static InvokePump _instance;
    private object _lock = new object();

    private Action _callbacks;

    public static InvokePump Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
    }

    public void Invoke(Action callback)
    {
        lock (_lock)
        {
            _callbacks += callback;
        }
    }

    private void Update()
    {
        Action callbacks;
        lock (_lock)
        {
            callbacks = _callbacks;
            _callbacks = null;
        }
        if (callbacks != null)
            callbacks();
    }
}
