// Stand-in for the Loom threading helper (not part of this project): runs work on a worker
// thread and hands results back to the main thread.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs actions off the main thread, and queued actions on it, from the object named "Loom".
/// </summary>
public class Loom : MonoBehaviour
{
    private static readonly List<Action> queue = new List<Action>();

    /// <summary>
    /// Runs action on a worker thread, first making the "Loom" object if the scene has none.
    /// </summary>
    public static void RunAsync(Action action)
    {
        if (GameObject.Find("Loom") == null)
        {
            new GameObject("Loom").AddComponent<Loom>();
        }
        new Thread(() => action()) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Queues action to run on the main thread in the next frame.
    /// </summary>
    public static void QueueOnMainThread(Action action)
    {
        lock (queue)
        {
            queue.Add(action);
        }
    }

    void Update()
    {
        Action[] actions;
        lock (queue)
        {
            actions = queue.ToArray();
            queue.Clear();
        }
        foreach (var action in actions)
        {
            action();
        }
    }
}
