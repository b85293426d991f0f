/*
 * Shows a full-screen loading overlay while the player enters or leaves the world and when the app
 * first enters the game, switching between the `battle` and `game` children and playing their
 * UITweener children forward or in reverse. EnterWorld, LeaveWorld and OnAppEnterAnimation each
 * schedule delayed steps with Util.WaitSeconds on this component, run the enter or leave zoom
 * helpers unless in streaming replay mode, and call OnComplete two seconds after the call.
 * isEnteringWorld and isLeavingWorld are shared by these sequences, so an enter started during a
 * leave uses a shorter delay and leaves the overlay up. LeaveWorld arms a timeout that Update
 * counts down, and EnterWorld and both resets disarm it. Every method does nothing while
 * GlobalVars.SparseMemoryMode is set.
 */
using System;
using UnityEngine;

public class LoadingGlobeWinController : MonoBehaviour
{
	public GameObject battle;
	public GameObject game;
	public GameObject searchingContainer;
	public UILabel searchingLabel;
	public UILabel versionLabel;
	public UITexture gameLoadingImage;
	public UITexture battleLoadingImage;
	
	bool m_battleLoadingScreenSet = false;
	public bool isEnteringWorld = false;
	public bool isLeavingWorld = false;

	public GameObject ageBadge;

	
	/// <summary>
	/// Seconds left before the timeout fires; Update subtracts frame time from it every frame, but
	/// it only matters after LeaveWorld refills it and arms m_timeoutEnabled.
	/// </summary>
	double m_loadingWinTimeoutTime;
	bool m_timeoutEnabled;


	public void EnterWorld(Action OnComplete)
	{
		if (!GlobalVars.SparseMemoryMode)
		{
			// Disarms the timeout LeaveWorld armed, so a leave followed by an enter does not
			// trigger a soft reset.
			this.m_timeoutEnabled = false;
			
			this.isEnteringWorld = true;
			this.gameObject.SetActive(true);
			battle.SetActive(true);
			this.game.SetActive(false);
			foreach (UITweener t in this.battle.GetComponentsInChildren<UITweener>()) {
				t.PlayReverse();
			}	

			// Both timers start from this call: with a leave in progress the zoom-in starts at
			// 0.5s, otherwise at 1.5s, and completion follows at 2.0s either way. The collider
			// that LeaveWorld enabled is turned off once the zoom-in finishes.
			Util.WaitSeconds(this, isLeavingWorld ? 0.5f : 1.5f, delegate {
			
				if (!GlobalVars.isInStreamingReplayMode) {
					Util.DoEnterWorldZoomIn(delegate() {
						gameObject.collider.enabled = false;
					});
				}
			});
					
			Util.WaitSeconds(this, 2.0f, delegate {
			
				// While a leave is still running the overlay stays active so the leave sequence
				// keeps showing it.
				if (!this.isLeavingWorld) {
					this.gameObject.SetActive(false);	
				}
			
				this.isEnteringWorld = false;
				this.battle.SetActive(true);										
				OnComplete();	
			});
		}
	}

	public void LeaveWorld(Action OnComplete)
	{
		if (!GlobalVars.SparseMemoryMode)
		{

			this.m_loadingWinTimeoutTime = GlobalVars.LOADING_WIN_TIMEOUT_TIME_SECONDS;
			this.m_timeoutEnabled = true;

			this.isLeavingWorld = true;
			this.searchingLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("loading_snake_searching");
			this.gameObject.SetActive(true);
			battle.SetActive(true);
			// The searching panel is hidden while a replay is playing.
			this.searchingContainer.gameObject.SetActive(!Main.GetInstance().IsInReplay());
			this.game.SetActive(false);
			
			WinMgr.GetInstance().CloseUIs();

			if (!GlobalVars.isInStreamingReplayMode) {
				Util.DoLeaveWorldZoomOut(delegate {	
				});
			}
				
			// After 0.25s the collider is enabled and the battle tweens play forward, the opposite
			// direction to EnterWorld.
			Util.WaitSeconds(this, 0.25f, delegate {
				
				this.gameObject.collider.enabled = true;
				battle.SetActive(true);
				this.searchingContainer.gameObject.SetActive(!Main.GetInstance().IsInReplay());
				foreach (UITweener t in this.battle.GetComponentsInChildren<UITweener>()) {
					t.PlayForward();
				}
				
			});
			
			// LeaveWorld never deactivates the overlay; it stays up until a later EnterWorld or
			// OnAppEnterAnimation hides it.
			Util.WaitSeconds(this, 2.0f, delegate {
				
				this.isLeavingWorld = false;
				OnComplete();
				
			});


		}
	}

	public void OnAppEnterAnimation(Action OnComplete)
	{
		if (!GlobalVars.SparseMemoryMode)
		{
			this.gameObject.SetActive(true);
			game.SetActive(true);
			battle.SetActive(false);
			WinMgr.GetInstance().loadinGlobeWin.versionLabel.gameObject.SetActive(false);
			foreach (UITweener t in this.game.GetComponentsInChildren<UITweener>())
			{
				t.PlayForward();
			}
			
			Util.WaitSeconds(this, 1.5f, delegate {
				if (!GlobalVars.isInStreamingReplayMode) {
					Util.DoEnterWorldZoomIn(delegate () {
						gameObject.collider.enabled = false;
					});
				}
			});
				
			// At 2s the overlay is hidden and `battle` is made the active child again for later
			// enter and leave sequences, then the game-entry bookkeeping runs after OnComplete.
			Util.WaitSeconds(this, 2.0f, delegate {
				this.gameObject.SetActive(false);
				this.battle.SetActive(true);
				this.searchingContainer.gameObject.SetActive(!Main.GetInstance().IsInReplay());
				OnComplete();
				DBG.Log("tick:" + DateTime.Now.ToString() + " Step10 Enter Game ", DBG.LogSeverity.WARN);
				
				if(PackageConfig.instance.openSDK)
				{
					SDK.Instance.setCommon();
				}
				Main.GetInstance().StatisticsEnterRate("7");
				GlobalVars.EnterGameTime++;
			});
		}
	}

	public void OnHardReset()
	{
		if (!GlobalVars.SparseMemoryMode)
		{
			m_timeoutEnabled = false;
			this.gameObject.SetActive (true);
			game.SetActive(true);
			battle.SetActive(false);
		}
	}

	public void OnSoftReset() {
		if (!GlobalVars.SparseMemoryMode)
		{
			// Unlike OnHardReset, a soft reset also clears the battle-screen flag, closes open UIs
			// and reverses the game tweens.
			m_timeoutEnabled = false;
			
			gameObject.SetActive(true);
			game.SetActive(true);
			battle.SetActive(false);

			// reinit when we switch between battle and game
			m_battleLoadingScreenSet = false;
			
			WinMgr.GetInstance().CloseUIs();
			
			foreach (UITweener t in this.game.GetComponentsInChildren<UITweener>()) {
				t.PlayReverse();
			}
		}
	}

	private void Update()
	{
		if (!GlobalVars.SparseMemoryMode)
		{
			this.m_loadingWinTimeoutTime -= Time.deltaTime;
			// The flag is cleared before anything else, so a timeout logs and optionally
			// soft-resets only once per LeaveWorld.
			if( this.m_loadingWinTimeoutTime <= 0 && this.m_timeoutEnabled )
			{
				this.m_timeoutEnabled = false;
				
				DBG.Log( "Loading window up for >= " + GlobalVars.LOADING_WIN_TIMEOUT_TIME_SECONDS, DBG.LogSeverity.ERROR );
				
				if( GlobalVars.ALLOW_SOFT_RESET_ON_LOADING_WIN_TIMEOUT )
				{
					Main.GetInstance().SoftReset();
				}
			}
		}
	}
}
