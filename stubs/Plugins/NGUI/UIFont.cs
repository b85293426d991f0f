// Stands in for NGUI's UIFont and BMSymbol: a font's list of symbols, each a text sequence shown as a sprite.
using System.Collections.Generic;
using UnityEngine;

public class UIFont : MonoBehaviour
{
    public List<BMSymbol> symbols = new List<BMSymbol>();
}

public class BMSymbol
{
    public string sequence;
    public string spriteName;
}
