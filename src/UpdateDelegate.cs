/*
 * Relays Unity's per-frame callbacks to static events. Start creates one hidden-behind-the-scenes
 * GameObject carrying an UpdateDelegateComponent and points its callbacks at OnUpdate and
 * OnFixedUpdate; subscribers attach to the Updated and FixedUpdated events.
 */
using System;
using UnityEngine;

public static class UpdateDelegate
{
	public delegate void ElapsedTimeDelegate(double deltaTime);
	
	public static event ElapsedTimeDelegate Updated;
	
	public static event ElapsedTimeDelegate FixedUpdated;
	
	private static GameObject updater;
	
	/// <summary>
	/// Empty handlers make both events non-null, so they can be invoked without a null check.
	/// </summary>
	static UpdateDelegate()
	{
		UpdateDelegate.Updated = delegate(double param0)
		{
		};
		UpdateDelegate.FixedUpdated = delegate(double param0)
		{
		};
	}
	
	/// <summary>
	/// Both events fire here, so Updated subscribers run at the fixed step with the fixed delta
	/// time.
	/// </summary>
	private static void OnFixedUpdate(double deltaTime)
	{
		UpdateDelegate.Updated(deltaTime);
		UpdateDelegate.FixedUpdated(deltaTime);
	}
	
	private static void OnUpdate(double deltaTime)
	{
	}
	
	public static void Start()
	{
		// Repeated calls do nothing once the updater object exists.
		if (UpdateDelegate.updater == null)
		{
			UpdateDelegate.updater = new GameObject("UpdateDelegate");
			UpdateDelegateComponent updateDelegateComponent = UpdateDelegate.updater.AddComponent<UpdateDelegateComponent>();
			updateDelegateComponent.Updated = new Action<double>(UpdateDelegate.OnUpdate);
			updateDelegateComponent.FixedUpdated = new Action<double>(UpdateDelegate.OnFixedUpdate);
		}
	}
}
