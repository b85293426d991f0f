/// <summary>
/// Fills one recommendation slot with a name, icon and optional level for a suggested upgrade,
/// blessing, tech or mercenary tag. It also wires a click handler that sends the player to the
/// building, research window, market or expansion that fulfils the suggestion. Init stores the tag
/// and type, resets the shared widgets, then dispatches to one Init method, which writes the label
/// and icon and subscribes a handler to this GameObject's UIEventListener onClick. The handler is
/// kept in onClickDelegate so that Reset can unsubscribe it, and UpdateUI later refreshes Upgrade
/// slots from current troop, spell and building levels. Every method first forwards to its static
/// XLua hotfix delegate when one is assigned.
/// </summary>
public class RecommendationSlotController : UnityEngine.MonoBehaviour
{
	public UILabel recommendationsLabel;
	public UISprite recommendationsIcon;
	public UnityEngine.GameObject techRecommendationsSlot;
	public UISprite techRecommendationsIcon;
	public UnityEngine.GameObject checkMark;
	public UILabel levelLabel;

	/// <summary>
	/// Raw tag string passed to Init; it is converted to a TagEnum or config lookup on each use and
	/// is also the value reported to analytics on every click.
	/// </summary>
	private System.String m_tag;
	/// <summary>
	/// Suggestion kind chosen in Init; the UpdateUI_* methods only act when it is Upgrade.
	/// </summary>
	private EventConfig.SuggestedType m_suggestType;
	/// <summary>
	/// Level shown on the slot, reset to 0 in Init and recomputed by the Upgrade paths, usually as
	/// the next level capped at the maximum.
	/// </summary>
	private System.Int32 m_level;
	/// <summary>
	/// The one handler currently subscribed to onClick, stored so Reset can remove exactly that
	/// instance; Init overwrites it, so Reset has to run before a second Init or the earlier
	/// handler stays attached.
	/// </summary>
	private UIEventListener.VoidDelegate onClickDelegate;

	/// <summary>
	/// XLua hotfix delegates, one per method; when a delegate is non-null, the matching method
	/// passes its arguments to it and returns that result instead of running its own body.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
	private static XLua.__Gen_Hotfix_Delegate109 __Hitfix0_GetHighestBuildingLevel;
	private static XLua.__Gen_Hotfix_Delegate215 __Hitfix0_GetHighestLevelBuilding;
	private static XLua.__Gen_Hotfix_Delegate109 __Hitfix0_GetNonMaxBuildingLevel;
	private static XLua.__Gen_Hotfix_Delegate215 __Hitfix0_GetNonMaxLevelBuilding;
	private static XLua.__Gen_Hotfix_Delegate109 __Hitfix0_GetReqBuildingLevel;
	private static XLua.__Gen_Hotfix_Delegate682 __Hitfix0_Init;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitBlessing;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitMerc;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitTech;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitUpgrade;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset;
	private static XLua.__Gen_Hotfix_Delegate93 __Hitfix0_TroopResearchAvailable;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateUI;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateUI_Building;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateUI_Spells;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateUI_Troop;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_bla;

	/// <summary>
	/// Only runs the constructor hotfix when one is assigned; the serialized fields are filled by
	/// Unity, not here.
	/// </summary>
	public RecommendationSlotController()
	{
		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor.Invoke(this);
		}
	}

	/// <summary>
	/// Scans every entity with the tag and returns the highest level among non-event buildings;
	/// because the start value is 0, an empty list or a list of only event buildings yields 0.
	/// Example: levels 3, 5 and an event building at 7 give 5.
	/// </summary>
	private System.Int32 GetHighestBuildingLevel(TagEnum buildTag)
	{
		if (__Hitfix0_GetHighestBuildingLevel != null)
		{
			return __Hitfix0_GetHighestBuildingLevel.Invoke(this, buildTag);
		}
		System.Collections.Generic.List<EntityController> buildings = Main.GetInstance().tagQuery.Get(buildTag);
		System.Int32 highestLevel = 0;
		if (buildings.Count > 0)
		{
			foreach (EntityController building in buildings)
			{
				if (building.GetLevel() > highestLevel && !building.IsEventBuilding())
				{
					highestLevel = building.GetLevel();
				}
			}
		}
		return highestLevel;
	}

	/// <summary>
	/// Same scan as GetHighestBuildingLevel but returns the entity. It starts at -1, so a level-0
	/// building can still be chosen; on ties the first one found is kept, because the comparison is
	/// strict. Returns null when no non-event building exists.
	/// </summary>
	private EntityController GetHighestLevelBuilding(TagEnum buildTag)
	{
		if (__Hitfix0_GetHighestLevelBuilding != null)
		{
			return __Hitfix0_GetHighestLevelBuilding.Invoke(this, buildTag);
		}
		System.Collections.Generic.List<EntityController> buildings = Main.GetInstance().tagQuery.Get(buildTag);
		EntityController highestBuilding = null;
		System.Int32 highestLevel = -1;
		if (buildings.Count > 0)
		{
			foreach (EntityController building in buildings)
			{
				if (building.GetLevel() > highestLevel && !building.IsEventBuilding())
				{
					highestLevel = building.GetLevel();
					highestBuilding = building;
				}
			}
		}
		return highestBuilding;
	}

	/// <summary>
	/// Highest level among non-event buildings that are still below their own max upgrade level, or
	/// -1 when none qualify. Example: levels 5 (max 5), 3 (max 5) and 4 (max 4) give 3, because the
	/// other two are already capped.
	/// </summary>
	private System.Int32 GetNonMaxBuildingLevel(TagEnum buildTag)
	{
		if (__Hitfix0_GetNonMaxBuildingLevel != null)
		{
			return __Hitfix0_GetNonMaxBuildingLevel.Invoke(this, buildTag);
		}
		System.Collections.Generic.List<EntityController> buildings = Main.GetInstance().tagQuery.Get(buildTag);
		System.Int32 highestLevel = -1;
		if (buildings.Count > 0)
		{
			foreach (EntityController building in buildings)
			{
				if (building.GetLevel() < building.GetMaxUpgradeLevel() && building.GetLevel() > highestLevel && !building.IsEventBuilding())
				{
					highestLevel = building.GetLevel();
				}
			}
		}
		return highestLevel;
	}

	/// <summary>
	/// Entity counterpart of GetNonMaxBuildingLevel, returning the first non-event building with
	/// the highest level that is still below its max, or null; callers fall back to
	/// GetHighestLevelBuilding on null.
	/// </summary>
	private EntityController GetNonMaxLevelBuilding(TagEnum buildTag)
	{
		if (__Hitfix0_GetNonMaxLevelBuilding != null)
		{
			return __Hitfix0_GetNonMaxLevelBuilding.Invoke(this, buildTag);
		}
		System.Collections.Generic.List<EntityController> buildings = Main.GetInstance().tagQuery.Get(buildTag);
		EntityController highestBuilding = null;
		System.Int32 highestLevel = -1;
		if (buildings.Count > 0)
		{
			foreach (EntityController building in buildings)
			{
				if (building.GetLevel() < building.GetMaxUpgradeLevel() && building.GetLevel() > highestLevel && !building.IsEventBuilding())
				{
					highestLevel = building.GetLevel();
					highestBuilding = building;
				}
			}
		}
		return highestBuilding;
	}

	/// <summary>
	/// Level of the building that gates research for this troop tag. With no armory it returns 1;
	/// generals use the castle level, factory units the oil barracks, air units the air barracks,
	/// and everything else the armory. A missing castle or barracks gives 0.
	/// </summary>
	private System.Int32 GetReqBuildingLevel(TagEnum tag)
	{
		if (__Hitfix0_GetReqBuildingLevel != null)
		{
			return __Hitfix0_GetReqBuildingLevel.Invoke(this, tag);
		}
		EntityController armory = Main.GetInstance().tagQuery.GetOne(TagEnum.armory);
		if (armory == null)
		{
			return 1;
		}
		System.Int32 level = armory.GetLevel();
		// The general check comes before the factory and air checks, so a tag matching several
		// groups is judged by the castle.
		if (GlobalVars.generalTypes.Contains(tag))
		{
			EntityController castle = Main.GetInstance().tagQuery.GetOne(TagEnum.castle);
			return castle != null ? castle.GetLevel() : 0;
		}
		if (TroopConfig.IsFactoryUnit(tag))
		{
			EntityController oilBarracks = Main.GetInstance().tagQuery.GetOne(TagEnum.oil_barracks);
			return oilBarracks != null ? oilBarracks.GetLevel() : 0;
		}
		if (TroopConfig.IsAir(tag))
		{
			EntityController airBarracks = Main.GetInstance().tagQuery.GetOne(TagEnum.air_barracks);
			level = airBarracks != null ? airBarracks.GetLevel() : 0;
		}
		return level;
	}

	/// <summary>
	/// Entry point per slot: it clears the label, level, check mark and tech slot and shows the
	/// normal icon before dispatching, so each Init method starts from the same widget state. A
	/// type with no case here subscribes no handler.
	/// </summary>
	public void Init(System.String tag, EventConfig.SuggestedType type)
	{
		if (__Hitfix0_Init != null)
		{
			__Hitfix0_Init.Invoke(this, tag, type);
			return;
		}
		m_tag = tag;
		m_suggestType = type;
		recommendationsLabel.text = string.Empty;
		m_level = 0;
		checkMark.SetActive(false);
		techRecommendationsSlot.SetActive(false);
		recommendationsIcon.gameObject.SetActive(true);
		switch (m_suggestType)
		{
		case EventConfig.SuggestedType.Upgrade:
			InitUpgrade();
			break;
		case EventConfig.SuggestedType.Blessing:
			InitBlessing();
			break;
		case EventConfig.SuggestedType.Tech:
			InitTech();
			break;
		case EventConfig.SuggestedType.Merc:
			InitMerc();
			break;
		}
		// Scaling runs after dispatch so it sees the sprite chosen by the Init method; in the Tech
		// path this icon has already been hidden.
		WinMgr.MakePixelPerfectTimesPercent(recommendationsIcon, 0.8f);
	}

	/// <summary>
	/// Blessing slot: shows the entity's display name and its icon by the raw tag string, with no
	/// level, and uses the bla method as the click handler.
	/// </summary>
	private void InitBlessing()
	{
		if (__Hitfix0_InitBlessing != null)
		{
			__Hitfix0_InitBlessing.Invoke(this);
			return;
		}
		TagEnum blessingTag = Tag.GetTagFromString(m_tag);
		recommendationsLabel.text = EntityConfig.Get(blessingTag).GetDisplayName(null);
		Extensions.SetUISpriteNameUsingXmlId(recommendationsIcon, m_tag, false);
		levelLabel.text = string.Empty;
		onClickDelegate = new UIEventListener.VoidDelegate(bla);
		UIEventListener listener = UIEventListener.Get(gameObject);
		listener.onClick += onClickDelegate;
	}

	/// <summary>
	/// Mercenary slot: same label and icon setup as a blessing, with a click handler that routes to
	/// the mercenary camp.
	/// </summary>
	private void InitMerc()
	{
		if (__Hitfix0_InitMerc != null)
		{
			__Hitfix0_InitMerc.Invoke(this);
			return;
		}
		TagEnum mercTag = Tag.GetTagFromString(m_tag);
		recommendationsLabel.text = EntityConfig.Get(mercTag).GetDisplayName(null);
		Extensions.SetUISpriteNameUsingXmlId(recommendationsIcon, m_tag, false);
		levelLabel.text = string.Empty;
		// The camp is looked up at click time, not at Init, so the route follows the current base.
		// A built, idle camp opens the mercenary window once its level reaches the recipe's
		// minLevel and the upgrade window below it. A level-0 or upgrading camp centres the camera
		// and offers buy-through, and no camp opens the market on the army category.
		onClickDelegate = go =>
		{
			WinMgr.GetInstance().CloseUIs();
			EntityController mercCamp = Main.GetInstance().tagQuery.GetOne(TagEnum.mercenary_camp);
			if (mercCamp != null)
			{
				if (mercCamp.GetLevel() > 0 && !mercCamp.IsUpgrading())
				{
					RecipeConfig recipe = mercCamp.GetMercenaryRecipe(mercTag);
					if (mercCamp.GetLevel() >= recipe.minLevel)
					{
						WinMgr.GetInstance().ShowMercWin(mercCamp, false);
					}
					else
					{
						WinMgr.GetInstance().ShowUpgradeWin(mercCamp);
					}
				}
				else
				{
					CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
					Util.CenterCameraOnIsoPosition(mercCamp.isobody.position, () =>
					{
						if (mercCamp.CanBuyThrough())
						{
							mercCamp.DoBuyThrough();
						}
						else
						{
							WinMgr.GetInstance().NotEnoughCrowns();
						}
					});
				}
			}
			else
			{
				WinMgr.GetInstance().ShowMarket();
				WinMgr.GetInstance().marketWin.SetCategory("army");
				WinMgr.GetInstance().marketWin.ShowSlots(true);
			}
			Analytics.GetEvent<EventEvent>(null).RecommendedGearClick(m_tag);
		};
		UIEventListener listener = UIEventListener.Get(gameObject);
		listener.onClick += onClickDelegate;
	}

	/// <summary>
	/// Tech slot: swaps the normal icon for the separate tech slot and icon, so Init's default
	/// visibility is reversed here.
	/// </summary>
	private void InitTech()
	{
		if (__Hitfix0_InitTech != null)
		{
			__Hitfix0_InitTech.Invoke(this);
			return;
		}
		TechConfig tech = TechConfig.Get(m_tag);
		Extensions.SetUISpriteNameUsingXmlId(techRecommendationsIcon, tech.GetName(), false);
		WinMgr.MakePixelPerfectTimesPercent(techRecommendationsIcon, 0.8f);
		techRecommendationsSlot.SetActive(true);
		recommendationsIcon.gameObject.SetActive(false);
		recommendationsLabel.text = tech.GetDisplayName();
		levelLabel.text = string.Empty;
		// With a built, idle library, the tech counts as fully researched only if the base tech
		// and the three tags formed by appending _02, _03 and _04 are all researched. For example,
		// tag x checks x, x_02, x_03 and x_04. Fully researched shows a message; otherwise the
		// library window opens.
		onClickDelegate = go =>
		{
			EntityController library = Main.GetInstance().tagQuery.GetOne(TagEnum.library);
			if (library != null)
			{
				if (library.GetLevel() > 0 && !library.IsUpgrading())
				{
					System.Boolean fullyResearched = library.HasResearchedTech(tech);
					for (System.Int32 i = 2; i <= 4; i++)
					{
						tech = TechConfig.Get(m_tag + "_0" + i.ToString());
						fullyResearched &= library.HasResearchedTech(tech);
					}
					if (fullyResearched)
					{
						GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("tech_fully_researched"));
					}
					else
					{
						WinMgr.GetInstance().ShowLibraryWin(library);
					}
				}
				else
				{
					CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
					Util.CenterCameraOnIsoPosition(library.isobody.position, () =>
					{
						if (library.CanBuyThrough())
						{
							library.DoBuyThrough();
						}
						else
						{
							WinMgr.GetInstance().NotEnoughCrowns();
						}
					});
				}
			}
			else
			{
				WinMgr.GetInstance().ShowMarket();
				WinMgr.GetInstance().marketWin.SetCategory("economy");
				WinMgr.GetInstance().marketWin.ShowSlots(true);
			}
			Analytics.GetEvent<EventEvent>(null).RecommendedGearClick(m_tag);
		};
		UIEventListener listener = UIEventListener.Get(gameObject);
		listener.onClick += onClickDelegate;
	}

	/// <summary>
	/// Upgrade slot, split in order by what the tag is: a troop, then a spell, then any building
	/// other than house or forest_template, then those two. Only the first matching branch runs.
	/// </summary>
	private void InitUpgrade()
	{
		if (__Hitfix0_InitUpgrade != null)
		{
			__Hitfix0_InitUpgrade.Invoke(this);
			return;
		}
		System.String spriteName;
		TagEnum tag = Tag.GetTagFromString(m_tag);
		SpellConfig spell = SpellConfig.Get(tag);
		if (Main.gameConfig.troops.ContainsKey(tag))
		{
			// The next troop level, capped at the max; if the next level is 6 and the max is 5,
			// the slot shows level 5.
			m_level = UnityEngine.Mathf.Min(TroopConfig.GetNextlevel(tag), TroopConfig.GetMaxLevel(tag));
			spriteName = Util.GetUnitSpriteName(tag, m_level, string.Empty);
			Extensions.SetUISpriteNameUsingXmlId(recommendationsIcon, spriteName, false);
			recommendationsLabel.text = TroopConfig.GetLevelConfig(tag, Main.GetInstance().pm.GetNation(), m_level).GetDisplayName();
			levelLabel.text = string.Empty;
			onClickDelegate = go =>
			{
				// Troop research is gated on the armory here, as GetReqBuildingLevel and the
				// spell branch also read the armory.
				EntityController armory = Main.GetInstance().tagQuery.GetOne(TagEnum.armory);
				if (armory != null)
				{
					if (armory.GetLevel() > 0 && !armory.IsUpgrading())
					{
						// When research is unavailable the player only sees the max-level message,
						// even if the real cause is a too-low gating building.
						if (!TroopResearchAvailable(tag))
						{
							GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("max_troop_level"));
						}
						else
						{
							WinMgr.GetInstance().CloseUIs();
							WinMgr.GetInstance().ShowResearchTroopsWin(armory);
							// The research window category follows the same order as
							// GetReqBuildingLevel: factory 3, air 4, tags containing "general" 2,
							// all others 0.
							if (TroopConfig.IsFactoryUnit(tag))
							{
								WinMgr.GetInstance().researchWin.SetCategory(3);
							}
							else if (TroopConfig.IsAir(tag))
							{
								WinMgr.GetInstance().researchWin.SetCategory(4);
							}
							else if (m_tag.Contains("general"))
							{
								WinMgr.GetInstance().researchWin.SetCategory(2);
							}
							else
							{
								WinMgr.GetInstance().researchWin.SetCategory(0);
							}
						}
					}
					else
					{
						CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
						Util.CenterCameraOnIsoPosition(armory.isobody.position, () =>
						{
							if (armory.CanBuyThrough())
							{
								armory.DoBuyThrough();
							}
							else
							{
								WinMgr.GetInstance().NotEnoughCrowns();
							}
						});
					}
				}
				else
				{
					WinMgr.GetInstance().ShowMarket();
					WinMgr.GetInstance().marketWin.SetCategory("army");
					WinMgr.GetInstance().marketWin.ShowSlots(true);
				}
				Analytics.GetEvent<EventEvent>(null).RecommendedGearClick(m_tag);
			};
			UIEventListener listener = UIEventListener.Get(gameObject);
			listener.onClick += onClickDelegate;
		}
		else if (spell != null)
		{
			// Current spell level plus one, capped at the spell max; current 2 with max 5 shows 3,
			// and current 5 also shows 5.
			m_level = UnityEngine.Mathf.Min(SpellMgr.instance.GetSpellLevel(tag) + 1, spell.GetMaxLevel());
			spriteName = Util.GetSpellSpriteName(tag, m_level);
			Extensions.SetUISpriteNameUsingXmlId(recommendationsIcon, spriteName, false);
			recommendationsLabel.text = spell.GetDisplayName();
			levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + " " + m_level;
			onClickDelegate = go =>
			{
				// At the spell max the click does nothing except the analytics call below, which
				// runs whichever branch is taken.
				if (SpellMgr.instance.GetSpellLevel(tag) < spell.GetMaxLevel())
				{
					WinMgr.GetInstance().CloseUIs();
					EntityController armory = Main.GetInstance().tagQuery.GetOne(TagEnum.armory);
					if (armory != null)
					{
						if (armory.GetLevel() > 0 && !armory.IsUpgrading())
						{
							WinMgr.GetInstance().ShowResearchTroopsWin(armory);
							// Category 1 of the research window is used only for spells here.
							WinMgr.GetInstance().researchWin.SetCategory(1);
						}
						else
						{
							CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
							Util.CenterCameraOnIsoPosition(armory.isobody.position, () =>
							{
								if (armory.CanBuyThrough())
								{
									armory.DoBuyThrough();
								}
								else
								{
									WinMgr.GetInstance().NotEnoughCrowns();
								}
							});
						}
					}
					else
					{
						WinMgr.GetInstance().ShowMarket();
						WinMgr.GetInstance().marketWin.SetCategory("army");
						WinMgr.GetInstance().marketWin.ShowSlots(true);
					}
				}
				Analytics.GetEvent<EventEvent>(null).RecommendedGearClick(m_tag);
			};
			UIEventListener listener = UIEventListener.Get(gameObject);
			listener.onClick += onClickDelegate;
		}
		else if (tag != TagEnum.house && tag != TagEnum.forest_template)
		{
			// Building branch: Init sets no label or icon here; those come from UpdateUI_Building.
			// The click reads the level cap from the stat named "LEVEL_" plus the upper-cased
			// GameObject name.
			onClickDelegate = go =>
			{
				TagEnum levelStat = Tag.GetTagFromString("LEVEL_" + name.ToUpper());
				System.Int32 maxLevel = Main.GetInstance().pm.GetTotalMaxStat(levelStat);
				// Prefers the highest building that can still be upgraded and falls back to the
				// overall highest when all are capped (-1), so the max check sees the best
				// upgradable level.
				System.Int32 currentLevel = GetNonMaxBuildingLevel(tag);
				if (currentLevel == -1)
				{
					currentLevel = GetHighestBuildingLevel(tag);
				}
				if (currentLevel >= maxLevel)
				{
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("max_building_level"));
				}
				else
				{
					EntityController building = GetNonMaxLevelBuilding(tag);
					if (building == null)
					{
						building = GetHighestLevelBuilding(tag);
					}
					if (building != null)
					{
						// The shown level is the building level capped at the max, plus one,
						// clamped to 1..max; a level-4 building with max 10 shows 5.
						m_level = UnityEngine.Mathf.Min(building.GetLevel(), maxLevel);
						m_level = UnityEngine.Mathf.Clamp(m_level + 1, 1, maxLevel);
						levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + " " + m_level;
						Extensions.SetUISpriteNameUsingXmlId(recommendationsIcon, name, false);
						if (m_level - 1 < maxLevel)
						{
							WinMgr.GetInstance().CloseUIs();
							if (m_level > 0)
							{
								// An upgrading building is offered buy-through on the current
								// upgrade; an idle one opens its upgrade window.
								if (building.IsUpgrading())
								{
									CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
									Util.CenterCameraOnIsoPosition(building.isobody.position, () =>
									{
										if (building.CanBuyThrough())
										{
											building.DoBuyThrough();
										}
										else
										{
											WinMgr.GetInstance().NotEnoughCrowns();
										}
									});
								}
								else
								{
									WinMgr.GetInstance().ShowUpgradeWin(building);
								}
								m_level += 1;
							}
							else
							{
								CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
								Util.CenterCameraOnIsoPosition(building.isobody.position, () =>
								{
									if (building.CanBuyThrough())
									{
										building.DoBuyThrough();
									}
									else
									{
										WinMgr.GetInstance().NotEnoughCrowns();
									}
								});
							}
						}
					}
					else
					{
						// With no building of this tag on the base, the market opens on a category
						// chosen from the entity's config tags. Defenses that are not walls go to
						// defenses, wonders to wonders, and any military-type tag to army;
						// everything else goes to economy.
						TagConfig tagConfig = EntityConfig.Get(tag).tagConfig;
						WinMgr.GetInstance().ShowMarket();
						if (tagConfig.tags.Contains((ushort)TagEnum.defense) && !tagConfig.tags.Contains((ushort)TagEnum.wall))
						{
							WinMgr.GetInstance().marketWin.SetCategory("defenses");
						}
						else if (tagConfig.tags.Contains((ushort)TagEnum.wonder))
						{
							WinMgr.GetInstance().marketWin.SetCategory("wonders");
						}
						else if (tagConfig.tags.Contains((ushort)TagEnum.barracks) || tagConfig.tags.Contains((ushort)TagEnum.army_camp) || tagConfig.tags.Contains((ushort)TagEnum.factory) || tagConfig.tags.Contains((ushort)TagEnum.airfield) || tagConfig.tags.Contains((ushort)TagEnum.military))
						{
							WinMgr.GetInstance().marketWin.SetCategory("army");
						}
						else
						{
							WinMgr.GetInstance().marketWin.SetCategory("economy");
						}
						WinMgr.GetInstance().marketWin.ShowSlots(true);
						m_level += 1;
					}
				}
				Analytics.GetEvent<EventEvent>(null).RecommendedGearClick(m_tag);
			};
			UIEventListener listener = UIEventListener.Get(gameObject);
			listener.onClick += onClickDelegate;
		}
		else
		{
			recommendationsLabel.text = EntityConfig.Get(tag).GetDisplayName(null);
			levelLabel.text = string.Empty;
			Extensions.SetUISpriteNameUsingXmlId(recommendationsIcon, name, false);
			// House and forest_template slots show a fixed name and icon with no level; the click
			// depends on which of the two the tag is.
			onClickDelegate = go =>
			{
				if (tag == TagEnum.house)
				{
					// Houses are capped by the house max stat; when the count of entities with
					// this tag reaches it, a limit message is shown instead of the market.
					System.Int32 houseLimit = Main.GetInstance().pm.GetTotalMaxStat(tag);
					if (Main.GetInstance().tagQuery.Get(Tag.GetTagFromString(m_tag)).Count >= houseLimit)
					{
						GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_object_limit"));
					}
					else
					{
						WinMgr.GetInstance().ShowMarket();
						WinMgr.GetInstance().marketWin.SetCategory("economy");
						WinMgr.GetInstance().marketWin.ShowSlots(true);
					}
				}
				else
				{
					// Expansions: the purchase count and age limit are read from the first
					// expansion entity, so at least one expansion must exist. Once the purchased
					// count reaches the limit for the current age, only a message is shown.
					System.Collections.Generic.List<EntityController> expansions = Main.GetInstance().tagQuery.Get(TagEnum.expansion);
					if (expansions[0].pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED) >= expansions[0].GetAgeLimit(Main.GetInstance().pm.GetAge()))
					{
						GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_object_limit"));
					}
					else
					{
						System.Boolean clearingFound = false;
						// An expansion already being cleared takes priority and is offered
						// buy-through; only the first such expansion is used.
						foreach (EntityController expansion in expansions)
						{
							if (expansion.IsBeingCleared())
							{
								WinMgr.GetInstance().CloseUIs();
								CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
								EntityController clearing = expansion;
								Util.CenterCameraOnIsoPosition(clearing.isobody.position, () =>
								{
									if (clearing.CanBuyThrough())
									{
										clearing.DoBuyThrough();
									}
									else
									{
										WinMgr.GetInstance().NotEnoughCrowns();
									}
								});
								clearingFound = true;
								break;
							}
						}
						if (!clearingFound)
						{
							// With nothing being cleared, the camera moves to the first expansion
							// that is not blocked and opens its clear window; if every one is
							// blocked, nothing opens.
							foreach (EntityController expansion in expansions)
							{
								if (!expansion.IsBlocked())
								{
									WinMgr.GetInstance().CloseUIs();
									CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
									EntityController free = expansion;
									Util.CenterCameraOnIsoPosition(free.isobody.position, () => WinMgr.GetInstance().ShowClearExpansionWin(free));
									break;
								}
							}
						}
					}
				}
				Analytics.GetEvent<EventEvent>(null).RecommendedGearClick(m_tag);
			};
			UIEventListener listener = UIEventListener.Get(gameObject);
			listener.onClick += onClickDelegate;
		}
	}

	/// <summary>
	/// Removes the handler stored by the last Init from this GameObject's listener; if Init never
	/// subscribed one, nothing happens.
	/// </summary>
	public void Reset()
	{
		if (__Hitfix0_Reset != null)
		{
			__Hitfix0_Reset.Invoke(this);
			return;
		}
		if (onClickDelegate != null)
		{
			UIEventListener listener = UIEventListener.Get(gameObject);
			listener.onClick -= onClickDelegate;
		}
	}

	/// <summary>
	/// Troop research is unavailable for an unlocked troop already at max level and for a locked
	/// general. Otherwise the gating building level from GetReqBuildingLevel must reach the
	/// blacksmith requirement, which is 0 for tags absent from the troop config. Example: armory 6
	/// against a requirement of 7 returns false.
	/// </summary>
	private System.Boolean TroopResearchAvailable(TagEnum tag)
	{
		if (__Hitfix0_TroopResearchAvailable != null)
		{
			return __Hitfix0_TroopResearchAvailable.Invoke(this, tag);
		}
		if (Main.GetInstance().pm.IsTroopUnlocked(tag) && TroopConfig.UnitAtMaxLevel(tag))
		{
			return false;
		}
		if (GlobalVars.generalTypes.Contains(tag) && !Main.GetInstance().pm.IsTroopUnlocked(tag))
		{
			return false;
		}
		System.Int32 requiredLevel = 0;
		if (Main.gameConfig.troops.ContainsKey(tag))
		{
			requiredLevel = Util.GetBlacksmithRequirement(tag);
		}
		return GetReqBuildingLevel(tag) >= requiredLevel;
	}

	/// <summary>
	/// Refreshes an Upgrade slot after levels change. All three run in this order, each writing the
	/// same label and icon widgets. The building pass excludes troops and spells, but a tag that is
	/// both a troop and a spell would end with the spell's text.
	/// </summary>
	public void UpdateUI()
	{
		if (__Hitfix0_UpdateUI != null)
		{
			__Hitfix0_UpdateUI.Invoke(this);
			return;
		}
		UpdateUI_Troop();
		UpdateUI_Spells();
		UpdateUI_Building();
	}

	/// <summary>
	/// Recomputes the building slot's label, icon and next level using the same cap and clamp as
	/// the click handler. The icon uses the tag's string name, while the level stat uses the
	/// GameObject name.
	/// </summary>
	private void UpdateUI_Building()
	{
		if (__Hitfix0_UpdateUI_Building != null)
		{
			__Hitfix0_UpdateUI_Building.Invoke(this);
			return;
		}
		if (m_suggestType == EventConfig.SuggestedType.Upgrade)
		{
			TagEnum tag = Tag.GetTagFromString(m_tag);
			SpellConfig spell = SpellConfig.Get(tag);
			System.String tagName = Tag.GetStringFromTag(tag);
			if (!Main.gameConfig.troops.ContainsKey(tag) && spell == null && tag != TagEnum.house && tag != TagEnum.forest_template)
			{
				TagEnum levelStat = Tag.GetTagFromString("LEVEL_" + name.ToUpper());
				EntityController building = GetNonMaxLevelBuilding(tag);
				if (building == null)
				{
					building = GetHighestLevelBuilding(tag);
				}
				System.Int32 maxLevel = Main.GetInstance().pm.GetTotalMaxStat(levelStat);
				if (building != null)
				{
					// The existing building's display name is used when one is found; otherwise
					// the label falls back to the entity config name with the level from
					// GetHighestBuildingLevel, which is 0 when none exist, giving level 1.
					m_level = UnityEngine.Mathf.Min(building.GetLevel(), maxLevel);
					m_level = UnityEngine.Mathf.Clamp(m_level + 1, 1, maxLevel);
					recommendationsLabel.text = building.GetDisplayName();
					levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + " " + m_level;
					Extensions.SetUISpriteNameUsingXmlId(recommendationsIcon, tagName, false);
				}
				else
				{
					m_level = UnityEngine.Mathf.Min(GetHighestBuildingLevel(tag), maxLevel);
					m_level = UnityEngine.Mathf.Clamp(m_level + 1, 1, maxLevel);
					recommendationsLabel.text = EntityConfig.Get(tag).GetDisplayName(null);
					levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + " " + m_level;
					Extensions.SetUISpriteNameUsingXmlId(recommendationsIcon, tagName, false);
				}
			}
		}
	}

	/// <summary>
	/// Same spell level rule as InitUpgrade, current plus one capped at max, so the shown level
	/// stays in step after research.
	/// </summary>
	private void UpdateUI_Spells()
	{
		if (__Hitfix0_UpdateUI_Spells != null)
		{
			__Hitfix0_UpdateUI_Spells.Invoke(this);
			return;
		}
		if (m_suggestType == EventConfig.SuggestedType.Upgrade)
		{
			TagEnum tag = Tag.GetTagFromString(m_tag);
			SpellConfig spell = SpellConfig.Get(tag);
			if (spell != null)
			{
				System.Int32 spellLevel = SpellMgr.instance.GetSpellLevel(tag);
				System.Int32 maxLevel = spell.GetMaxLevel();
				m_level = UnityEngine.Mathf.Min(spellLevel + 1, maxLevel);
				System.String spriteName = Util.GetSpellSpriteName(tag, m_level);
				Extensions.SetUISpriteNameUsingXmlId(recommendationsIcon, spriteName, false);
				recommendationsLabel.text = spell.GetDisplayName();
				levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + " " + m_level;
			}
		}
	}

	/// <summary>
	/// Same troop level rule as InitUpgrade, next level capped at max, with the level-specific
	/// display name for the player's nation and no level text.
	/// </summary>
	private void UpdateUI_Troop()
	{
		if (__Hitfix0_UpdateUI_Troop != null)
		{
			__Hitfix0_UpdateUI_Troop.Invoke(this);
			return;
		}
		if (m_suggestType == EventConfig.SuggestedType.Upgrade)
		{
			TagEnum tag = Tag.GetTagFromString(m_tag);
			if (Main.gameConfig.troops.ContainsKey(tag))
			{
				System.Int32 nextLevel = TroopConfig.GetNextlevel(tag);
				System.Int32 maxLevel = TroopConfig.GetMaxLevel(tag);
				m_level = UnityEngine.Mathf.Min(nextLevel, maxLevel);
				System.String spriteName = Util.GetUnitSpriteName(tag, m_level, string.Empty);
				Extensions.SetUISpriteNameUsingXmlId(recommendationsIcon, spriteName, false);
				recommendationsLabel.text = TroopConfig.GetLevelConfig(tag, Main.GetInstance().pm.GetNation(), m_level).GetDisplayName();
				levelLabel.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Blessing click handler. If an entity with the blessing's tag already exists, it only shows
	/// the already-active message. Otherwise it routes through the temple: the trade window when
	/// the temple is built and idle, buy-through when it is not, and the economy market when there
	/// is no temple. Analytics is logged in every case.
	/// </summary>
	private void bla(UnityEngine.GameObject go)
	{
		if (__Hitfix0_bla != null)
		{
			__Hitfix0_bla.Invoke(this, go);
			return;
		}
		if (Main.GetInstance().tagQuery.GetOne(Tag.GetTagFromString(m_tag)) != null)
		{
			GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("blessing_already_active"));
		}
		else
		{
			WinMgr.GetInstance().CloseUIs();
			EntityController temple = Main.GetInstance().tagQuery.GetOne(TagEnum.temple);
			if (temple != null)
			{
				if (temple.GetLevel() > 0 && !temple.IsUpgrading())
				{
					WinMgr.GetInstance().ShowTradeWin(temple);
				}
				else
				{
					CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
					Util.CenterCameraOnIsoPosition(temple.isobody.position, () =>
					{
						if (temple.CanBuyThrough())
						{
							temple.DoBuyThrough();
						}
						else
						{
							WinMgr.GetInstance().NotEnoughCrowns();
						}
					});
				}
			}
			else
			{
				WinMgr.GetInstance().ShowMarket();
				WinMgr.GetInstance().marketWin.SetCategory("economy");
				WinMgr.GetInstance().marketWin.ShowSlots(true);
			}
		}
		Analytics.GetEvent<EventEvent>(null).RecommendedGearClick(m_tag);
	}
}
