/*
 * Shows native prompts asking the player to rate the game in its store or to send feedback. The
 * lazily created singleton loads the store link once in its constructor, and either prompt is
 * shown only if that link is non-empty. Declining the rating prompt opens the feedback prompt.
 * Declining the feedback prompt records a "don't show" statistic and saves the player model.
 */
using UnityEngine;
using System;

public class GameReviewRatingMgr
{
	// possible alerts
	enum Prompt_Type : int { GameReviewRating, FeedbackEmail };

	// singleton instance
	private static GameReviewRatingMgr m_instance;

	/// <summary>
	/// Gates ShowPrompt; since the config is loaded only once, a failed load disables every prompt
	/// for the instance's lifetime.
	/// </summary>
	private bool m_dataReady = false;
	private string m_storeLink = null;
	private Prompt_Type m_promptType;
	
	// constructor
	private GameReviewRatingMgr()
	{
		LoadConfigData();
	}

	// PUBLIC METHODS

	public static GameReviewRatingMgr instance
	{
		get
		{
			if (m_instance == null) {
				m_instance = new GameReviewRatingMgr();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Clears any native prompt already on screen first, so the feedback prompt replaces it rather
	/// than stacking on it; the rating prompt's decline button also reaches here.
	/// </summary>
	public void ShowFeedbackPrompt()
	{
		// immediately wipe out existing prompts
		NativeServices.WipeNativePrompts();

		// prompt
		ShowPrompt( Prompt_Type.FeedbackEmail );
	}

	public void ShowGameReviewRatingPrompt()
	{
		// immediately wipe out existing prompts
		NativeServices.WipeNativePrompts();

		// prompt
		ShowPrompt( Prompt_Type.GameReviewRating );
	}

	// PRIVATE METHODS

	private void LoadConfigData()
	{
		// initialize
		m_dataReady = false;
		
		// A device model containing "Amazon" picks the Kindle config entry and any other device
		// the Android one; an exception is only logged, leaving m_dataReady false.
		try
		{
			// check platform id
			string platformId = SystemInfo.deviceModel.Contains("Amazon") ? "Kindle" : "Android";
			
			// get the store link
			m_storeLink = GameReviewRatingConfig.GetPlatform( platformId ).link;
			m_dataReady = (m_storeLink != null && m_storeLink.Length > 0);
		}
		catch (Exception e)
		{
			DBG.Log( e.Message, DBG.LogSeverity.ERROR );
		}
	}

	private void ShowPrompt( Prompt_Type pType )
	{
		if(m_dataReady)
		{
			// store prompt type
			m_promptType = pType;
			
			// which prompt type to use?
			if (m_promptType == Prompt_Type.GameReviewRating)
			{
				// setup the alert
				string title			= Main.GetInstance().miscMessagesMgr.GetWithLoc("game_review_rating_title");
				string message			= Main.GetInstance().miscMessagesMgr.GetWithLoc("game_review_rating_message");
				string positiveBtnTxt	= Main.GetInstance().miscMessagesMgr.GetWithLoc("game_review_rating_button_positive");
				string negativeBtnTxt	= Main.GetInstance().miscMessagesMgr.GetWithLoc("game_review_rating_button_negative");
				
				// show native alert
				NativeServices.ShowNativeAlert( title, message, positiveBtnTxt, negativeBtnTxt, () => GameReviewRatingClicked(), () => ShowFeedbackPrompt(), false );
			}
			else
			{
				// setup the alert
				string title			= Main.GetInstance().miscMessagesMgr.GetWithLoc("game_feedback_title");
				// Both feedback buttons wipe native prompts after their own handler runs.
				string message			= Main.GetInstance().miscMessagesMgr.GetWithLoc("game_feedback_message");
				string positiveBtnTxt	= Main.GetInstance().miscMessagesMgr.GetWithLoc("game_feedback_button_positive");
				string negativeBtnTxt	= Main.GetInstance().miscMessagesMgr.GetWithLoc("game_feedback_button_negative");
				
				// show native alert
				NativeServices.ShowNativeAlert( title, message, positiveBtnTxt, negativeBtnTxt,
					() => { FeedbackEmailClicked(); NativeServices.WipeNativePrompts(); },
					() => { PromptCancelled(); NativeServices.WipeNativePrompts(); },
					false );
			}
		}
	}
	
	// native review center callbacks

	private void GameReviewRatingClicked()
	{
		// redirect to app store
		Application.OpenURL( m_storeLink );
	}
	
	private void FeedbackEmailClicked()
	{
		// open the feedback email
		NativeServices.InitiateFeedbackEmail();
	}
	
	private void PromptCancelled()
	{
		// stats
		Main.GetInstance().pm.SimAdd(TagEnum.STAT_GAME_RATING_DONT_SHOW, 1);			
		// The decline is counted both in the player model and in background analysis before the
		// model is saved.
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_GAME_RATING_DONT_SHOW, 1, BgAnalysis.GETRESON.NONE);
		
		// set savePlayerModel
		Main.GetInstance().SavePlayerModel();
	}
}
