/*
 * Carries one queued flood search: the owner entity, the callback, optional start and target
 * cells, and two flags. The first GetOne leaves the coordinates at 0 and positionSearch false. The
 * second validates the target cell with the world and sets positionSearch.
 */
using System;
using UnityEngine;

public class FloodSearchRequest
{
    public EntityController ec;
    public Action<FloodSearcher, FloodNode> OnSearchNodeFound;
    public int startWorldX;
    public int startWorldY;
    public int targetWorldX;
    public int targetWorldY;
    /// <summary>
    /// Set only by the coordinate overload of GetOne; FloodSearchManager uses it to choose which
    /// FloodSearcher.Search to call.
    /// </summary>
    public bool positionSearch;
    /// <summary>
    /// Set by FloodSearchManager.ClearEntityRequests; the request then stays queued but is skipped
    /// when dequeued.
    /// </summary>
    public bool cancel;

    public static FloodSearchRequest GetOne(EntityController ec, Action<FloodSearcher, FloodNode> OnSearchNodeFound)
    {
        return new FloodSearchRequest
        {
            ec = ec,
            OnSearchNodeFound = OnSearchNodeFound
        };
    }

    public static FloodSearchRequest GetOne(EntityController owner, int startWorldX, int startWorldY, int targetWorldX, int targetWorldY, Action<FloodSearcher, FloodNode> OnSearchNodeFound)
    {
        // Only the target is validated; the start cell is stored unchecked. Because this throws
        // when the request is built, the failure reaches the caller of FloodSearchManager.Search.
        if (!Main.GetInstance().GetWorld().IsValid(targetWorldX, targetWorldY))
        {
            throw new Exception("invalid position alex");
        }
        return new FloodSearchRequest
        {
            ec = owner,
            OnSearchNodeFound = OnSearchNodeFound,
            startWorldX = startWorldX,
            startWorldY = startWorldY,
            targetWorldX = targetWorldX,
            targetWorldY = targetWorldY,
            positionSearch = true
        };
    }
}
