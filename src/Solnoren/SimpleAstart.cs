/*
 * Grid is a node for a path search: its coordinates, a land value, a flag marking it as part of
 * the path, G and H cost fields and a parent link. SimpleAstart.GetSimpleMap wraps a map in
 * MapGride, sets start and end grids from two points, runs Paths.Find over it and returns
 * MapGride's simpleMapQueue list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solnoren
{
    class Grid
    {
        int x;
        int y;

        int landAttribute = 1;
        bool pathAttribute;
        int gCostAttribute;
        int hCostAttribute;
        internal Grid fatherGrid;

        internal int X
        {
            get { return x; }
            set { x = value; }
        }
        internal int Y
        {
            get { return y; }
            set { y = value; }
        }
        internal int LandAttribute
        {
            get { return landAttribute; }
            set { landAttribute = value; }
        }
        internal bool PathAttribute
        {
            get { return pathAttribute; }
            set { pathAttribute = value; }
        }
        internal int GCostAttribute
        {
            get { return gCostAttribute; }
            set { gCostAttribute = value; }
        }
        internal int HCostAttribute
        {
            get { return hCostAttribute; }
            set { hCostAttribute = value; }
        }
        /// <summary>
        /// Text symbol for a cell: "*" when on the path, otherwise one symbol each for land values
        /// 0, 1 and 2, and "○" for any other value.
        /// </summary>
        internal static string Print(Grid g)
        {
            if (g.PathAttribute)
                return "*";
            else
            {
                switch (g.LandAttribute)
                {
                    case 0: return "■";
                    case 1: return "□";
                    case 2: return "▲";
                    default: return "○";
                }
            }
        }
    }
    public class SimpleAstart :MonoBehaviour
    {
        public  List<Vector2> GetSimpleMap(int[,] _map,int _x,int _y, Vector2 start,Vector2 target)
        {
            MapGride _gride = new MapGride(_x, _y, _map);
            // Start and target vectors are truncated to whole cell coordinates.
            Grid macross = new Grid() { X = (int)start.x, Y = (int)start.y };
            _gride.StartGrid = macross;
            Grid star = new Grid() { X = (int)target.x, Y = (int)target.y };
            _gride.EndGrid = star;
            Paths astar = new Paths();
            // The queue is emptied before Find, so the list returned holds only what this search
            // adds.
            _gride.simpleMapQueue.Clear();
            astar.Find(_gride.StartGrid, _gride.EndGrid, _gride);

            return _gride.simpleMapQueue;
        }
    }
}
