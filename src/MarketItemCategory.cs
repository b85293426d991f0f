/*
 * Market item categories, numbered 0 to 2 in declaration order by default.
 */
using UnityEngine;

public enum MarketItemCategory
{
    crowns,
    experience_book,
    none
}
