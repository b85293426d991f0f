/*
 * Finds a shortest four-way path on a MapGride with A*, charging STEP per move. Find works on the
 * map's own Grid nodes, keeping the g and h costs and fatherGrid links on them. It tracks open and
 * closed tiles in arrays made fresh for each call. When the end tile is taken from the open list,
 * WritePath walks fatherGrid back to the start and marks each tile.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solnoren
{
    /// <summary>
    /// A* search over a MapGride, four side neighbours at cost 10 onto EMPTY tiles. The path goes
    /// to simpleMapQueue, start and end included; it stays empty when none is found.
    /// </summary>
    class Paths
    {
        const int STEP = 10;
        static readonly int[] dx = { -1, 1, 0, 0 };
        static readonly int[] dy = { 0, 0, 1, -1 };

        internal void Find(Grid start, Grid end, MapGride map)
        {
            // Out-of-range endpoints return at once, before any node or simpleMapQueue is touched.
            if (!map.Contains(start.X, start.Y) || !map.Contains(end.X, end.Y))
            {
                return;
            }
            // Nodes come from the map, so the reference test current == to holds even when start
            // and end are other Grid objects with the same coordinates.
            Grid from = map.grids[start.X, start.Y];
            Grid to = map.grids[end.X, end.Y];

            bool[,] closed = new bool[map.width, map.height];
            bool[,] opened = new bool[map.width, map.height];
            List<Grid> open = new List<Grid>();
            // Clearing the start's parent is what stops WritePath's walk there.
            from.fatherGrid = null;
            from.GCostAttribute = 0;
            from.HCostAttribute = Estimate(from, to);
            open.Add(from);
            opened[from.X, from.Y] = true;

            while (open.Count > 0)
            {
                // A linear scan picks the lowest g + h, with ties going to the lower h, the node
                // nearer the end.
                int best = 0;
                for (int i = 1; i < open.Count; i++)
                {
                    int f = open[i].GCostAttribute + open[i].HCostAttribute;
                    int bestF = open[best].GCostAttribute + open[best].HCostAttribute;
                    if (f < bestF || (f == bestF && open[i].HCostAttribute < open[best].HCostAttribute))
                    {
                        best = i;
                    }
                }
                Grid current = open[best];
                open.RemoveAt(best);
                closed[current.X, current.Y] = true;

                // The start itself is never checked for EMPTY, so start == end gives a one-tile
                // path.
                if (current == to)
                {
                    WritePath(to, map);
                    return;
                }

                for (int d = 0; d < 4; d++)
                {
                    int x = current.X + dx[d];
                    int y = current.Y + dy[d];
                    if (!map.Contains(x, y) || closed[x, y])
                    {
                        continue;
                    }
                    Grid next = map.grids[x, y];
                    // The end tile must be EMPTY as well, or it is never opened and no path is
                    // written.
                    if (next.LandAttribute != PathCreateMachine.EMPTY)
                    {
                        continue;
                    }
                    int g = current.GCostAttribute + STEP;
                    // A first visit sets h once; a tile already open changes only when the new g
                    // is strictly lower.
                    if (!opened[x, y])
                    {
                        opened[x, y] = true;
                        next.HCostAttribute = Estimate(next, to);
                        open.Add(next);
                    }
                    else if (g >= next.GCostAttribute)
                    {
                        continue;
                    }
                    next.GCostAttribute = g;
                    next.fatherGrid = current;
                }
            }
        }

        static int Estimate(Grid a, Grid b)
        {
            // Manhattan distance in STEP units: (0,0) to (3,2) gives (3 + 2) * 10 = 50.
            return (Mathf.Abs(a.X - b.X) + Mathf.Abs(a.Y - b.Y)) * STEP;
        }

        static void WritePath(Grid end, MapGride map)
        {
            map.simpleMapQueue.Clear();
            for (Grid g = end; g != null; g = g.fatherGrid)
            {
                g.PathAttribute = true;
                // Inserting at the front turns the end-to-start walk into start-to-end order.
                map.simpleMapQueue.Insert(0, new Vector2(g.X, g.Y));
            }
        }
    }
}
