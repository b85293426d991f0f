/*
 * Fills one inbox row from a mail dictionary of string fields and wires its buttons. Init reads
 * the shared fields (time, deadline, type, sprite), then shows either the message window for
 * kicked, rejected, system and personal mail, or the alliance invite window whose accept and deny
 * buttons call the server and destroy the row on success. Personal mail lays out reward slots from
 * a reusable pool (objCache with cacheObjIndex). Its link button either opens a URL or, after
 * placement and storage checks, asks the server to grant the reward and then applies resources,
 * buildings, spells, collectibles, equipment and backpack items locally in the server callback.
 */
using System;
using System.Collections.Generic;
using EquipmentSystem;
using UnityEngine;

public class InboxSlotController : MonoBehaviour {
	/// <summary>
	/// Starts at 0 and is changed only by UpdateId, which adds one; GetId returns it.
	/// </summary>
	private int m_id;

	public UISprite sprite;
	public UILabel senderNameLabel;
	public UILabel senderClanLabel;
	public UILabel sendTimeLabel;
	public UILabel deadTimeLabel;
	public UILabel messageWindowLabel;
	public UILabel buttonWindowTitleLabel;
	public UILabel buttonWindowDescriptionLabel;
	public UILabel acceptButtonLabel;
	public UILabel denyButtonLabel;
	public UILabel linkButtonLabel;
	public GameObject acceptButton;
	public GameObject denyButton;
	public GameObject linkButton;
	public UISprite linkBG;
	public GameObject buttonWindow;
	public GameObject allianceWindow;
	public GameObject messageWindow;

	/// <summary>
	/// Set by Init to true for every mail type except ALLIANCE_INVITE; it decides whether the
	/// message window or the alliance window is shown.
	/// </summary>
	public bool isMessageWindowActive;

	/// <summary>
	/// Send time on the same clock as Main.getTime(); Init subtracts it from now to build the age
	/// label.
	/// </summary>
	public double time;
	/// <summary>
	/// Remaining time, the mail's deadline minus now, or -1 when the mail has no deadline or its
	/// deadline is "-1".
	/// </summary>
	public double deadLine;
	public UIGrid rewardGrid;
	public UIScrollView scrollview;
	public SimpleInfoSlotController RewardSlot;
	private InboxInfiniteScrollController grandFatherNode;
	/// <summary>
	/// Pool of reward slot objects under rewardGrid. It only grows; slots that are not needed are
	/// hidden, never destroyed.
	/// </summary>
	private List<GameObject> objCache = new List<GameObject>();
	/// <summary>
	/// Index of the next pooled slot that CreateSlot will reuse; reset to 0 before each personal
	/// mail's rewards are laid out.
	/// </summary>
	private int cacheObjIndex = 0;
	public Transform deadTimeAnchor;

	public int GetId()
	{
		return m_id;
	}

	public void Init(Dictionary<string, object> mail) {
		// Requires the row to be a grandchild of an InboxInfiniteScrollController; otherwise
		// GetComponent yields null.
		grandFatherNode = transform.parent.parent.GetComponent<InboxInfiniteScrollController>();
		// Keys read with a (string) cast must exist and hold strings: a missing key throws
		// KeyNotFoundException and a non-string throws InvalidCastException. time, buttonText,
		// url, type and sprite are read for every mail.
		time =  double.Parse((string)mail["time"]);
		string button = (string)mail["buttonText"];
		// buttonText is treated as a message id when miscMessagesMgr knows it and shown as-is
		// otherwise; the same lookup-or-raw pattern repeats for the link button label.
		senderNameLabel.text = Util.TotallyUnEscape(Main.GetInstance().miscMessagesMgr.ContainID(button) ? Main.GetInstance().miscMessagesMgr.GetWithLoc(button) : button);
		string url = (string)mail["url"];
		string deadTime = string.Empty;
		// Example: deadline 1000 and now 970 leave 30, under 60, so the delete text is shown;
		// deadline 4600 leaves 3630, which is formatted into the deadtime text.
		if(mail.ContainsKey("deadline") && (string)mail["deadline"] != "-1") {
			deadLine = double.Parse((string)mail["deadline"]) - Main.getTime();
			deadTime = (deadLine < (double)60) ? Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_delete") :
			String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_deadtime"), UIMarkup.GetTimeString(deadLine));
		} else {
			deadLine = -1D;
			deadTime = string.Empty;
		}
		// The url field doubles as the clan label text, as the name for kicked and rejected mail,
		// and as the invite description passed to UpdateButtonWindow.
		senderClanLabel.text = Util.TotallyUnEscape(url);
		double delta = Main.getTime() - time;
		string timeLabel = (delta < (double)60) ? Main.GetInstance().miscMessagesMgr.GetWithLoc("system_justnow") : 
			String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_time"), UIMarkup.GetTimeString(delta));
		sendTimeLabel.text = timeLabel;
		deadTimeLabel.text = deadTime;
		// Hidden and moved back to the anchor on every Init, so a recycled row does not keep the
		// previous mail's button.
		linkButton.SetActive(false);
		linkButton.transform.position = deadTimeAnchor.position;
		MailType type =  Enums.Str2Enum<MailType>((string)mail["type"]);
		// Reset to green because GetReward switches it to the dead sprite after a claim.
		linkBG.spriteName = "ButtonGreen";
		isMessageWindowActive = type != MailType.ALLIANCE_INVITE;
		string spriteName = (string)mail["sprite"];
		// The return value of the first call decides which sprite is used; unknown ids fall back
		// to the alliance request icon tag.
		bool isMailSpriteExist = sprite.SetUISpriteNameUsingXmlId(spriteName);
		if(isMailSpriteExist) {
			sprite.SetUISpriteNameUsingXmlId(spriteName, false);
		} else {
			sprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(TagEnum.alliance_request_icon), false);
		}
		WinMgr.MakePixelPerfectTimesPercent(sprite, 1);
		if(isMessageWindowActive) {
			buttonWindow.SetActive(false);
			messageWindow.SetActive(true);
			string message = string.Empty;
			string name = string.Empty;
			// Any type not listed leaves message empty.
			switch (type) {
			case MailType.ALLIANCE_KICKED:
				name = url;
				message = "[FEF9D0]" + name + "\n\n[FFFFFF]" + Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_kicked");
				break;
			case MailType.ALLIANCE_REJECTED:
				name = url;
				message = "[FEF9D0]" + name + "\n\n[FFFFFF]" + Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_rejected");
				break;
			case MailType.SYSTEM:
				senderNameLabel.text =
					ParseTitleOrMessage((string)mail["subject"]);
				senderClanLabel.text =
					string.Empty;
				message = (string)mail["message"];
				// In system mail, isHaveReward of -2 marks a mail with a link button; any other
				// value only hides leftover reward slots. In invites the same field holds the clan
				// id.
				if (int.Parse((string)mail["isHaveReward"]) == -2) {
					linkButton.SetActive(true);
					linkButton.collider.enabled = true;
					linkButtonLabel.text = Main.GetInstance().miscMessagesMgr.ContainID(button) ? Main.GetInstance().miscMessagesMgr.GetWithLoc(button) : button;
					// Handlers are added with +=; InboxInfiniteScrollController clears them when it
					// recycles the slot, before the next Init.
					UIEventListener.Get(linkButton).onClick += delegate (GameObject go) {
						if(url != null)
						{
							Analytics.GetEvent<NotificationClickEvent>().ClickInbox(this.senderNameLabel.text, url);
							Application.OpenURL(url);
						}
					};
				}
				// Hides pooled reward slots left over from an earlier personal mail shown in this
				// row.
				for(int i = 0; i < objCache.Count; i++) {
					objCache[i].gameObject.SetActive(false);
				}
				break;
			case MailType.PERSION:
				senderNameLabel.text = ParseTitleOrMessage((string)mail["subject"]);
				senderClanLabel.text = string.Empty;
				message = (string)mail["message"];
				linkButton.SetActive(true);
				linkButton.collider.enabled = true;
				linkButtonLabel.text = Main.GetInstance().miscMessagesMgr.ContainID(button) ? Main.GetInstance().miscMessagesMgr.GetWithLoc(button) : button;

				string mailID = (string)mail["id"];
				TagEnum cardType = (TagEnum)Enum.Parse(typeof(TagEnum), (string)mail["cardType"]);
				// A backPack value of "1" or any other nonzero number becomes true; a missing key
				// means false.
				bool backPack = mail.ContainsKey("backPack") ? Convert.ToBoolean(int.Parse(mail["backPack"].ToString())) : false;
				string id = "res";
				int entityCount = 0;
				Dictionary<string, object> reward = mail["reward"] as Dictionary<string, object>;
				object GEMS = null;
				object food = null;
				object gold = null;
				object oil = null;
				object entity = null;
				// TryGetValue leaves null for missing keys. A key's presence, not its value,
				// decides whether a slot is shown, so a gem value of "0" still creates a slot with
				// count 0.
				reward.TryGetValue("gem", out GEMS);
				reward.TryGetValue("food", out food);
				reward.TryGetValue("gold", out gold);
				reward.TryGetValue("oil", out oil);
				reward.TryGetValue("entity", out entity);

				List<EntityMailBag> entitys = new List<EntityMailBag>();
				if (entity != null) {
					// The entity value is itself a JSON string holding an array of objects with
					// string fields id and count, plus optional type, itemcount and level. An
					// empty id maps to enum value 0.
					object[] collections=JsonFx.Json.JsonReader.Deserialize<object[]>(entity as string);
					foreach (object entry in collections) {
						Dictionary<string, object> dic = entry as Dictionary<string, object>;
						EntityMailBag entitybag = new EntityMailBag();
						string entityId = dic["id"] as string;
						entitybag.entityId = !string.IsNullOrEmpty(entityId) ? (TagEnum)Enum.Parse(typeof(TagEnum), entityId) : 0;
						entitybag.entityCount = int.Parse(dic["count"] as string);
						object type1;
						dic.TryGetValue("type", out type1);
						entitybag.entity_type = type1 != null ? type1 as string : string.Empty;
						if (dic.ContainsKey("itemcount")) {
							entitybag.entityNum = int.Parse(dic["itemcount"] as string);
						}
						if (dic.ContainsKey("level")) {
							entitybag.entityLevel = int.Parse(dic["level"] as string);
						}	
						entitys.Add(entitybag);
					}
				}

				// Parsing via ToString accepts both numeric and string JSON values.
				int exchangeGemCount = GEMS != null ? int.Parse(reward["gem"].ToString()): 0;
				int foodCount = food != null ? int.Parse(reward["food"].ToString()) : 0;
				int goldCount = gold != null ? int.Parse(reward["gold"].ToString()) : 0;
				int oilCount = oil != null ? int.Parse(reward["oil"].ToString()) : 0;

				string url1 = (string)mail["url"];
				for(int i = 0; i < objCache.Count; i++) {
					objCache[i].gameObject.SetActive(false);
				}
				cacheObjIndex = 0;
				// Slots appear in a fixed order: gems, food, gold and oil, then entities in array
				// order. Example: a reward with food "500" and one equipment entity yields two
				// slots.
				if(GEMS != null) {
					CreateSlot(RewardSlot, rewardGrid, TagEnum.GEMS, exchangeGemCount);
				}
				if(food != null) {
					CreateSlot(RewardSlot, rewardGrid, TagEnum.FOOD, foodCount);
				}
				if(gold != null) {
					CreateSlot(RewardSlot, rewardGrid, TagEnum.GOLD, goldCount);
				}
				if(oil != null) {
					CreateSlot(RewardSlot, rewardGrid, TagEnum.OIL, oilCount);
				}
				for(int i = 0; i < entitys.Count; i++) {
					// The equipment and uiImages checks are independent, so an id found in both
					// creates two slots.
					if(Main.gameConfig.equipmentConfig.Exists(x => x.id == entitys[i].entityId)) {
						CreateSlot(RewardSlot, rewardGrid, entitys[i].entityId, entitys[i].entityNum, entitys[i].entityLevel);
					}
					if(Main.gameConfig.uiImages.ContainsKey(entitys[i].entityId.ToString())) {
						CreateSlot(RewardSlot, rewardGrid, entitys[i].entityId, entitys[i].entityNum);
					}
				}
				// The grid is laid out only after all slots are activated, and the scroll view
				// then returns to its start.
				rewardGrid.Reposition();
				scrollview.ResetPosition();
				// The handler is chosen once per Init: an empty or "-1" url claims the reward, and
				// any other url is opened in the browser.
				UIEventListener.Get(linkButton).onClick += (string.IsNullOrEmpty(url1) || url1 == "-1") ?
					(UIEventListener.VoidDelegate)delegate (GameObject go) {
						int storage_food = Main.GetInstance().pm.GetTotalMaxStat(TagEnum.FOOD);
						int storage_gold = Main.GetInstance().pm.GetTotalMaxStat(TagEnum.GOLD);
						int storage_oil = Main.GetInstance().pm.GetTotalMaxStat(TagEnum.OIL);
						int current_food = Main.GetInstance().pm.GetTotalStat(TagEnum.FOOD);
						int current_gold = Main.GetInstance().pm.GetTotalStat(TagEnum.GOLD);
						int current_oil = Main.GetInstance().pm.GetTotalStat(TagEnum.OIL);

						// Placement is checked before anything is sent, so a building that cannot
						// fit stops the claim without any server request.
						bool isBuild = CheckBuildingValidity(entitys);
						if(!isBuild) {
							return;
						}
						string[] allEntityId = new string[entitys.Count];
						for(int i = 0; i < entitys.Count; i++) {
							allEntityId[i] = entitys[i].entityId.ToString();
						}
						// Example: food 900 of 1000 plus a reward of 200 gives 1100, over
						// capacity, so non-CASH mail asks for confirmation first. Confirming sends
						// the same request as below; declining sends nothing. CASH mail skips the
						// prompt.
						if((current_food + foodCount) > storage_food
						   || (current_gold + goldCount) > storage_gold
						   || (oilCount + current_oil) > storage_oil) {
						  
							if(cardType != TagEnum.CASH) {
								WinMgr.GetInstance().ShowYesNoPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_hint"),Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_out_of_storage"), delegate() {
									DBG.Log("By Mail -- Send get mail reward protocol to server1: " + Main.GetInstance().player.id.id.ToString() + id, DBG.LogSeverity.WARN);
									// Nothing is granted locally until the server invokes this
									// callback.
									Main.GetInstance().GetServer().GetGEMSFromMail(Main.GetInstance().player.id.id.ToString(), mailID, cardType.ToString(), allEntityId, entityCount, delegate(Dictionary<string, object> data) {
										GetReward(data, go);
									});
								});
								return;
							}					
						}
						DBG.Log("By Mail -- Send get mail reward protocol to server2: " + Main.GetInstance().player.id.id.ToString() + id, DBG.LogSeverity.WARN);
						Main.GetInstance().GetServer().GetGEMSFromMail(Main.GetInstance().player.id.id.ToString(), mailID, cardType.ToString(), allEntityId, entityCount, delegate(Dictionary<string, object> data) {
							GetReward(data, go);
						});
					} :
					delegate (GameObject go) {
						if(url1 != null)
						{
							Analytics.GetEvent<NotificationClickEvent>().ClickInbox(this.senderNameLabel.text, url1);
							Application.OpenURL(url1);
						}
					};
				// Posts one "resources got" message for each amount above zero.
				void ShowTips(int foodCountStr, int goldCountStr, int oilCountStr,int gemsCount) {
					if(foodCountStr > 0) {
						GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_resources_get"), NumericFormatter.ToDelimitedString(foodCountStr), UIMarkup.GetResourceTextIcon(TagEnum.FOOD)));
					}
					if(goldCountStr > 0) {
						GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_resources_get"), NumericFormatter.ToDelimitedString(goldCountStr), UIMarkup.GetResourceTextIcon(TagEnum.GOLD)));
					}
					if(oilCountStr > 0) {
						GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_resources_get"), NumericFormatter.ToDelimitedString(oilCountStr), UIMarkup.GetResourceTextIcon(TagEnum.OIL)));
					}
					if(gemsCount > 0) {
						GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_resources_get"), NumericFormatter.ToDelimitedString(gemsCount), UIMarkup.GetResourceTextIcon(TagEnum.GEMS)));
					}
				}
				// Gems always go to GEMS. CASH cards credit the charge_ food, gold and oil stats
				// and save at once; other cards credit the normal stats.
				void GetReward(Dictionary<string, object> data, GameObject go) {
					DBG.Log("By Mail -- Get reward success, recieve success callback: " + Main.GetInstance().player.id.id.ToString() + id, DBG.LogSeverity.WARN);
					Main.GetInstance().pm.SimAdd(TagEnum.GEMS, exchangeGemCount);
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GEMS,exchangeGemCount,BgAnalysis.GETRESON.SY_EMAIL);
					if (cardType == TagEnum.CASH) {
						Main.GetInstance().pm.SimAdd(TagEnum.charge_food, foodCount);
						BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.FOOD,foodCount,BgAnalysis.GETRESON.SY_MALLBUY);
						Main.GetInstance().pm.SimAdd(TagEnum.charge_gold, goldCount);
						BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GOLD,goldCount,BgAnalysis.GETRESON.SY_MALLBUY);
						Main.GetInstance().pm.SimAdd(TagEnum.charge_oil, oilCount);
						BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.OIL,oilCount,BgAnalysis.GETRESON.SY_MALLBUY);
						Main.GetInstance().SavePlayerState();
					} else {
						Main.GetInstance().pm.SimAdd(TagEnum.FOOD, foodCount);
						BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.FOOD,foodCount,BgAnalysis.GETRESON.SY_EMAIL);
						Main.GetInstance().pm.SimAdd(TagEnum.GOLD, goldCount);
						BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GOLD,goldCount,BgAnalysis.GETRESON.SY_EMAIL);
						Main.GetInstance().pm.SimAdd(TagEnum.OIL, oilCount);
						BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.OIL,oilCount,BgAnalysis.GETRESON.SY_EMAIL);
					}
					// Each entity is dispatched by its type string. When backPack is set, every
					// entity is also added to the knapsack whatever its type. Buildings pass
					// entityCount, which becomes the gem compensation in BuildBuildingByEntityId.
					for(int i =0;i<entitys.Count;i++) {
						if (entitys[i].entity_type == "build") {
							BuildBuildingByEntityId(entitys[i].entityId, entitys[i].entityCount);
						} else if (entitys[i].entity_type == "spell"){				
							SpellMgr.instance.AddToSpellInventory(entitys[i].entityId);				
						} else if(entitys[i].entity_type == "collectible") {
							Main.GetInstance().pm.SimAdd(entitys[i].entityId, entitys[i].entityNum);
							GlobalMessage.Add(String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_resources_get"), NumericFormatter.ToDelimitedString(entitys[i].entityNum), UIMarkup.GetResourceTextIcon(entitys[i].entityId)));
						} else if(entitys[i].entity_type == "equipment") {
							EquipmentManger.GetInstance.AddEquipment(entitys[i].entityId, entitys[i].entityLevel);
							BgAnalysis.BackgroundAnalysis.StatisticsItemsAdd(entitys[i].entityId, 1, BgAnalysis.ChangeReason.MAIL);
						}
						if(backPack) {
							KnapsackAPI.Instance.AddGiftBagGoods(entitys[i].entityId, entitys[i].entityNum);
							BgAnalysis.BackgroundAnalysis.StatisticsItemsAdd(entitys[i].entityId, entitys[i].entityNum, BgAnalysis.ChangeReason.MAIL);
						}
					}                                       
					Main.GetInstance().SavePlayerState();
					// After a claim the clicked button (go) loses its collider and turns dead so
					// it cannot be claimed again; Init re-enables both for the next mail.
					linkButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("already_get");

					go.collider.enabled = false;
					linkBG.spriteName = "ButtonDEAD";
					Dictionary<string, object> dic = new Dictionary<string, object> ();
					dic.Add("id", mailID);
					string json = JsonFx.Json.JsonWriter.Serialize(dic);
					string[] body = {json};
					// Records the claimed mail id with the player as a one-element array holding
					// the JSON object {"id": mailID}.
					Main.GetInstance().player.AddPlayerMail(null, body);
					// Only resources get tips here; collectibles already posted their own message
					// in the loop above.
					ShowTips(foodCount,goldCount,oilCount,exchangeGemCount);
				}           
				break;
			}
			UpdateMessageWindow(message, type);
		} else {
			allianceWindow.SetActive(true);
			messageWindow.SetActive(false);
			UpdateButtonWindow((senderClanLabel.text));
			string mailId = (string)mail["id"];
			// For invites this field is the clan id, passed to AddAllianceMember, SetClanId2 and
			// the join analytics event.
			int isHaveReward = int.Parse((string)mail["isHaveReward"]);
			UIEventListener.Get(acceptButton).onClick +=
				delegate (GameObject go) {
					Main.GetInstance().GetServer().AddAllianceMember(isHaveReward, string.Empty, 
					                                                 delegate(bool success) {
						if(success) {
							Main.GetInstance().pm.SetClanId2(isHaveReward);
							// The alliance name is taken from the clan label, which Init filled
							// from url.
							Main.GetInstance().pm.SetAllianceNameAndCrest(senderClanLabel.text, 0);
							Analytics.GetEvent<AllianceUserEvent>().Join(isHaveReward);
							Main.GetInstance().player.DeleteMail(mailId);
							NGUITools.Destroy(gameObject);
						}
					});
				};
			UIEventListener.Get(denyButton).onClick +=
				delegate (GameObject go) {
					// Deny sends the clan id together with the mail's send time.
					Main.GetInstance().GetServer().DeleteAllianceInvite(isHaveReward, time,
					                                                    delegate(bool success) {
						if(success) {
							Main.GetInstance().player.DeleteMail(mailId);
							NGUITools.Destroy(gameObject);
						}
					});
				};
		}
	}

	/// <summary>
	/// Maps a purchased item id to a purchase-state flag; null data or an unmatched id changes
	/// nothing.
	/// </summary>
	private void GetSuccess(Dictionary<string,object> data){
		if (data!=null && data["id"]!=null) {
			if(data["id"].ToString () == "starter_house"){
				Main.GetInstance ().AddBuyGoodState ("purchased_crowns_starter");
			}else if(data["id"].ToString () == "boost_unit_training_time") {
				Main.GetInstance().AddBuyGoodState("purchased_crowns_moon");
			}else if(data["id"].ToString () == "estate") {
				Main.GetInstance().AddBuyGoodState("purchased_crowns_estate");
			}
		}
	}

	/// <summary>
	/// Only the description comes from the argument; the title and button labels are localized
	/// texts.
	/// </summary>
	public void UpdateButtonWindow(string url) {
		acceptButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_accept_button");
		denyButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_deny_button");
		buttonWindowTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_inbox_title_label");
		buttonWindowDescriptionLabel.text = url;
	}

	public void UpdateId() {
		m_id = m_id + 1;
	}

	/// <summary>
	/// Only SYSTEM and PERSION messages hold raw ids with arguments; the other types arrive already
	/// built, so they are shown unchanged. Line spacing is set to 5 every time.
	/// </summary>
	public void UpdateMessageWindow(string message, MailType type) {
		if(type == MailType.SYSTEM || type == MailType.PERSION) {
			messageWindowLabel.text = ParseTitleOrMessage(message);
		} else {
			messageWindowLabel.text = message;
		}
		messageWindowLabel.spacingY = 5;
	}

	/// <summary>
	/// Text with '-' splits into an id and its arguments. Example: "id-a-b" looks up "id" (or uses
	/// "id" as-is when unknown) as a format string and fills {0} with "a" and {1} with "b". Text
	/// without '-' is only localized.
	/// </summary>
	public string ParseTitleOrMessage(string message) {
		string texItemId = string.Empty;
		if(message.Contains("-")) {
			string[] param = message.Split(new char[]{'-'});
			string[] nparam = new string[param.Length - 1];
			Array.Copy(param, 1, nparam, 0, param.Length - 1);
			texItemId =
				string.Format(Main.GetInstance().miscMessagesMgr.ContainID(param[0]) ? Main.GetInstance().miscMessagesMgr.GetWithLoc(param[0]) : param[0], nparam);
		} else {
			 texItemId = Main.GetInstance().miscMessagesMgr.ContainID(message) ? Main.GetInstance().miscMessagesMgr.GetWithLoc(message) : message;
		}
		return texItemId;
	}

	/// <summary>
	/// Creates the real building, places it at a free spot near the camera's iso position,
	/// registers it, completes its purchase and announces it; START_NONE does nothing.
	/// </summary>
	private void AddBuildings(TagEnum building) {
		if(building != TagEnum.START_NONE) {
			Vector3 start;
			EntityController ec = GameObjectFactory
					.CreateEntityByConfig(building, Main.GetInstance().pm);
			Util.FindCanPlaceSpot(ec, out start, Util.GetCameraIsoPosition());
			ec.ForcePosition(start);
			Main.GetInstance().InsertEntity(ec);
			ec.OnCompletePurchase(false, 0, true, 0, false);
			ec.UpdateDisplay ();
			DBG.Log ("领取建筑物成功: " + Main.GetInstance ().player.id.id.ToString () + building.ToString (), DBG.LogSeverity.WARN);
			GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("purchasedresource_building"), ec.GetDisplayName()));
		}
	}

	/// <summary>
	/// Builds a throwaway entity to test placement and read tags, destroying it on every path.
	/// Below the type's max count, AddBuildings creates a separate real one. At the cap, timelimit
	/// buildings only post a message; others convert to the second argument in gems, e.g. cap 1,
	/// owned 1, count 50 gives +50 gems.
	/// </summary>
	void BuildBuildingByEntityId(TagEnum entityId, int exchangeGemCount){
		if (entityId != TagEnum.START_NONE && entityId != TagEnum.resource) {
			Vector3 start;
			EntityController ec = GameObjectFactory.CreateEntityByConfig (entityId, Main.GetInstance ().pm);
			bool result = Util.FindCanPlaceSpot (ec, out start, Util.GetCameraIsoPosition ());
			if (!result) {
				GlobalMessage.Add (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("no_extra_space"));
				UnityEngine.Object.Destroy (ec.gameObject);
				return;
			}
			int totalCount = Main.GetInstance ().pm.GetTotalMaxStat (entityId);
			EntityConfig ecconfig = EntityConfig.Get (entityId);
			if (EntityController.GetCountByType (entityId) < totalCount) {
				AddBuildings (entityId);
			} else {
				if (ec.HasTag (TagEnum.timelimit)) {
					GlobalMessage.Add (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("have_bless_moon"));
				} else {
					GlobalMessage.Add (string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("get_sucess_house_change_gems"), exchangeGemCount.ToString (), UIMarkup.GetResourceTextIcon (TagEnum.GEMS)));
					Main.GetInstance ().pm.SimAdd (TagEnum.GEMS, exchangeGemCount);
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GEMS, exchangeGemCount, BgAnalysis.GETRESON.SY_MALLBUY);
				}
			}
			UnityEngine.Object.Destroy (ec.gameObject);
		}
	}

	/// <summary>
	/// Probes only build-type entries, each with a throwaway entity destroyed right away. The first
	/// failure posts no_extra_space and returns false; an empty list returns true.
	/// </summary>
	private bool CheckBuildingValidity(List<EntityMailBag> entitysBag) {
		for(int i = 0; i < entitysBag.Count; i++) {
			if(entitysBag[i].entityId != TagEnum.START_NONE && entitysBag[i].entityId != TagEnum.resource && entitysBag[i].entity_type == "build") {
				Vector3 start;
				EntityController ec = GameObjectFactory.CreateEntityByConfig(entitysBag[i].entityId, Main.GetInstance().pm);
				bool result = Util.FindCanPlaceSpot(ec, out start, Util.GetCameraIsoPosition());
				UnityEngine.Object.Destroy(ec.gameObject);
				if(!result) {
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("no_extra_space"));
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Reuses the pooled object at cacheObjIndex or adds a new grid child to the pool, then always
	/// advances the index. Example: 3 pooled and index 3 means a new object is made and the pool
	/// grows to 4.
	/// </summary>
	private GameObject CreateSlot(SimpleInfoSlotController slotPrefab, UIGrid rewardGrid, TagEnum entity, int count, int level = 0) {
		GameObject tempObj;
		if(objCache.Count > 0 && cacheObjIndex < objCache.Count) {
			tempObj = objCache[cacheObjIndex];
		} else {
			tempObj = NGUITools.AddChild(rewardGrid.gameObject, slotPrefab.gameObject);
			objCache.Add(tempObj);
		}
		cacheObjIndex++;
		tempObj.SetActive(true);
		tempObj.GetComponent<SimpleInfoSlotController>().Init(entity, count, level);
		return tempObj;
	}

	void OnEnable() {
		scrollview.ResetPosition();
		rewardGrid.transform.position = rewardGrid.transform.position * (float)1.001;
	}

	/// <summary>
	/// One parsed reward entry. entityCount comes from "count" and is used for buildings. entityNum
	/// comes from "itemcount" (0 when absent) and feeds slots, collectibles and the backpack.
	/// entityLevel comes from "level" and is used for equipment.
	/// </summary>
	class EntityMailBag {
		public TagEnum entityId;
		public string entity_type;
		public int entityCount;
		public int entityNum; // 道具（物品）的个数
		public int entityLevel;//部分物品的等级
	}
}
