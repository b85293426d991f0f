/*
 * Badge colors, with the none color fully transparent because its alpha is zero.
 */
using UnityEngine;

public class SealeColor
{
    public static Color noneColor = new Color(0,0,0,0);
    public static Color discountColor = new Color(176f/255f,24f/255f,231f/255f, 1);
    public static Color promotionColor = new Color(231f/255f,24f/255f,24f/255f, 1);
}
