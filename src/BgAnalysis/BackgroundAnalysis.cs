/*
 * Reports player resource, item and attribute changes to the game server as field dictionaries
 * sent through Main's server object. Currency changes are sent at once by UpdatePlayerResources,
 * except troop and plunder changes, which wait in resourceAnalysisBatch until
 * ProcessUpdatePlayerResourcesQueue or OnSoftReset sends them summed per player, resource and
 * reason. Tags that are not one of the four currencies fall through to item reporting, which sorts
 * them into collectible, equipment or resource package. Attribute changes pass through the myModel
 * cache so that an unchanged value is not sent again. Every method first checks its static XLua
 * delegate field and, when it is set, passes its arguments there and skips its own body.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BgAnalysis
{
	public class BackgroundAnalysis
	{
		/// <summary>
		/// When the XLua delegate is assigned, construction is handed to it; otherwise nothing else
		/// happens.
		/// </summary>
		public BackgroundAnalysis()
		{
			if (BackgroundAnalysis._c__Hitfix0_ctor != null)
			{
				BackgroundAnalysis._c__Hitfix0_ctor(this);
				return;
			}
		}

		/// <summary>
		/// Each field below holds an XLua delegate for one method, and null means that method runs
		/// its own C# body. The overloaded StatisticsResourcesSub and StatisticsResourcesAdd pairs
		/// each use two fields, suffixed 0 and 1.
		/// </summary>
		private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

		private static XLua.__Gen_Hotfix_Delegate658 __Hitfix0_UpdatePlayerResources;

		private static XLua.__Gen_Hotfix_Delegate659 __Hitfix0_UpdatePlayerResourcesWithId;

		private static XLua.__Gen_Hotfix_Delegate660 __Hitfix0_UpdatePlayerItems;

		private static XLua.__Gen_Hotfix_Delegate661 __Hitfix0_updatePlayerAttribute;

		private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HandleResourcesState;

		private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HandleAttributeState;

		private static XLua.__Gen_Hotfix_Delegate662 __Hitfix0_StatisticsResourcesSub;

		private static XLua.__Gen_Hotfix_Delegate663 __Hitfix1_StatisticsResourcesSub;

		private static XLua.__Gen_Hotfix_Delegate664 __Hitfix0_StatisticsResourcesAdd;

		private static XLua.__Gen_Hotfix_Delegate663 __Hitfix1_StatisticsResourcesAdd;

		private static XLua.__Gen_Hotfix_Delegate663 __Hitfix0_StatisticsItemsAdd;

		private static XLua.__Gen_Hotfix_Delegate665 __Hitfix0_StatisticsItemsSub;

		private static XLua.__Gen_Hotfix_Delegate662 __Hitfix0_StatisticsResourcesSubOnTroops;

		private static XLua.__Gen_Hotfix_Delegate664 __Hitfix0_StatisticsResourcesAddOnTroops;

		private static XLua.__Gen_Hotfix_Delegate662 __Hitfix0_StatisticsResourcesSubOnSteal;

		private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_ProcessUpdatePlayerResourcesQueue;

		private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_OnSoftReset;

		private static XLua.__Gen_Hotfix_Delegate666 __Hitfix0_StatisticsAttributeChange;

		private static XLua.__Gen_Hotfix_Delegate667 __Hitfix0_FirstLoginSendData;

		/// <summary>
		/// Cache of the last attribute value handled per attribute type, used by
		/// StatisticsAttributeChange to skip unchanged values. It stores ints as boxed ints and
		/// strings as strings, which the casts there rely on.
		/// </summary>
		private static Dictionary<PlayerAttributeAnalysis, object> myModel = new Dictionary<PlayerAttributeAnalysis, object>();

		/// <summary>
		/// Pending queued resource changes filled by the OnTroops and OnSteal methods and drained
		/// only by ProcessUpdatePlayerResourcesQueue.
		/// </summary>
		private static List<ResourcesAnalysisData> resourceAnalysisBatch = new List<ResourcesAnalysisData>();

		public static string noSendStack = string.Empty;

		public static ChangeReason recordItemSource = ChangeReason.NONE;


		/// <summary>
		/// Sends one resource change for the current player; count is signed, so callers pass
		/// negative values for spending and positive ones for gains.
		/// </summary>
		public static void UpdatePlayerResources(PlayerResourcesAnalysis _type, int count, int des = 0)
		{
			if (BackgroundAnalysis.__Hitfix0_UpdatePlayerResources != null)
			{
				BackgroundAnalysis.__Hitfix0_UpdatePlayerResources(_type, count, des);
				return;
			}
			Dictionary<string, object> payload = new Dictionary<string, object>();
			// The id is widened to long for the user_id field, matching the other send methods.
			payload["user_id"] = (long)Main.GetInstance().pm.id.id;
			payload["type"] = (int)_type;
			payload["count"] = count;
			payload["source"] = des;
			Main.GetInstance().GetServer().SendplayerResources(payload, new Action<Dictionary<string, object>>(BackgroundAnalysis.HandleResourcesState));
		}

		/// <summary>
		/// Same payload as UpdatePlayerResources but for an explicit player id; the batch processor
		/// uses it because queued entries can belong to the defender rather than the current
		/// player.
		/// </summary>
		public static void UpdatePlayerResourcesWithId(int playerId, PlayerResourcesAnalysis _type, int count, int des = 0)
		{
			if (BackgroundAnalysis.__Hitfix0_UpdatePlayerResourcesWithId != null)
			{
				BackgroundAnalysis.__Hitfix0_UpdatePlayerResourcesWithId(playerId, _type, count, des);
				return;
			}
			Dictionary<string, object> payload = new Dictionary<string, object>();
			payload["user_id"] = (long)playerId;
			payload["type"] = (int)_type;
			payload["count"] = count;
			payload["source"] = des;
			Main.GetInstance().GetServer().SendplayerResources(payload, new Action<Dictionary<string, object>>(BackgroundAnalysis.HandleResourcesState));
		}

		/// <summary>
		/// A playerId of -1 means the current player; any other value is sent as given, as
		/// StatisticsItemsSub does for the defender.
		/// </summary>
		public static void UpdatePlayerItems(int type, string name, int count, int des = 0, int playerId = -1)
		{
			if (BackgroundAnalysis.__Hitfix0_UpdatePlayerItems != null)
			{
				BackgroundAnalysis.__Hitfix0_UpdatePlayerItems(type, name, count, des, playerId);
				return;
			}
			Dictionary<string, object> payload = new Dictionary<string, object>();
			payload["user_id"] = ((playerId == -1) ? ((long)Main.GetInstance().pm.id.id) : ((long)playerId));
			payload["item_type"] = type;
			payload["item_name"] = name;
			payload["count"] = count;
			payload["source"] = des;
			Main.GetInstance().GetServer().SendplayerItems(payload, new Action<Dictionary<string, object>>(BackgroundAnalysis.HandleResourcesState));
		}

		/// <summary>
		/// Attribute values travel as strings, so numeric attributes are converted with ToString by
		/// the callers before they reach this method.
		/// </summary>
		public static void updatePlayerAttribute(PlayerAttributeAnalysis _type, string value)
		{
			if (BackgroundAnalysis.__Hitfix0_updatePlayerAttribute != null)
			{
				BackgroundAnalysis.__Hitfix0_updatePlayerAttribute(_type, value);
				return;
			}
			Dictionary<string, object> payload = new Dictionary<string, object>();
			payload["user_id"] = (long)Main.GetInstance().pm.id.id;
			payload["type"] = (int)_type;
			payload["value"] = value;
			Main.GetInstance().GetServer().SendplayerAttribute(payload, new Action<Dictionary<string, object>>(BackgroundAnalysis.HandleAttributeState));
		}

		/// <summary>
		/// Response callback for every resource and item send; with no delegate assigned, the
		/// server reply is ignored.
		/// </summary>
		private static void HandleResourcesState(Dictionary<string, object> data)
		{
			if (BackgroundAnalysis.__Hitfix0_HandleResourcesState != null)
			{
				BackgroundAnalysis.__Hitfix0_HandleResourcesState(data);
				return;
			}
		}

		/// <summary>
		/// Response callback for attribute sends; with no delegate assigned, the reply is ignored.
		/// </summary>
		private static void HandleAttributeState(Dictionary<string, object> data)
		{
			if (BackgroundAnalysis.__Hitfix0_HandleAttributeState != null)
			{
				BackgroundAnalysis.__Hitfix0_HandleAttributeState(data);
				return;
			}
		}

		/// <summary>
		/// Converts a tag that describes why resources were spent into a ChangeReason, then reports
		/// through the ChangeReason overload. For example, reason GOLD becomes EX_GOOD, and any tag
		/// not listed stays NONE.
		/// </summary>
		public static void StatisticsResourcesSub(TagEnum tag, int amount, TagEnum reason = TagEnum.none)
		{
			if (BackgroundAnalysis.__Hitfix0_StatisticsResourcesSub != null)
			{
				BackgroundAnalysis.__Hitfix0_StatisticsResourcesSub(tag, amount, reason);
				return;
			}
			ChangeReason changeReason = ChangeReason.NONE;
			switch (reason)
			{
			case TagEnum.GOLD:
				changeReason = ChangeReason.EX_GOOD;
				break;
			case TagEnum.FOOD:
				changeReason = ChangeReason.EX_FOOD;
				break;
			case TagEnum.OIL:
				changeReason = ChangeReason.EX_OIL;
				break;
			case TagEnum.WONDER_REPLACE_COST_TYPE:
				changeReason = ChangeReason.RE_WONDER;
				break;
			case TagEnum.time:
				changeReason = ChangeReason.BUY_TIME;
				break;
			case TagEnum.has_retrain_army_button:
				changeReason = ChangeReason.RETRAIN;
				break;
			case TagEnum.generalCooldown:
				changeReason = ChangeReason.HERO_CD;
				break;
			}
			// A reason tag that has no mapping but names a collectible sends the change through
			// the item path as EX_COLLECTIBLE and skips the currency path.
			if (changeReason == ChangeReason.NONE && CollectibleConfig.Get(reason) != null)
			{
				BackgroundAnalysis.StatisticsItemsSub(tag, amount, ChangeReason.EX_COLLECTIBLE, false);
				return;
			}
			BackgroundAnalysis.StatisticsResourcesSub(tag, amount, changeReason);
		}

		/// <summary>
		/// Currency tags are sent as negative counts. For example, tag GOLD with amount 200 sends
		/// DO_RESOURCES_DATA_GOLD with count -200 and source (int)reason.
		/// </summary>
		public static void StatisticsResourcesSub(TagEnum tag, int amount, ChangeReason reason)
		{
			if (BackgroundAnalysis.__Hitfix1_StatisticsResourcesSub != null)
			{
				BackgroundAnalysis.__Hitfix1_StatisticsResourcesSub(tag, amount, reason);
				return;
			}
			PlayerResourcesAnalysis type = PlayerResourcesAnalysis.NONE;
			switch (tag)
			{
			case TagEnum.GEMS:
				type = PlayerResourcesAnalysis.DO_RESOURCES_DATA_CROWN;
				break;
			case TagEnum.GOLD:
				type = PlayerResourcesAnalysis.DO_RESOURCES_DATA_GOLD;
				break;
			case TagEnum.FOOD:
				type = PlayerResourcesAnalysis.DO_RESOURCES_DATA_FOOD;
				break;
			case TagEnum.OIL:
				type = PlayerResourcesAnalysis.DO_RESOURCES_DATA_OIL;
				break;
			}
			// A non-currency tag, or a zero amount, goes to StatisticsItemsSub instead; that
			// method sends nothing when the amount is zero.
			if (type != PlayerResourcesAnalysis.NONE && amount != 0)
			{
				BackgroundAnalysis.UpdatePlayerResources(type, amount * -1, (int)reason);
				return;
			}
			BackgroundAnalysis.StatisticsItemsSub(tag, amount, reason, false);
		}

		/// <summary>
		/// Converts a GETRESON gain source into a ChangeReason before reporting. Both SY_MALLBUY
		/// and SY_BLACKMARKET map to Mall, and unlisted values, along with SY_DEFENCE_WIN, stay
		/// NONE.
		/// </summary>
		public static void StatisticsResourcesAdd(TagEnum tag, int amount, [Optional] [DefaultParameterValue(GETRESON.NONE)] GETRESON _reason)
		{
			if (BackgroundAnalysis.__Hitfix0_StatisticsResourcesAdd != null)
			{
				BackgroundAnalysis.__Hitfix0_StatisticsResourcesAdd(tag, amount, _reason);
				return;
			}
			ChangeReason reason = ChangeReason.NONE;
			switch (_reason)
			{
			case GETRESON.SY_MALLBUY:
				reason = ChangeReason.Mall;
				break;
			case GETRESON.SY_EMAIL:
				reason = ChangeReason.MAIL;
				break;
			case GETRESON.SY_MISSION:
				reason = ChangeReason.MISSION;
				break;
			case GETRESON.SY_ACHIEVE:
				reason = ChangeReason.ACHIEVEMENT;
				break;
			case GETRESON.SY_PVE:
				reason = ChangeReason.PVE;
				break;
			case GETRESON.SY_MAP_PERSISTANT:
				reason = ChangeReason.MAP_OUTPUT;
				break;
			case GETRESON.SY_DEFENCE_WIN:
				reason = ChangeReason.NONE;
				break;
			case GETRESON.SY_EXCHANGECODE:
				reason = ChangeReason.CHARGE;
				break;
			case GETRESON.SY_BLACKMARKET:
				reason = ChangeReason.Mall;
				break;
			}
			BackgroundAnalysis.StatisticsResourcesAdd(tag, amount, reason);
		}

		/// <summary>
		/// Gains keep their sign. For example, tag FOOD with amount 300 sends
		/// DO_RESOURCES_DATA_FOOD with count 300; other tags, or a zero amount, go to
		/// StatisticsItemsAdd.
		/// </summary>
		public static void StatisticsResourcesAdd(TagEnum tag, int amount, ChangeReason _reason)
		{
			if (BackgroundAnalysis.__Hitfix1_StatisticsResourcesAdd != null)
			{
				BackgroundAnalysis.__Hitfix1_StatisticsResourcesAdd(tag, amount, _reason);
				return;
			}
			PlayerResourcesAnalysis type = PlayerResourcesAnalysis.NONE;
			ChangeReason reason = _reason;
			switch (tag)
			{
			case TagEnum.GEMS:
				type = PlayerResourcesAnalysis.DO_RESOURCES_DATA_CROWN;
				break;
			case TagEnum.GOLD:
				type = PlayerResourcesAnalysis.DO_RESOURCES_DATA_GOLD;
				break;
			case TagEnum.FOOD:
				type = PlayerResourcesAnalysis.DO_RESOURCES_DATA_FOOD;
				break;
			case TagEnum.OIL:
				type = PlayerResourcesAnalysis.DO_RESOURCES_DATA_OIL;
				break;
			}
			if (type != PlayerResourcesAnalysis.NONE && amount != 0)
			{
				BackgroundAnalysis.UpdatePlayerResources(type, amount, (int)reason);
				return;
			}
			BackgroundAnalysis.StatisticsItemsAdd(tag, amount, reason);
		}

		/// <summary>
		/// Classifies the tag in a fixed order: collectible first (kind 6), then equipment (kind
		/// 7), then a market item whose purchaseType is "resource_package" (kind 5). A tag matching
		/// none of these keeps kind 0 and nothing is sent.
		/// </summary>
		public static void StatisticsItemsAdd(TagEnum id, int amount, ChangeReason reason)
		{
			if (BackgroundAnalysis.__Hitfix0_StatisticsItemsAdd != null)
			{
				BackgroundAnalysis.__Hitfix0_StatisticsItemsAdd(id, amount, reason);
				return;
			}
			int itemKind = 0;
			string itemName = string.Empty;
			if (CollectibleConfig.Get(id) != null)
			{
				itemKind = 6;
				itemName = CollectibleConfig.Get(id).GetDisplayName();
			}
			else if (EquipmentSystem.EquipmentConfig.GetSingleEquipment(id) != null)
			{
				itemKind = 7;
				itemName = EquipmentSystem.EquipmentConfig.GetSingleEquipment(id).forgeDesData.GetName();
			}
			else
			{
				MarketItemConfig byName = MarketItemConfig.GetByName(id);
				if (byName != null && byName.purchaseType == "resource_package")
				{
					itemKind = 5;
					itemName = byName.GetDisplayName();
				}
			}
			// The item is reported for the current player, since playerId is -1.
			if (itemKind > 0 && amount != 0)
			{
				BackgroundAnalysis.UpdatePlayerItems(itemKind, itemName, amount, (int)reason, -1);
			}
		}

		/// <summary>
		/// Uses the same classification as StatisticsItemsAdd but sends the negated amount, for
		/// example 3 becomes -3.
		/// </summary>
		public static void StatisticsItemsSub(TagEnum id, int amount, ChangeReason reason, bool isDefender = false)
		{
			if (BackgroundAnalysis.__Hitfix0_StatisticsItemsSub != null)
			{
				BackgroundAnalysis.__Hitfix0_StatisticsItemsSub(id, amount, reason, isDefender);
				return;
			}
			int itemKind = 0;
			string itemName = string.Empty;
			if (CollectibleConfig.Get(id) != null)
			{
				itemKind = 6;
				itemName = CollectibleConfig.Get(id).GetDisplayName();
			}
			else if (EquipmentSystem.EquipmentConfig.GetSingleEquipment(id) != null)
			{
				itemKind = 7;
				itemName = EquipmentSystem.EquipmentConfig.GetSingleEquipment(id).forgeDesData.GetName();
			}
			else
			{
				MarketItemConfig byName = MarketItemConfig.GetByName(id);
				if (byName != null && byName.purchaseType == "resource_package")
				{
					itemKind = 5;
					itemName = byName.GetDisplayName();
				}
			}
			if (itemKind > 0 && amount != 0)
			{
				// Defender losses are reported under the defender's id, and only during
				// Attack_Multi_Player; in any other play state a defender call sends nothing.
				if (isDefender)
				{
					if (Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Attack_Multi_Player)
					{
						BackgroundAnalysis.UpdatePlayerItems(itemKind, itemName, amount * -1, (int)reason, Main.GetInstance().battleMgr.GetDefenderModel().id.id);
						return;
					}
				}
				else
				{
					BackgroundAnalysis.UpdatePlayerItems(itemKind, itemName, amount * -1, (int)reason, -1);
				}
			}
		}

		/// <summary>
		/// Queues rather than sends, so many small training costs can be merged into one report.
		/// The entry goes to the current player with reason TRAIN_SOLDIER and a negated amount;
		/// non-currency tags and zero amounts are dropped.
		/// </summary>
		public static void StatisticsResourcesSubOnTroops(TagEnum tag, int amount, TagEnum reason = TagEnum.none)
		{
			if (BackgroundAnalysis.__Hitfix0_StatisticsResourcesSubOnTroops != null)
			{
				BackgroundAnalysis.__Hitfix0_StatisticsResourcesSubOnTroops(tag, amount, reason);
				return;
			}
			PlayerResourcesAnalysis operateType = PlayerResourcesAnalysis.NONE;
			ChangeReason trainReason = ChangeReason.TRAIN_SOLDIER;
			switch (tag)
			{
			case TagEnum.GEMS:
				operateType = PlayerResourcesAnalysis.DO_RESOURCES_DATA_CROWN;
				break;
			case TagEnum.GOLD:
				operateType = PlayerResourcesAnalysis.DO_RESOURCES_DATA_GOLD;
				break;
			case TagEnum.FOOD:
				operateType = PlayerResourcesAnalysis.DO_RESOURCES_DATA_FOOD;
				break;
			case TagEnum.OIL:
				operateType = PlayerResourcesAnalysis.DO_RESOURCES_DATA_OIL;
				break;
			}
			if (operateType != PlayerResourcesAnalysis.NONE && amount != 0)
			{
				int id = Main.GetInstance().pm.id.id;
				ResourcesAnalysisData entry = new ResourcesAnalysisData
				{
					playerId = id,
					operateType = operateType,
					amount = amount * -1,
					reason = (int)trainReason
				};
				BackgroundAnalysis.resourceAnalysisBatch.Add(entry);
			}
		}

		/// <summary>
		/// Queues a positive currency amount for the current player, with TRAIN_SOLDIER as the
		/// reason; non-currency tags and zero amounts are dropped.
		/// </summary>
		public static void StatisticsResourcesAddOnTroops(TagEnum tag, int amount, [Optional] [DefaultParameterValue(GETRESON.NONE)] GETRESON _reason)
		{
			if (BackgroundAnalysis.__Hitfix0_StatisticsResourcesAddOnTroops != null)
			{
				BackgroundAnalysis.__Hitfix0_StatisticsResourcesAddOnTroops(tag, amount, _reason);
				return;
			}
			PlayerResourcesAnalysis operateType = PlayerResourcesAnalysis.NONE;
			ChangeReason reason = ChangeReason.TRAIN_SOLDIER;
			switch (tag)
			{
			case TagEnum.GEMS:
				operateType = PlayerResourcesAnalysis.DO_RESOURCES_DATA_CROWN;
				break;
			case TagEnum.GOLD:
				operateType = PlayerResourcesAnalysis.DO_RESOURCES_DATA_GOLD;
				break;
			case TagEnum.FOOD:
				operateType = PlayerResourcesAnalysis.DO_RESOURCES_DATA_FOOD;
				break;
			case TagEnum.OIL:
				operateType = PlayerResourcesAnalysis.DO_RESOURCES_DATA_OIL;
				break;
			}
			if (operateType != PlayerResourcesAnalysis.NONE && amount != 0)
			{
				int id = Main.GetInstance().pm.id.id;
				ResourcesAnalysisData entry = new ResourcesAnalysisData
				{
					playerId = id,
					operateType = operateType,
					amount = amount,
					reason = (int)reason
				};
				BackgroundAnalysis.resourceAnalysisBatch.Add(entry);
			}
		}

		/// <summary>
		/// Queues plundered currency as a negative amount under the defender's id with reason
		/// PVP_PLUNDERED. This runs only in Attack_Multi_Player, where battleMgr supplies a
		/// defender model.
		/// </summary>
		public static void StatisticsResourcesSubOnSteal(TagEnum tag, int amount, TagEnum reason = TagEnum.none)
		{
			if (BackgroundAnalysis.__Hitfix0_StatisticsResourcesSubOnSteal != null)
			{
				BackgroundAnalysis.__Hitfix0_StatisticsResourcesSubOnSteal(tag, amount, reason);
				return;
			}
			if (Main.GetInstance().GetCurrentPlayState() != Main.GamePlayState.Attack_Multi_Player)
			{
				return;
			}
			PlayerResourcesAnalysis operateType = PlayerResourcesAnalysis.NONE;
			ChangeReason plunderReason = ChangeReason.PVP_PLUNDERED;
			switch (tag)
			{
			case TagEnum.GEMS:
				operateType = PlayerResourcesAnalysis.DO_RESOURCES_DATA_CROWN;
				break;
			case TagEnum.GOLD:
				operateType = PlayerResourcesAnalysis.DO_RESOURCES_DATA_GOLD;
				break;
			case TagEnum.FOOD:
				operateType = PlayerResourcesAnalysis.DO_RESOURCES_DATA_FOOD;
				break;
			case TagEnum.OIL:
				operateType = PlayerResourcesAnalysis.DO_RESOURCES_DATA_OIL;
				break;
			}
			if (operateType != PlayerResourcesAnalysis.NONE && amount != 0)
			{
				int id = Main.GetInstance().battleMgr.GetDefenderModel().id.id;
				ResourcesAnalysisData entry = new ResourcesAnalysisData
				{
					playerId = id,
					operateType = operateType,
					amount = amount * -1,
					reason = (int)plunderReason
				};
				BackgroundAnalysis.resourceAnalysisBatch.Add(entry);
			}
		}

		/// <summary>
		/// Drains the batch by grouping entries on player id, resource type and reason, then
		/// sending one summed report per group. For example, entries (42, GOLD, TRAIN, -100), (42,
		/// GOLD, TRAIN, -50) and (42, FOOD, TRAIN, -30) produce two sends: GOLD -150 and FOOD -30.
		/// </summary>
		public static void ProcessUpdatePlayerResourcesQueue()
		{
			if (BackgroundAnalysis.__Hitfix0_ProcessUpdatePlayerResourcesQueue != null)
			{
				BackgroundAnalysis.__Hitfix0_ProcessUpdatePlayerResourcesQueue();
				return;
			}
			if (BackgroundAnalysis.resourceAnalysisBatch.Count <= 0)
			{
				return;
			}
			// The loop always ends, because the first entry belongs to its own group and is
			// removed on every pass.
			while (BackgroundAnalysis.resourceAnalysisBatch.Count > 0)
			{
				int playerId = BackgroundAnalysis.resourceAnalysisBatch[0].playerId;
				PlayerResourcesAnalysis operateType = BackgroundAnalysis.resourceAnalysisBatch[0].operateType;
				int reason = BackgroundAnalysis.resourceAnalysisBatch[0].reason;
				List<ResourcesAnalysisData> sameList = BackgroundAnalysis.resourceAnalysisBatch.FindAll((ResourcesAnalysisData item) => item.playerId == playerId && item.operateType == operateType && item.reason == reason);
				int total = 0;
				for (int i = 0; i < sameList.Count; i++)
				{
					total += sameList[i].amount;
				}
				// A group whose amounts cancel to zero, such as +100 and -100, sends nothing but
				// is still removed below.
				if (operateType != PlayerResourcesAnalysis.NONE && total != 0)
				{
					BackgroundAnalysis.UpdatePlayerResourcesWithId(playerId, operateType, total, reason);
				}
				BackgroundAnalysis.resourceAnalysisBatch.RemoveAll((ResourcesAnalysisData item) => sameList.Contains(item));
			}
		}

		/// <summary>
		/// Flushes any queued resource changes so they are sent before a soft reset.
		/// </summary>
		public static void OnSoftReset()
		{
			if (BackgroundAnalysis.__Hitfix0_OnSoftReset != null)
			{
				BackgroundAnalysis.__Hitfix0_OnSoftReset();
				return;
			}
			BackgroundAnalysis.ProcessUpdatePlayerResourcesQueue();
		}

		/// <summary>
		/// Compares each attribute with its cached value and sends only those that changed. The
		/// first call for an attribute only seeds the cache, with 0 or an empty string, and sends
		/// nothing. For example, calls with level 5, then 5, then 5 send nothing, then "5", then
		/// nothing.
		/// </summary>
		public static void StatisticsAttributeChange(int level, int age, string name, string nation, int exp)
		{
			if (BackgroundAnalysis.__Hitfix0_StatisticsAttributeChange != null)
			{
				BackgroundAnalysis.__Hitfix0_StatisticsAttributeChange(level, age, name, nation, exp);
				return;
			}
			object cachedLevel = 0;
			if (BackgroundAnalysis.myModel.TryGetValue(PlayerAttributeAnalysis.DO_RESOURCES_DATA_LEVEL, out cachedLevel))
			{
				// The unboxing cast works only because this key is always stored as a boxed int.
				if (level != (int)cachedLevel)
				{
					BackgroundAnalysis.myModel[PlayerAttributeAnalysis.DO_RESOURCES_DATA_LEVEL] = level;
					BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_LEVEL, level.ToString());
				}
			}
			else if (!BackgroundAnalysis.myModel.ContainsKey(PlayerAttributeAnalysis.DO_RESOURCES_DATA_LEVEL))
			{
				BackgroundAnalysis.myModel.Add(PlayerAttributeAnalysis.DO_RESOURCES_DATA_LEVEL, 0);
			}
			object cachedAge = 0;
			if (BackgroundAnalysis.myModel.TryGetValue(PlayerAttributeAnalysis.DO_RESOURCES_DATA_AGE, out cachedAge))
			{
				if (age != (int)cachedAge)
				{
					BackgroundAnalysis.myModel[PlayerAttributeAnalysis.DO_RESOURCES_DATA_AGE] = age;
					BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_AGE, age.ToString());
				}
			}
			else if (!BackgroundAnalysis.myModel.ContainsKey(PlayerAttributeAnalysis.DO_RESOURCES_DATA_AGE))
			{
				BackgroundAnalysis.myModel.Add(PlayerAttributeAnalysis.DO_RESOURCES_DATA_AGE, 0);
			}
			// For name, the cache is seeded with an empty string, so a later empty name is never
			// sent.
			object cachedName = "default";
			if (BackgroundAnalysis.myModel.TryGetValue(PlayerAttributeAnalysis.DO_RESOURCES_DATA_NAME, out cachedName))
			{
				if (name != (string)cachedName)
				{
					BackgroundAnalysis.myModel[PlayerAttributeAnalysis.DO_RESOURCES_DATA_NAME] = name;
					BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_NAME, name);
				}
			}
			else if (!BackgroundAnalysis.myModel.ContainsKey(PlayerAttributeAnalysis.DO_RESOURCES_DATA_NAME))
			{
				BackgroundAnalysis.myModel.Add(PlayerAttributeAnalysis.DO_RESOURCES_DATA_NAME, string.Empty);
			}
			// Nation follows the same pattern as name: seeded with an empty string and sent only
			// once it differs from the cached value.
			object cachedNation = "DEFAULT";
			if (BackgroundAnalysis.myModel.TryGetValue(PlayerAttributeAnalysis.DO_RESOURCES_DATA_NATION, out cachedNation))
			{
				if (nation != (string)cachedNation)
				{
					BackgroundAnalysis.myModel[PlayerAttributeAnalysis.DO_RESOURCES_DATA_NATION] = nation;
					BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_NATION, nation);
				}
			}
			else if (!BackgroundAnalysis.myModel.ContainsKey(PlayerAttributeAnalysis.DO_RESOURCES_DATA_NATION))
			{
				BackgroundAnalysis.myModel.Add(PlayerAttributeAnalysis.DO_RESOURCES_DATA_NATION, string.Empty);
			}
			// Experience follows the same seed-then-compare pattern as level.
			object cachedExp = 0;
			if (BackgroundAnalysis.myModel.TryGetValue(PlayerAttributeAnalysis.DO_RESOURCES_DATA_EXP, out cachedExp))
			{
				if (exp != (int)cachedExp)
				{
					BackgroundAnalysis.myModel[PlayerAttributeAnalysis.DO_RESOURCES_DATA_EXP] = exp;
					BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_EXP, exp.ToString());
				}
			}
			else if (!BackgroundAnalysis.myModel.ContainsKey(PlayerAttributeAnalysis.DO_RESOURCES_DATA_EXP))
			{
				BackgroundAnalysis.myModel.Add(PlayerAttributeAnalysis.DO_RESOURCES_DATA_EXP, 0);
			}
		}

		/// <summary>
		/// Sends all nine values unconditionally, including the four currency amounts as
		/// attributes. It neither reads nor updates myModel, so a later StatisticsAttributeChange
		/// still seeds its cache from scratch.
		/// </summary>
		public static void FirstLoginSendData(string crown, string glod, string food, string oil, string exp, string level, string age, string name, string nation)
		{
			if (BackgroundAnalysis.__Hitfix0_FirstLoginSendData != null)
			{
				BackgroundAnalysis.__Hitfix0_FirstLoginSendData(crown, glod, food, oil, exp, level, age, name, nation);
				return;
			}
			BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_CROWN, crown);
			BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_GOLD, glod);
			BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_FOOD, food);
			BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_OIL, oil);
			BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_EXP, exp);
			BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_LEVEL, level);
			BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_AGE, age);
			BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_NAME, name);
			BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_NATION, nation);
		}
	}
}
