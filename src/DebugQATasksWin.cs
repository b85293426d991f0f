/*
 * Subclass of the QA window controller that adds no members of its own.
 */
using UnityEngine;

public class DebugQATasksWin : DebugQAWinController {

}
