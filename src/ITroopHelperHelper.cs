/*
 * Declares pathing calls; the completion callback for PathTo is optional and defaults to null.
 */
using UnityEngine;

public interface ITroopHelperHelper
{
	void CancelPathing();

	int GetFloodSearchGridCost(FloodNode node,bool isDiagonal);

	void PathTo(Vector3 location,System.Action onComplete=null);

	void FixedUpdate();
}
