/*
 * A window that can be shown and that exposes its Unity GameObject.
 */
using UnityEngine;

public interface IUIWindow
{
	void Show();

	GameObject GetGameObject();
}
