/*
 * Declares an empty Unity component that adds no fields or behaviour to its object.
 */
using UnityEngine;

public class DebugLaunchControl : MonoBehaviour
{

}
