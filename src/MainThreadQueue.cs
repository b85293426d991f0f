/*
 * Runs queued actions on Unity's main thread: Initialize creates a synchronized queue and a
 * GameObject carrying this component, Enqueue adds actions from any thread, and Update drains them
 * each frame.
 */
using UnityEngine;
using System;
using System.Collections;
 
public class MainThreadQueue : MonoBehaviour
{
    private static MainThreadQueue instance;
    private static Queue queue;
 
    private MainThreadQueue() {
       
        if (instance != null)
            throw new Exception("MainThreadQueue is a singleton. Don't manually add MainThreadQueue to your scene."
                                + "Invoke MainThreadQueue.Initialize() anywhere in the main thread, and then proceed" 
                                + "to use the available static methods.");
    }
 
    public static void Enqueue(Action action) 
    {
        // Until Initialize runs, queue is null, so the action runs at once on the caller's thread.
        if(queue == null) {
            action();
        } else {
            queue.Enqueue(action);
        }
    }
 
    public static void Initialize()
    {
        if (instance == null)
        {
            // The synchronized wrapper locks each Enqueue and Dequeue call.
            queue = Queue.Synchronized(new Queue());
            instance = new GameObject("MainThreadQueue").AddComponent<MainThreadQueue>();
        }
    }
 
    void Update()
    {
        // Actions added while draining also run in this same frame.
        while (queue.Count > 0)
        {
            var action = queue.Dequeue() as Action;
            if (action != null)
            {
                action();
            }
        }
    }
}
