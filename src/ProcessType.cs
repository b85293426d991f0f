/*
 * Two process kinds: translateStar is 0 and getCheckResult is 1 by default.
 */
using UnityEngine;

public enum ProcessType
{
	translateStar,
	getCheckResult
}
