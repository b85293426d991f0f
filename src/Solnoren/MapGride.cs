using System.Collections.Generic;
using UnityEngine;

namespace Solnoren
{
    /// <summary>
    /// The search grid of SimpleAstart: one Grid node per map tile with the tile's land type, the
    /// start and end of the search, and simpleMapQueue, the tiles of the path found.
    /// </summary>
    class MapGride
    {
        internal Grid[,] grids;
        internal int width;
        internal int height;
        internal Grid StartGrid;
        internal Grid EndGrid;
        internal List<Vector2> simpleMapQueue = new List<Vector2>();

        internal MapGride(int _x, int _y, int[,] _map)
        {
            width = _x;
            height = _y;
            grids = new Grid[_x, _y];
            for (int i = 0; i < _x; i++)
            {
                for (int j = 0; j < _y; j++)
                {
                    grids[i, j] = new Grid() { X = i, Y = j, LandAttribute = _map[i, j] };
                }
            }
        }

        internal bool Contains(int x, int y)
        {
            return x >= 0 && y >= 0 && x < width && y < height;
        }
    }
}
