/*
 * Serializable record holding level and rate bounds plus a count, with data only.
 */
using System;

[Serializable]
public class Robot
{
    public int levelMin;
    public int levelMax;
    public int rateMin;
    public int rateMax;
    public int count;
}
