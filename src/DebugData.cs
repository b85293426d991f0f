/*
 * Unity component that holds one public integer count and has no behaviour of its own.
 */
using UnityEngine;

public class DebugData : MonoBehaviour
{
    public int objectCount;
}
