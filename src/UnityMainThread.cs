/*
 * Any thread can queue an action with Execute. Update on an active instance then runs everything
 * queued, in order, on the main thread; without such an instance, nothing runs.
 */
using System;
using System.Collections.Concurrent;
using UnityEngine;

/// <summary>
/// 把其他线程的回调放到主线程执行
/// </summary>
public class UnityMainThread : MonoBehaviour
{
    private static readonly ConcurrentQueue<Action> _actions = new ConcurrentQueue<Action>();

    public static void Execute(Action action)
    {
        _actions.Enqueue(action);
    }

    void Update()
    {
        while (_actions.TryDequeue(out Action action))
        {
            action();
        }
    }
}
