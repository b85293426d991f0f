/*
 * Represents one tutorial rails step, built from a RailStepConfig whose tags and string attributes
 * decide which UI object a guide arrow should point at. UpdatePositionAndRotationOfArrow is called
 * repeatedly. Roughly every 0.1667 seconds it starts PositionAndRotateArrow as a coroutine on
 * Main. That coroutine waits until TryGetUIGameObject resolves a target under the UI root, then
 * tweens the arrow onto it and turns it to face away from screen centre. Target lookup checks the
 * attribute kinds in a fixed priority order, and CurrentAmount and DesiredAmount are plain
 * counters kept on the step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Random = UnityEngine.Random;

public class RailStep
{
	/// <summary>
	/// Keys into RailStepConfig.attribs; every value is a string, and a missing key makes
	/// GetAttribValue return null.
	/// </summary>
	public const string ATTRIB_LOCK_HERO_NAME = "LOCK_HERO_NAME";
	public const string ATTRIB_PERCENT = "PERCENT";
	public const string ATTRIB_BUILDING_NAME = "CHECK_BUILDING_NAME";
	public const string ATTRIB_AMOUNT = "AMOUNT";
	public const string ATTRIB_TALKING_HEAD_TEXT = "TALKING_HEAD_TEXT";
	public const string ATTRIB_TALKING_HEAD_TEXT_ID = "TALKING_HEAD_TEXT_ID";
	public const string ATTRIB_RAIL_ID = "RAIL_ID";
	public const string ATTRIB_SEQUENCE_ID = "SEQUENCE_ID";
	public const string ATTRIB_TROOP_NAME = "TROOP_NAME";
	public const string ATTRIB_SPELL_NAME = "SPELL_NAME";
	public const string ATTRIB_CREATE_NAME = "CREATE_NAME";
	public const string ATTRIB_RESOURCE_NAME = "RESOURCE_NAME";
	public const string ATTRIB_CITIZENS = "CITIZENS";
	public const string ATTRIB_ORIGINAL_ENTITY_NAME = "ORIGINAL_ENTITY_NAME";
	public const string ATTRIB_REPLACEMENT_ENTITY_NAME = "REPLACEMENT_ENTITY_NAME";
	public const string ATTRIB_TIME = "TIME";
	public const string ATTRIB_LOCK_OBJECT = "LOCK_OBJECT";
	public const string ATTRIB_ENSURE_SELECT_OBJECT = "ENSURE_SELECT_OBJECT";
	public const string ATTRIB_FOCUS_OBJECT = "FOCUS_OBJECT";
	public const string ATTRIB_ZOOM_LEVEL = "ZOOM_LEVEL";
	public const string ATTRIB_DELAYED_TAPS = "DELAYED_TAPS";
	public const string ATTRIB_FTUE_MILESTONE = "FTUE_MILESTONE";
	public const string ATTRIB_DELAY_AMOUNT = "DELAY_AMOUNT";
	public const string ATTRIB_FORCE_SELECT_OBJECT = "FORCE_SELECT_OBJECT";
	public const string ATTRIB_CAMERA_POSITION = "CAMERA_POSITION";
	public const string ATTRIB_CAMERA_ORTHOGRAPHIC_SIZE = "CAMERA_ORTHOGRAPHIC_SIZE";
	public const string ATTRIB_OBJECT_NAME = "OBJECT_NAME";
	public const string ATTRIB_FTUE_MAP = "FTUE_MAP";
	public const string ATTRIB_UI_PATH = "UI_PATH";
	public const string ATTRIB_UI_PATH_SPECIAL = "UI_PATH_SPECIAL";
	public const string ATTRIB_ACTION_BUTTON = "ACTION_BUTTON";
	public const string ATTRIB_HUD_BUTTON = "HUD_BUTTON";
	public const string ATTRIB_MARKET_TAB_TYPE = "TAB_TYPE";
	public const string ATTRIB_MARKET_CATEGORY = "MARKET_CATEGORY";
	public const string ATTRIB_MARKET_ITEM = "MARKET_ITEM";
	public const string ATTRIB_CLAIM_BUTTON = "CLAIM_BUTTON";
	public const string ATTRIB_QUEST_TIMER = "QUEST_TIMER";
	public const string ATTRIB_BLACKSMITH_BUTTON = "BLACKSMITH_BUTTON";
	public const string ATTRIB_REGISTER_NOTIFICATIONS_DELAY = "REGISTER_NOTIFICATIONS_DELAY";
	public const string ATTRIB_CONTINUE_BUTTON = "CONTINUE_BUTTON";
	public const string ATTRIB_CONTINUE_BUTTON_FLIP = "CONTINUE_BUTTON_FLIP";
	public const string ATTRIB_WAR_BASE_TARGET = "WAR_BASE_TARGET";

	/// <summary>
	/// Prefixes relative to the UI root, with the attribute value appended; for example
	/// ACTION_BUTTON "Build" looks up "HudWin/anchor_bottom/ActionIconWin/Grid/Build".
	/// </summary>
	public const string PATH_MARKET_CATEGORY = "MarketWin/RootWin/CategoriesWin/TabsWin/TabsGrid/";
	public const string PATH_MARKET_ITEM = "MarketWin/RootWin/AnchorClippedWin/ClippedWin/WrapNode/UIGrid/";
	public const string PATH_MARKET_ITEM_SPECIAL = "MarketWin/RootWin/AnchorClippedWin/ClippedWin/";
	public const string PATH_ACTION_BUTTON_PREFIX = "HudWin/anchor_bottom/ActionIconWin/Grid/";
	public const string PATH_HUD_BOTTOM_LEFT_BUTTON = "HudWin/Anchor - Bottom Left/";
	public const string PATH_HUD_BOTTOM_RIGHT_BUTTON = "HudWin/Anchor - Bottom Right/";
	public const string PATH_HUD_TOP_LEFT_BUTTON = "HudWin/Anchor - Top Left/";
	public const string PATH_HUD_TOP_RIGHT_BUTTON = "HudWin/Anchor - Top Right/";
	public const string PATH_QUEST_WIN_CONTAINER = "QuestWin/Anchor/AnimationParent/Container/";
	public const string PATH_BLACKSMITH_ITEM = "ResearchWin/Anchor/AnimationParent/DraggableWin/Grid/";
	public const string PATH_CONTINUE_BUTTON = "TalkingHeadWin/BottomWin/";
	public const string PATH_CONTINUE_BUTTON_FLIP = "TalkingHeadWinFlip/BottomWin/";

	/// <summary>
	/// Seconds between arrow re-aims, about six per second.
	/// </summary>
	public const float UPDATE_TIME = 0.1667f;

	private readonly RailStepConfig m_config;
	/// <summary>
	/// Time accumulated since the last re-aim; reset to zero whenever a new coroutine is started.
	/// </summary>
	private float m_time;

	public bool DelayedArrowSeen = false;

	/// <summary>
	/// Read by GetAttribValue and HasTags, and through RailsMgr.CurrentStep in
	/// PositionAndRotateArrow.
	/// </summary>
	public RailStepConfig config;

	public RailStep(RailStepConfig config)
	{
		this.config = config;
		this.DelayedArrowSeen = false;
	}

	public string GetAttribValue(string key)
	{
		return config.GetAttribValue(key);
	}

	/// <summary>
	/// Prefers the name of the resolved UI object, which may be an active sibling clone; otherwise
	/// it falls back to OBJECT_NAME, which is null when that key is absent.
	/// </summary>
	public string GetGameObjectName()
	{
		GameObject obj;
		if (TryGetUIGameObject(out obj))
			return obj.name;

		return config.GetAttribValue(ATTRIB_OBJECT_NAME);
	}

	public TagEnum GetGameObjectTag()
	{
		return Tag.GetTagFromString(GetGameObjectName());
	}

	public bool HasTags(TagEnum tag)
	{
		return config.tags.Contains(tag);
	}

	public IEnumerator PositionAndRotateArrow(GameObject arrow)
	{
		GameObject arrowChild = arrow.transform.GetChild(0).gameObject;

		// Checks the rails manager's current step rather than this one; only when all three tags
		// forceHideArrow, ui and arrow are present is the first child hidden, and the arrow root
		// is activated either way.
		if (((RailsMgr.Instance.CurrentStep()).config).tags.Contains(TagEnum.forceHideArrow) &&
			((RailsMgr.Instance.CurrentStep()).config).tags.Contains(TagEnum.ui) &&
			((RailsMgr.Instance.CurrentStep()).config).tags.Contains(TagEnum.arrow))
		{
			arrowChild.SetActive(false);
		}
		else
			arrowChild.SetActive(true);

		arrow.SetActive(true);

		// Polls once per frame end until a target resolves, and exits with no tween if the manager
		// has moved to another step. An object that resolves but is inactive fades the arrow out
		// for a frame and still ends the loop as the target.
		GameObject gameObject = null;
		while (gameObject == null)
		{
			if (RailsMgr.Instance.CurrentStep() != this)
				yield break;

			TryGetUIGameObject(out gameObject);
			if (gameObject == null || !gameObject.activeSelf)
			{
				Util.FadeOutArrow(arrow);

				yield return new WaitForEndOfFrame();
			}
			else
			{
				Util.FadeInArrow(arrow);
			}
		}

		//Draw ARROW
		Vector3 worldCoordinates = gameObject.transform.position;
		//Center worldCoordinates on collider which may not be at the transform origin
		BoxCollider collider = gameObject.GetComponent<BoxCollider>();
		Vector3 scale = gameObject.transform.lossyScale;
		// Offsets the position by half the collider centre, negated and scaled by lossyScale; for
		// example center.x 0.4 with scale.x 2 gives x = 2 * -0.2 = -0.4.
		if (collider != null)
		{
			float x = scale.x * (-collider.center.x / 2);
			float y = scale.y * (-collider.center.y / 2);

			worldCoordinates = worldCoordinates + new Vector3(x, y, 0);
		}
		// Angle in degrees of the target's offset from screen centre; an offset of (0.25, 0.25)
		// gives Atan2 45°, rounded to 45, and a target straight left gives 180.
		Vector2 cartesianCoordinates = WorldToCartesianCoordinates(worldCoordinates);
		int rotation = (int)Math.Round((Math.Atan2(cartesianCoordinates.y, cartesianCoordinates.x) * 180 / Math.PI), MidpointRounding.AwayFromZero);

		var popupCloseButton = gameObject.GetComponent<RailContinueButtonTag>();
		// Talking-head Continue buttons get fixed angles instead: 46 for LEFT, 136 for any other
		// type.
		if (gameObject.name.Equals("Continue") && popupCloseButton != null)
		{
			rotation = popupCloseButton._type == ContinueButtonType.LEFT ? 46 : 136;
		}
		// Both tweens last ARROW_MOVE_SPEED; the arrow keeps its z position and its x and y Euler
		// angles, so only the z rotation changes.
		HOTween.To(arrow.transform, GlobalVars.ARROW_MOVE_SPEED, new TweenParms().Prop("position", new Vector3(worldCoordinates.x, worldCoordinates.y, arrow.transform.position.z)));
		HOTween.To(arrow.transform, GlobalVars.ARROW_MOVE_SPEED, new TweenParms().Prop("rotation", new Vector3(arrow.transform.eulerAngles.x, arrow.transform.eulerAngles.y, rotation)));
	}


	/// <summary>
	/// Only the first attribute kind with a non-empty value is tried, so a failed lookup there
	/// returns false without falling through to later kinds. Returns true only when an object was
	/// found.
	/// </summary>
	private bool TryGetUIGameObject(out GameObject gameObject)
	{
		gameObject = null;

		var root = Main.GetInstance().uiRoot.transform;

		if (!String.IsNullOrEmpty(GetAttribValue(ATTRIB_UI_PATH)))
		{
			var path = GetAttribValue(ATTRIB_UI_PATH);
			var pathTransform = root.Find(path);
			if (pathTransform != null)
				gameObject = pathTransform.gameObject;
		}
		else if (!String.IsNullOrEmpty(GetAttribValue(ATTRIB_ACTION_BUTTON)))
		{
			var gameObjectTransform = root.Find(PATH_ACTION_BUTTON_PREFIX + GetAttribValue(ATTRIB_ACTION_BUTTON));
			if (gameObjectTransform != null)
				gameObject = gameObjectTransform.gameObject;
		}
		else if (!String.IsNullOrEmpty(GetAttribValue(ATTRIB_HUD_BUTTON)))
		{
			// The four HUD corner anchors are searched in order, and the first one containing the
			// named button wins.
			var gameObjectTransform =
				root.Find(PATH_HUD_BOTTOM_LEFT_BUTTON + GetAttribValue(ATTRIB_HUD_BUTTON)) ??
				root.Find(PATH_HUD_BOTTOM_RIGHT_BUTTON + GetAttribValue(ATTRIB_HUD_BUTTON)) ??
				root.Find(PATH_HUD_TOP_LEFT_BUTTON + GetAttribValue(ATTRIB_HUD_BUTTON)) ??
				root.Find(PATH_HUD_TOP_RIGHT_BUTTON + GetAttribValue(ATTRIB_HUD_BUTTON));

			if (gameObjectTransform != null)
				gameObject = gameObjectTransform.gameObject;
		}
		else if (!String.IsNullOrEmpty(GetAttribValue(ATTRIB_MARKET_CATEGORY)))
		{
			var categoryTransform = root.Find(PATH_MARKET_CATEGORY + GetAttribValue(ATTRIB_MARKET_CATEGORY));
			if (categoryTransform != null)
				gameObject = categoryTransform.gameObject;
		}
		else if (!String.IsNullOrEmpty(GetAttribValue(ATTRIB_MARKET_ITEM)))
		{
			// The special path outside the item grid is checked before the grid path.
			var gameObjectTransform =
				root.Find(PATH_MARKET_ITEM_SPECIAL + GetAttribValue(ATTRIB_MARKET_ITEM)) ??
				root.Find(PATH_MARKET_ITEM + GetAttribValue(ATTRIB_MARKET_ITEM));

			if (gameObjectTransform != null)
				gameObject = gameObjectTransform.gameObject;
		}
		else if (!String.IsNullOrEmpty(GetAttribValue(ATTRIB_CLAIM_BUTTON)))
		{
			// The slot number is the 1-based position of the first claimable quest; if the third
			// quest is claimable the path ends "QuestSlot03/ClaimButton03", and if none is
			// claimable it stays 0.
			int index = 0;
			var quests = QuestMgr.instance.GetCurrentQuests();
			for (var i = 0; i < quests.Count; ++i)
			{
				if (quests[i].CanClaimReward())
				{
					index = i + 1;
					break;
				}
			}

			var ending = "QuestSlot0" + index + "/ClaimButton0" + index;

			// Returns false while the slot is absent, so the coroutine keeps polling.
			if (root.Find(PATH_QUEST_WIN_CONTAINER + ending) == null)
			{
				return false; //wait till arrow gets spawned
			}
			else
			{
				gameObject = root.Find(PATH_QUEST_WIN_CONTAINER + ending).gameObject;
			}
		}
		else if (!String.IsNullOrEmpty(GetAttribValue(ATTRIB_QUEST_TIMER)))
		{
			// Uses the same 1-based indexing as the claim button, but for the first timed quest's
			// time label.
			int index = 0;
			var quests = QuestMgr.instance.GetCurrentQuests();
			for (var i = 0; i < quests.Count; ++i)
			{
				if (quests[i].IsTimedQuest())
				{
					index = i + 1;
					break;
				}
			}

			var ending = "QuestSlot0" + index + "/TimeLabel0" + index;

			if (root.Find(PATH_QUEST_WIN_CONTAINER + ending) == null)
			{
				return false; //wait till arrow gets spawned
			}
			else
			{
				gameObject = root.Find(PATH_QUEST_WIN_CONTAINER + ending).gameObject;
			}
		}
		else if (!String.IsNullOrEmpty(GetAttribValue(ATTRIB_BLACKSMITH_BUTTON)))
		{
			// The attribute value only enables this branch; the target is the entry for the
			// player's nation's unique unit.
			var nation = Main.GetInstance().pm.GetNation();
			var nationConfig = NationConfig.Get(nation);
			var troopType = nationConfig.uniqueUnit;

			var gameObjectTransform = root.Find(PATH_BLACKSMITH_ITEM + troopType.ToString());

			if (gameObjectTransform != null)
				gameObject = gameObjectTransform.gameObject;
		}
		else if (!String.IsNullOrEmpty(GetAttribValue(ATTRIB_CONTINUE_BUTTON)))
		{
			var continueTransform = root.Find(PATH_CONTINUE_BUTTON + GetAttribValue(ATTRIB_CONTINUE_BUTTON));
			if (continueTransform != null)
				gameObject = continueTransform.gameObject;
		}
		else if (!String.IsNullOrEmpty(GetAttribValue(ATTRIB_CONTINUE_BUTTON_FLIP)))
		{
			var continueFlipTransform = root.Find(PATH_CONTINUE_BUTTON_FLIP + GetAttribValue(ATTRIB_CONTINUE_BUTTON_FLIP));
			if (continueFlipTransform != null)
				gameObject = continueFlipTransform.gameObject;
		}

		if (gameObject == null)
			return false;

		//find active clone object among the siblings
		if (!gameObject.activeSelf)
			if (gameObject.transform.parent != null)
				foreach (Transform sibling in gameObject.transform.parent.transform)
					if (sibling.name == gameObject.name && sibling.gameObject.activeSelf)
						gameObject = sibling.gameObject;

		return true;
	}

	/// <summary>
	/// Adds this frame's deltaTime, and each time UPDATE_TIME is reached starts a fresh coroutine
	/// on Main, which ends on its own once this step is no longer current.
	/// </summary>
	public void UpdatePositionAndRotationOfArrow(GameObject arrow)
	{
		m_time += Time.deltaTime;

		if (m_time >= UPDATE_TIME)
		{
			m_time = 0;
			Main.GetInstance().StartCoroutine(PositionAndRotateArrow(arrow));
		}
	}

	/// <summary>
	/// The Vector3 argument loses z when passed as Vector2, so the camera projects it at z = 0.
	/// Pixels then become fractions from screen centre: on a 1000x800 screen, (750, 200) gives
	/// (0.25, -0.25).
	/// </summary>
	private Vector2 WorldToCartesianCoordinates(Vector2 coordinates)
	{
		var cameraSpaceCoordinates = Main.GetInstance().uiCamera.camera.WorldToScreenPoint(coordinates);
		return new Vector2((cameraSpaceCoordinates.x - Screen.width / 2f) / Screen.width, (cameraSpaceCoordinates.y - Screen.height / 2f) / Screen.height);
	}

	/// <summary>
	/// Counters with no logic of their own; other code sets and reads them.
	/// </summary>
	int m_currentAmount = 0;
	public int CurrentAmount
	{
		get
		{
			return m_currentAmount;
		}
		set
		{
			m_currentAmount = value;
		}
	}

	int m_desiredAmount = 0;
	public int DesiredAmount
	{
		get
		{
			return m_desiredAmount;
		}
		set
		{
			m_desiredAmount = value;
		}
	}
}
