/*
 * Queues flood-search requests and runs them synchronously when the queue is drained. Each Search
 * overload builds a FloodSearchRequest and enqueues it. FixedUpdate, like _ProcessSearchQueue2
 * with the same loop, dequeues until the queue is empty and skips requests marked cancel. Each
 * remaining request runs on a fresh FloodSearcher for its entity, searching by start and target
 * cells when positionSearch is set and otherwise with the callback only. All state is static and
 * shared by every caller, and Reset empties it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloodSearchManager
{
    /// <summary>
    /// Shared by every entity; requests wait here until the next drain, in the order they were
    /// enqueued.
    /// </summary>
    private static Queue<FloodSearchRequest> m_searchRequests = new Queue<FloodSearchRequest>();

    public static bool m_processingQueue = false;

    public static void _ProcessSearchQueue2()
    {
        while (m_searchRequests.Count > 0)
        {
            FloodSearchRequest floodSearchRequest = m_searchRequests.Dequeue();
            // Cancelled requests are dropped without calling their callback.
            if (!floodSearchRequest.cancel)
            {
                FloodSearcher floodSearcher = FloodSearcher.GetOne(floodSearchRequest.ec);
                if (floodSearchRequest.positionSearch)
                {
                    floodSearcher.Search(floodSearchRequest.startWorldX, floodSearchRequest.startWorldY, floodSearchRequest.targetWorldX, floodSearchRequest.targetWorldY, floodSearchRequest.OnSearchNodeFound, true);
                }
                else
                {
                    floodSearcher.Search(floodSearchRequest.OnSearchNodeFound);
                }
            }
        }
    }

    public static void ClearEntityRequests(EntityController requester)
    {
        // Only each request's cancel flag changes here, so the queue itself isn't modified during
        // the foreach, which would throw InvalidOperationException. A cancelled request stays
        // queued until a drain discards it.
        foreach (FloodSearchRequest current in m_searchRequests)
        {
            if (current.ec == requester)
            {
                current.cancel = true;
            }
        }
    }

    public static void FixedUpdate()
    {
        if (m_searchRequests.Count > 0)
        {
            // Count is checked again after each search, so a request enqueued by a callback during
            // the drain also runs within this same call.
            do
            {
                FloodSearchRequest floodSearchRequest = m_searchRequests.Dequeue();
                if (!floodSearchRequest.cancel)
                {
                    FloodSearcher floodSearcher = FloodSearcher.GetOne(floodSearchRequest.ec);
                    if (floodSearchRequest.positionSearch)
                    {
                        floodSearcher.Search(floodSearchRequest.startWorldX, floodSearchRequest.startWorldY, floodSearchRequest.targetWorldX, floodSearchRequest.targetWorldY, floodSearchRequest.OnSearchNodeFound, true);
                    }
                    else
                    {
                        floodSearcher.Search(floodSearchRequest.OnSearchNodeFound);
                    }
                }
            }
            while (m_searchRequests.Count > 0);
        }
    }

    public static void Reset()
    {
        m_processingQueue = false;
        // Pending requests are discarded without their callbacks ever being called.
        m_searchRequests.Clear();
    }

    public static void Search(EntityController owner, EntityController target, Action<FloodSearcher, FloodNode> OnSearchNodeFound)
    {
        Vector3 worldCoordinatesOfPosition = Util.GetWorldCoordinatesOfPosition(target.isobody.position);
        Vector3 worldCoordinatesOfPosition2 = Util.GetWorldCoordinatesOfPosition(owner.isobody.position);
        // The owner's cell becomes the start and the target's cell the goal. The float coordinates
        // are truncated by the int casts, e.g. 3.7 becomes 3. An invalid target throws inside
        // GetOne, so nothing is queued.
        FloodSearchRequest item = FloodSearchRequest.GetOne(owner, (int)worldCoordinatesOfPosition2.x, (int)worldCoordinatesOfPosition2.y, (int)worldCoordinatesOfPosition.x, (int)worldCoordinatesOfPosition.y, OnSearchNodeFound);
        m_searchRequests.Enqueue(item);
    }

    public static void Search(EntityController owner, int startWorldX, int startWorldY, int targetWorldX, int targetWorldY, Action<FloodSearcher, FloodNode> OnSearchNodeFound)
    {
        FloodSearchRequest item = FloodSearchRequest.GetOne(owner, startWorldX, startWorldY, targetWorldX, targetWorldY, OnSearchNodeFound);
        m_searchRequests.Enqueue(item);
    }
}
