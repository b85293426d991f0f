// Stands in for NGUI's UIWidgetContainer: the common base of grids, tables, buttons and other widget holders.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
