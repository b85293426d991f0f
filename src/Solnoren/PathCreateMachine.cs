/*
 * Finds which cells of a grid map can be reached from a start cell, then picks random points and
 * routes inside that region. The constructor copies the map into arrayO with a one-cell WALL
 * border, so neighbour checks never leave the array. GetPathArray flood-fills from a start
 * position through cells whose code passes IsVaild, and returns an unpadded mask with 1 on reached
 * cells plus their count. GetPath joins pairs of random reachable cells in such a mask using
 * SimpleAstart. GetSubLength counts unreached cells, and RandomEmptyPoint samples passable ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solnoren
{
    public class PathCreateMachine
    {
        //0 地图保护层， 1表示非障碍物，2表示障碍物
        public const int WALL = 0;
        public const int EMPTY = 1;

        /// <summary>
        /// Map size without the border; arrayO and the fill layers are two cells larger in each
        /// direction.
        /// </summary>
        public int MAXLENWIDTH = 60;
        public int MAXLENHIGHT = 60;
        

        //存储的原始地图区域
        private int[,] arrayT;
        //用于区分原始区域的数组
        private int[,] arrayO;

        /// <summary>
        /// Layer of arraySub that CreateSubArray writes to; it stays 0 here, so layer 0 is the mask
        /// GetPathArray reads.
        /// </summary>
        private int subMapIndex = 0;
        private List<int[,]> arraySub = new List<int[,]>();



        private System.Random randomClass;


        public Vector2 InputPos = new Vector2(3, 3);

        /// <summary>
        /// Cells marked by the last fill; GetPathArray hands this back through num.
        /// </summary>
        private int emptyNumber;




        /// <summary>
        /// _array is indexed [x, y] and needs at least _MAXLENWIDTH by _MAXLENHIGHT cells, since
        /// InitArray reads every inner cell from it.
        /// </summary>
        public PathCreateMachine(int _MAXLENWIDTH, int _MAXLENHIGHT, int[,] _array)
        {
            this.MAXLENWIDTH = _MAXLENWIDTH;
            this.MAXLENHIGHT = _MAXLENHIGHT;

            this.randomClass = new System.Random();

            this.InitArray(_array);
        }

        //根据地图赋值区域
        private void InitArray(int[,] _array)
        {
            emptyNumber = 0;
            this.arraySub.Clear();
            this.arrayT = _array;

            this.arrayO = new int[MAXLENWIDTH + 2, MAXLENHIGHT + 2];
            for (int i = 0; i < (MAXLENWIDTH + 2); i++)
            {
                for (int j = 0; j < (MAXLENHIGHT + 2); j++)
                {
                    // For a 60 by 60 map, arrayO is 62 by 62, rows and columns 0 and 61 are WALL,
                    // and arrayO[1,1] holds _array[0,0].
                    if (i == 0 || j == 0 || i == (MAXLENWIDTH + 1) || j == (MAXLENHIGHT + 1))
                    {
                        this.arrayO[i, j] = WALL;
                    }
                    else
                    {
                        this.arrayO[i, j] = this.arrayT[i - 1, j - 1];
                    }
                }
            }

        }

        public int[,] GetPathArray(int posx, int posy, ref int num)
        {
            // posx and posy are unpadded map coordinates, hence the +1. An impassable start is
            // only logged: the fill then stops at once, num comes back 0 and the mask is all
            // zeros.
            if (!IsVaild(arrayO[posx + 1, posy + 1]))
            {
                Debug.LogError("position inVaild(" + (posx + 1) + "," + (posy + 1) + "):" + arrayO[posx + 1, posy + 1]);
            }
            emptyNumber = 0;
            // A fresh zeroed layer resets the visited marks, so each call starts from an empty
            // mask.
            this.arraySub.Clear();
            this.arraySub.Add(new int[MAXLENWIDTH + 2, MAXLENHIGHT + 2]);
            this.CreateSubArray(posx + 1, posy + 1, DirectionD.None);

            num = emptyNumber;

            int[,] data = new int[MAXLENWIDTH, MAXLENHIGHT];
            for (int i = 0; i < (MAXLENWIDTH); i++)
            {
                for (int j = 0; j < (MAXLENHIGHT); j++)
                {
                    // Drops the border again: data[i,j] is 1 when map cell (i,j) was reached,
                    // otherwise 0.
                    data[i, j] = this.arraySub[0][i + 1, j + 1];
                }
            }

            return data;
        }


        public List<List<Vector2>> GetPath(int[,] _pathArray, int roadCount)
        {

            List<Vector2> randomList = new List<Vector2>();
            // Draws 10 random cells equal to EMPTY, which in a GetPathArray mask means reached;
            // the same cell may be drawn twice. The mask must hold at least one such cell for this
            // loop to end.
            while (randomList.Count < 10)
            {
                int _sx = this.randomClass.Next(MAXLENWIDTH);
                int _sy = this.randomClass.Next(MAXLENHIGHT);
                if (_pathArray[_sx, _sy] == EMPTY)
                {
                    randomList.Add(new Vector2(_sx, _sy));
                }
            }
            // Orders points by x + y, largest first, so (50,40) with sum 90 comes before (10,5)
            // with sum 15.
            randomList.Sort(delegate (Vector2 a, Vector2 b) {
                if (a.x + a.y > b.x + b.y)
                {
                    return -1;
                }
                else if (a.x + a.y < b.x + b.y)
                {
                    return 1;
                }
                return 0;
            });
            
           
            List<Vector2> tempList = new List<Vector2>();

            for (int i = 0; i < randomList.Count; i++)
            {
                Vector2 _vpos = new Vector2();
                _vpos.x = (int)randomList[i].x;
                _vpos.y = (int)randomList[i].y;
                tempList.Add(_vpos);             
            }

            SimpleAstart asTart = new SimpleAstart();

            List<List<Vector2>> pathList = new List<List<Vector2>>();
            // Joins points 0 and 1, then 2 and 3, and so on, for at most 5 routes, stopping once
            // the routes hold roadCount points in total. With roadCount 30 and routes of 18 and 15
            // points, it returns two routes totalling 33.
            for (int i = 0 ; GetListCount(pathList) < roadCount && i < 5 ; i++)
            {
                List<Vector2> tempvv = new List<Vector2>();
                tempvv = asTart.GetSimpleMap(_pathArray, MAXLENWIDTH, MAXLENHIGHT, tempList[i * 2], tempList[i * 2 + 1]);
                pathList.Add(tempvv);
            }

            return pathList;
        }

        private int GetListCount(List<List<Vector2>> lst)
        {
            int len = 0;
            for (int i = 0 ; i < lst.Count ; i++)
            {
                len += lst[i].Count;
            }
            return len;
        }

        //可以到达的地图
        /// <param name="dir">层次搜索时无向性</param>
        private void CreateSubArray(int x, int y,DirectionD dir)
        {
            if ( !IsVaild(arrayO[x, y]))
            {
                return;
            }

            // Adds a zeroed layer when subMapIndex points past the end of arraySub.
            if (subMapIndex > arraySub.Count - 1)
            {
                arraySub.Add(new int[MAXLENWIDTH + 2, MAXLENHIGHT + 2]);
                int[,] valn = arraySub[subMapIndex];

                for (int i = 0; i < MAXLENWIDTH + 2; i++)
                {
                    for (int j = 0; j < MAXLENHIGHT + 2; j++)
                    {
                        valn[i, j] = 0;
                    }
                }
            }

            emptyNumber++;
            arraySub[subMapIndex][x, y] = 1;


            if (IsVaild(arrayO[x - 1, y]) && dir != DirectionD.Down && arraySub[subMapIndex][x - 1, y] != 1)
            {
                CreateSubArray(x - 1, y, DirectionD.Up);
            }
            if (IsVaild(arrayO[x + 1, y]) && dir != DirectionD.Up && arraySub[subMapIndex][x + 1, y] != 1)
            {
                CreateSubArray(x + 1, y, DirectionD.Down);
            }
            if (IsVaild(arrayO[x, y + 1]) && dir != DirectionD.Right && arraySub[subMapIndex][x, y + 1] != 1)
            {
                CreateSubArray(x, y + 1, DirectionD.Left);
            }
            if (IsVaild(arrayO[x, y - 1]) && dir != DirectionD.Left && arraySub[subMapIndex][x, y - 1] != 1)
            {
                CreateSubArray(x, y - 1, DirectionD.Right);
            }
        }
        /// <summary>
        /// Cells pass only when their code equals one of these four values; every other code,
        /// including the WALL border, blocks the fill.
        /// </summary>
        private bool IsVaild(int code)
        {
            return code == 262656 || code == 262144 || code == 262661 || code == 262149;
        }

        /// <summary>
        /// Counts cells equal to WALL in the unpadded area. For a 60 by 60 GetPathArray mask with
        /// 1000 reached cells, it returns 2600.
        /// </summary>
        public int GetSubLength(int[,] subArray)
        {
            int valRet = 0;

            for (int y = 0; y < MAXLENHIGHT; y++)
            {
                for (int x = 0; x < MAXLENWIDTH; x++)
                {
                    if (subArray[x, y] == WALL)
                    {
                        valRet++;
                    }
                }
            }
            return valRet;
        }

        /// <summary>
        /// Collects every cell of codeMap that passes IsVaild, then draws up to five distinct ones
        /// at random, returned in draw order. With fewer than five candidates all of them come
        /// back; with none the result is empty.
        /// </summary>
        public List<Vector2> RandomEmptyPoint(int[,] codeMap,int width,int height)
        {
            List<Vector2> lstRet = new List<Vector2>();
            List<string> randomSite = new List<string>();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    if(IsVaild(codeMap[i,j]))
                    {
                        Vector2 vl = new Vector2();
                        vl.x = i;
                        vl.y = j;
                        lstRet.Add(vl);
                    }
                }
            }

            int randomCount = 0;
            if(lstRet.Count < 5)
            {
                randomCount = lstRet.Count;
            }
            else
            {
                randomCount = 5;
            }

            while (randomSite.Count < randomCount)
            {
                int _sx = this.randomClass.Next(lstRet.Count);

                // Cells are compared as "x_y" strings so a repeated draw is ignored; they are
                // parsed back to vectors below.
                string valS = lstRet[_sx].x + "_" + lstRet[_sx].y;
                if(!randomSite.Contains(valS))
                {
                    randomSite.Add(valS);
                }
            }
            
            List<Vector2> vlfinal = new List<Vector2>();
            for(int i = 0; i < randomSite.Count;i++)
            {
                string[] pos = randomSite[i].Split('_');
                vlfinal.Add(new Vector2(int.Parse( pos[0]),int.Parse( pos[1])));
            }
            

            return vlfinal;
        }


    }
}
