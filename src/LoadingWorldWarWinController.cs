/*
 * Runs the same timed overlay sequence as the globe loading window for entering and leaving the
 * world, without the SparseMemoryMode guard, the timeout, the searching label or a `game` child.
 * isEnteringWorld and isLeavingWorld are shared between the two sequences, and each calls
 * OnComplete two seconds after it starts.
 */
using System;
using UnityEngine;

public class LoadingWorldWarWinController : MonoBehaviour
{
	public GameObject battle;
	public GameObject searchingContainer;
	public bool isEnteringWorld = false;
	public bool isLeavingWorld = false;

	public void EnterWorld(Action OnComplete)
	{
		isEnteringWorld = true;
		gameObject.SetActive(true);
		battle.SetActive(true);
		foreach (UITweener t in this.battle.GetComponentsInChildren<UITweener>()) {
			t.PlayReverse();
		}
		
		// An enter started during a leave starts its zoom-in sooner, at 0.5s instead of 1.5s;
		// completion still follows at 2s.
		float delayToEnterWorld = isLeavingWorld ? 0.5f : 1.5f;
		
		Util.WaitSeconds(this, delayToEnterWorld, delegate {
		
			if (!GlobalVars.isInStreamingReplayMode) {
				Util.DoEnterWorldZoomIn(delegate() {
					gameObject.collider.enabled = false;
				});
			}
		});			
		
		Util.WaitSeconds(this, 2.0f, delegate {
			// The overlay stays up while a leave is still running.
			if (!isLeavingWorld) {
				gameObject.SetActive(false);	
			}
			isEnteringWorld = false;
			battle.SetActive(true);										
			OnComplete();
		});

	}

	public void LeaveWorld(Action OnComplete)
	{
		isLeavingWorld = true;
		gameObject.SetActive(true);
		battle.SetActive(true);
		
		if (!GlobalVars.isInStreamingReplayMode) {
			Util.DoLeaveWorldZoomOut(delegate {	});
		}
			
		Util.WaitSeconds(this, 0.25f, delegate {
			
			gameObject.collider.enabled = true;
			battle.SetActive(true);
			foreach (UITweener t in this.battle.GetComponentsInChildren<UITweener>()) {
				t.PlayForward();
			}
			
		});
		
		// The overlay is not hidden here; a following EnterWorld hides it.
		Util.WaitSeconds(this, 2.0f, delegate {			
			isLeavingWorld = false;
			OnComplete();			
		});
	}	
}
