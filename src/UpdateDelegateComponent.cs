/*
 * Unity component that calls its two Action fields from FixedUpdate and Update, passing the fixed
 * or frame delta time; an unset action is skipped.
 */
using System;
using UnityEngine;

public class UpdateDelegateComponent : MonoBehaviour 
{
	public Action<double> Updated;

	public Action<double> FixedUpdated;

	private void FixedUpdate()
	{
		if(this.FixedUpdated != null)
		{
			this.FixedUpdated((double)Time.fixedDeltaTime);
		}
	}

	private void Update()
	{
		if(this.Updated != null)
		{
			this.Updated((double)Time.deltaTime);
		}
	}
}
