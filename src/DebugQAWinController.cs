/*
 * Empty Unity component used as the base type of both QA window classes.
 */
using UnityEngine;

public class DebugQAWinController : MonoBehaviour {

}
