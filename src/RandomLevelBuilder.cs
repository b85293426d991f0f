/*
 * Generates randomized level layouts from configuration. For each level in a chosen range it loads
 * a shell map whose suffix is picked from the enabled "a", "b" and "c" options, then creates
 * buildings, debris and traps and places them into the map's tagged slot entities. RandomizeLevels
 * drives the whole run as a coroutine, calling the per-level steps in a fixed order and keeping
 * per-run state in dictionaries keyed by MongolLevelConfig. MarbleBag objects decide which levels
 * get a protected TC layout and which get a variant. Variants then replace or re-level buildings,
 * khan generals and map rewards are set on the player model, and a summary line is logged for each
 * level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The toggle handlers and the input helpers write the settings fields below. RandomizeLevels and
/// its helpers read them during a run, and bIsBuildingLevels stops the UI buttons from starting a
/// second run while one is still active.
/// </summary>
public class RandomLevelBuilder : MonoBehaviour 
{
	//MAIN--------------------
	public Main main;
	public Terminal terminal;
	public TerminalHelper terminalHelper;
	public GameObject closeButton;
	public GameObject buildButton;

	/// <summary>
	/// Each tween shows the state of one toggle. PlayForward is used when the flag is on and
	/// PlayReverse when it is off, so the visuals stay in step with the bool fields.
	/// </summary>
	public UITweener variantMarblesTween;
	public UITweener saveLevelsTween;
	public UITweener clearSlotsTween;
	public UITweener showProtectionRangeTween;
	public UITweener useAShellsTween;
	public UITweener useBShellsTween;
	public UITweener useCShellsTween;

	/// <summary>
	/// The Set* input helpers parse the text of these labels with Convert.ToInt32, and Start fills
	/// them with the default values.
	/// </summary>
	public UILabel startingLevelInput;
	public UILabel endingLevelInput;
	public UILabel numVariantsInput;
	public UILabel forceVariantInput;
	public UILabel variantsPerBagInput;
	public UILabel levelsPerBagInput;
	public UILabel numProtectedTCInput;
	public UILabel numLevelsForTCInput;

	/// <summary>
	/// Flipped by the On*Click handlers. The shell flags feed ChooseShellSuffixes, and the other
	/// flags pick optional steps inside RandomizeLevels.
	/// </summary>
	bool m_saveLevels;
	bool m_useMarblesForVariants;
	bool m_showProtectionRange;
	bool m_clearSlotsBeforeSave;
	bool m_useAShells;
	bool m_useBShells;
	bool m_useCShells;
	int m_startingLevel;
	int m_endingLevel;
	int m_numOfVariants;
	/// <summary>
	/// -1 means no forced variant. Any other value is used as a one-based index into
	/// config.mongolLevelVariants, so 3 selects the element at index 2.
	/// </summary>
	int m_forcedVariant;
	/// <summary>
	/// Lucky-marble count and bag size for the variant bag that SelectLevelVariantCombos uses when
	/// m_useMarblesForVariants is on.
	/// </summary>
	int m_numVariantsInVariantBag;
	int m_numLevelsInVariantBag;
	/// <summary>
	/// Lucky-marble count and bag size for the bag that decides, level by level, whether the TC is
	/// protected. A protected count of zero or less turns protection off for every level.
	/// </summary>
	int m_numProtectedInTownCenterBag;
	int m_numLevelsInTownCenterBag;

	/// <summary>
	/// Four protection radii chosen by level bracket in SetTowncenterProtectionRange: levels 1-3,
	/// 4-6, 7-9 and all others.
	/// </summary>
	float[] TCProtectionRange;
	/// <summary>
	/// Written by SetTowncenterProtectionRange before AddBuildingsAndTraps runs, which reads it as
	/// the radius of the iso-area queries around the mongol_camp entity.
	/// </summary>
	float currentTCProtectionRange;
	RandomLevelBuilderConfig config;
	List<MongolLevelConfig> m_levelConfigs;
	List<RandomBuildingConfig> m_size3Buildings;
	List<RandomBuildingConfig> m_size2Buildings;
	List<RandomBuildingConfig> m_size1Buildings;
	/// <summary>
	/// Per-run results, created again at the start of each RandomizeLevels. They are keyed by the
	/// level config object, and because they are filled with Add, a second entry for the same level
	/// throws an ArgumentException.
	/// </summary>
	Dictionary<MongolLevelConfig, MongolVariantConfig> m_selectedLevelVariantCombos;
	Dictionary<MongolLevelConfig, bool> m_TCProtectionData;
	Dictionary<MongolLevelConfig, string> m_shellVariantData;
	/// <summary>
	/// Created once per run and refilled whenever it reports empty, so protection decisions carry
	/// on across consecutive levels instead of restarting for each level.
	/// </summary>
	MarbleBag m_TCProtectionBag;
	/// <summary>
	/// The protection decision for the current level, set in the main loop and read by
	/// AddBuildingsAndTraps to choose between a fully random layout and the near/far split.
	/// </summary>
	bool bProtectTownCenter;
	/// <summary>
	/// Set true only after every input check in RandomizeLevels has passed, and set false once the
	/// dump loop finishes.
	/// </summary>
	bool bIsBuildingLevels;
	/// <summary>
	/// Filled by ChooseShellSuffixes at the start of each run. It is never empty afterwards,
	/// because "a" is added when no suffix is enabled.
	/// </summary>
	List<string> m_shellSuffixes;

	/// <summary>
	/// Field initializers for a MonoBehaviour. currentTCProtectionRange starts at 7.0, which
	/// matches TCProtectionRange[1], until the first level sets it.
	/// </summary>
	public RandomLevelBuilder()
	{
		TCProtectionRange = new float[] {5.0f, 7.0f, 9.0f, 10.0f};
		currentTCProtectionRange = 7.0f;
	}

	#region SETUP 

	/// <summary>
	/// Wires up the buttons, sets every option to its default, starts the matching tweens and
	/// copies the numeric defaults into the input labels. The Set* helpers read those labels, so
	/// fields and labels start out agreeing.
	/// </summary>
	public void Start()
	{
		main = Main.GetInstance();
		config = Main.gameConfig.randomLevelBuilder;
		terminalHelper = main.terminalHelper;

		//UI EVENTS
		UIEventListener listener = UIEventListener.Get(closeButton);
		// Closing the builder is refused while a run is active, so the window cannot be toggled
		// away in the middle of the coroutine.
		listener.onClick += delegate(GameObject go)
		{
			if(!bIsBuildingLevels)
				WinMgr.GetInstance().ToggleLevelBuilder();
			else
				DBG.Log("Building levels, please wait.", DBG.LogSeverity.WARN);
		};

		listener = UIEventListener.Get(buildButton);
		// Starts the coroutine by its string name, so renaming RandomizeLevels would silently
		// break this button.
		listener.onClick += delegate(GameObject go)
		{
			if(!bIsBuildingLevels)
				StartCoroutine("RandomizeLevels");
			else
				DBG.Log("Building levels, please wait.", DBG.LogSeverity.WARN);
		};

		// All three shell suffixes, saving, marble-based variant selection and slot clearing
		// default to on, and each of them gets a forward tween so the UI shows it as enabled.
		m_useAShells = true;
		m_useBShells = true;
		m_useCShells = true;
		m_saveLevels = true;
		m_useMarblesForVariants = true;
		m_clearSlotsBeforeSave = true;
		bIsBuildingLevels = false;

		useAShellsTween.PlayForward();
		useBShellsTween.PlayForward();
		useCShellsTween.PlayForward();
		saveLevelsTween.PlayForward();
		variantMarblesTween.PlayForward();
		clearSlotsTween.PlayForward();

		// Defaults: no forced variant (-1), a single-level range of 1 to 1, zero variants, and a
		// TC bag that protects 1 level in each group of 3.
		m_showProtectionRange = false;
		bProtectTownCenter = true;
		m_numVariantsInVariantBag = 1;
		m_numLevelsInVariantBag = 2;
		m_forcedVariant = -1;
		m_startingLevel = 1;
		m_endingLevel = 1;
		m_numOfVariants = 0;
		m_numProtectedInTownCenterBag = 1;
		m_numLevelsInTownCenterBag = 3;

		m_shellSuffixes = new List<string>();

		// The numeric defaults are written into the labels so that a later Set* call parses the
		// same value before the user edits anything.
		startingLevelInput.text = System.Convert.ToString(m_startingLevel);
		endingLevelInput.text = System.Convert.ToString(m_endingLevel);
		numVariantsInput.text = System.Convert.ToString(m_numOfVariants);
		forceVariantInput.text = System.Convert.ToString(m_forcedVariant);
		variantsPerBagInput.text = System.Convert.ToString(m_numVariantsInVariantBag);
		levelsPerBagInput.text = System.Convert.ToString(m_numLevelsInVariantBag);
		numProtectedTCInput.text = System.Convert.ToString(m_numProtectedInTownCenterBag);
		numLevelsForTCInput.text = System.Convert.ToString(m_numLevelsInTownCenterBag);
	}

	/// <summary>
	/// Each toggle handler follows the same pattern: flip the flag, clear the current input
	/// selection, then play the tween forward when the flag is on and in reverse when it is off.
	/// </summary>
	public void OnSaveLevelsClick()
	{
		m_saveLevels = !m_saveLevels;
		// Calls DoUnselect(false) on the input handler before the tween plays.
		Main.GetInstance().inputHandler.DoUnselect(false);
		if(m_saveLevels)
		{
			saveLevelsTween.PlayForward();
		}
		else
		{
			saveLevelsTween.PlayReverse();
		}
	}

	/// <summary>
	/// When this is off, SelectLevelVariantCombos picks random levels in a retry loop instead of
	/// walking the levels in order with a MarbleBag.
	/// </summary>
	public void OnUseVariantMarblesClick()
	{
		m_useMarblesForVariants = !m_useMarblesForVariants;
		Main.GetInstance().inputHandler.DoUnselect(false);
		if(m_useMarblesForVariants)
		{
			variantMarblesTween.PlayForward();
		}
		else
		{
			variantMarblesTween.PlayReverse();
		}
	}

	/// <summary>
	/// When this is on, RandomizeLevels removes every hiddenObject entity after placement and
	/// before the save step.
	/// </summary>
	public void OnClearSlotsClick()
	{
		m_clearSlotsBeforeSave = !m_clearSlotsBeforeSave;
		Main.GetInstance().inputHandler.DoUnselect(false);
		if(m_clearSlotsBeforeSave)
		{
			clearSlotsTween.PlayForward();
		}
		else
		{
			clearSlotsTween.PlayReverse();
		}
	}

	/// <summary>
	/// Only has an effect on protected-TC levels, where slots inside the radius are tinted blue and
	/// those outside it green.
	/// </summary>
	public void OnShowProtectionRangeClick()
	{
		m_showProtectionRange = !m_showProtectionRange;
		Main.GetInstance().inputHandler.DoUnselect(false);
		if(m_showProtectionRange)
		{
			showProtectionRangeTween.PlayForward();
		}
		else
		{
			showProtectionRangeTween.PlayReverse();
		}
	}

	/// <summary>
	/// The shell toggles are read by ChooseShellSuffixes only when the next run starts, so changing
	/// them during a run does not affect that run.
	/// </summary>
	public void OnUseAShellsClick()
	{
		m_useAShells = !m_useAShells;
		Main.GetInstance().inputHandler.DoUnselect(false);
		if(m_useAShells)
		{
			useAShellsTween.PlayForward();
		}
		else
		{
			useAShellsTween.PlayReverse();
		}
	}

	public void OnUseBShellsClick()
	{
		m_useBShells = !m_useBShells;
		Main.GetInstance().inputHandler.DoUnselect(false);
		if(m_useBShells)
		{
			useBShellsTween.PlayForward();
		}
		else
		{
			useBShellsTween.PlayReverse();
		}
	}

	public void OnUseCShellsClick()
	{
		m_useCShells = !m_useCShells;
		Main.GetInstance().inputHandler.DoUnselect(false);
		if(m_useCShells)
		{
			useCShellsTween.PlayForward();
		}
		else
		{
			useCShellsTween.PlayReverse();
		}
	}

	/// <summary>
	/// Brings a building to a target level. A level of zero or less, or a building that is not
	/// upgradable, leaves the building untouched. Roads are set directly. Other buildings below the
	/// target are raised with repeated LevelUp calls, and buildings at or above it go through
	/// SetLevel.
	/// </summary>
	private void SetBuildingLevel(EntityController building, int level)
	{
		if(level > 0 && building.IsUpgradable())
		{
			if(building.HasTag(TagEnum.road))
			{
				building.SetLevel(level);
			}
            else if(building.GetLevel() < level)

            {
				// Steps from the current level up to the target one call at a time. For example,
				// current level 2 and target 5 gives three LevelUp calls.
				for(int i = building.GetLevel(); i < level; ++i)
				{
					building.LevelUp();
				}
            }
			else
			{
				// Reached when the building is already at or above the target, so this branch can
				// lower a building as well as leave it where it is.
				building.SetLevel(level);
			}
			// Refreshes the visuals after any of the three paths above has changed the level.
			building.UpdateDisplay();
		}
	}

	#endregion

	#region LEVEL SETUP CODE

	/// <summary>
	/// Runs the whole build. It checks the inputs first, then for each level picks TC protection
	/// and a shell, loads it, waits for the load to finish and, if the slot counts fit, runs the
	/// placement, variant, khan, resource, clear and save steps in order. Finally it logs a
	/// per-level summary.
	/// </summary>
	private IEnumerator RandomizeLevels()
	{
        {
            // Per-run state is rebuilt before the checks, so even a run that is rejected leaves
            // these dictionaries empty.
            m_TCProtectionData = new Dictionary<MongolLevelConfig, bool>();
            m_shellVariantData = new Dictionary<MongolLevelConfig, string>();
            m_selectedLevelVariantCombos = new Dictionary<MongolLevelConfig, MongolVariantConfig>();
            // Configured from the current UI values, and configured again from them whenever the
            // bag is refilled in the loop below.
            m_TCProtectionBag = new MarbleBag();
            m_TCProtectionBag.SetBagSize(m_numLevelsInTownCenterBag);
            m_TCProtectionBag.SetNumLuckyMarbles(m_numProtectedInTownCenterBag);

            //setup data for levels
            ChooseShellSuffixes();

            // The checks are nested so that each failure logs its own message and ends the
            // coroutine without setting bIsBuildingLevels.
            if(m_startingLevel != 0 && m_endingLevel != 0)
            {
                if(m_startingLevel <= m_endingLevel)
                {
                    // The number of variants may be zero, which means no variants, and may not
                    // exceed the number of configured variants. Each selected level receives a
                    // distinct variant.
                    if(m_numOfVariants >= 0 && m_numOfVariants <= config.mongolLevelVariants.Count)
                    {
                        // A range of a single level can take at most one variant. A real range
                        // such as 2 to 4 accepts any count that passed the previous check.
                        if(m_startingLevel != m_endingLevel || (m_startingLevel == m_endingLevel && m_numOfVariants <= 1))
                        {
                            // Set only here, after every check has passed, so the close and build
                            // buttons stay usable when the input was rejected.
                            bIsBuildingLevels = true;

                            // m_levelConfigs must exist before SelectLevelVariantCombos runs,
                            // because that method reads it directly in marble mode.
                            InitConfigsForSelectedLevels();

                            // Variants for the whole range are chosen before any level is built.
                            // The forced-variant branch below can still override the choice for
                            // each level.
                            SelectLevelVariantCombos(m_levelConfigs);

                            //for each level apply its variant, if any
                            for(int i = 0; i < m_levelConfigs.Count; ++i)
                            {
                                MongolLevelConfig level = m_levelConfigs[i];

                                // With a protected count greater than zero, each level draws from
                                // the shared bag. For example, with 1 protected in a bag of 3,
                                // roughly one level in every three gets the protected layout.
                                if(m_numProtectedInTownCenterBag > 0)
                                {
                                    // The bag is refilled only once it reports empty, so its state
                                    // carries over from one level to the next.
                                    if(m_TCProtectionBag.IsBagEmpty())
                                    {
                                        m_TCProtectionBag.RefillBag();
                                        m_TCProtectionBag.SetBagSize(m_numLevelsInTownCenterBag);
                                        m_TCProtectionBag.SetNumLuckyMarbles(m_numProtectedInTownCenterBag);
                                    }

                                    // The result is stored in the shared field that
                                    // AddBuildingsAndTraps reads for this level.
                                    bProtectTownCenter = m_TCProtectionBag.CheckForLuckymarble();
                                }
                                else
                                {
                                    // With zero or a negative protected count, every level uses
                                    // the fully random layout.
                                    bProtectTownCenter = false;
                                }

                                // The decision is recorded before the slot check, so it appears in
                                // the final summary even for a level that is skipped later.
                                m_TCProtectionData.Add(level, bProtectTownCenter);

                                // Also records the chosen suffix in m_shellVariantData for the
                                // summary.
                                string fileName = GetRandomShellFileName(level);

                                //Load the level
                                LoadFile(fileName);

                                //Wait until we are finished loading the file
                                while(GlobalVars.isLoadingFromFile)
                                    yield return null;

                                // If the shell's slot counts cannot hold the configured maxima,
                                // this level gets no placement, variant or save step, and the loop
                                // moves on to the next level.
                                if(!IsLevelSlotCountGood(level))
                                {
                                    Debug.Log(fileName + " needs more SLOTS! Check log for details.");
                                }
                                else
                                {
                                    //get all the BUT-, BU-, and B-specified buildings for the level, then add them
                                    yield return StartCoroutine(InitBuildingLists(level.levelBuildings));

									// Must run before AddBuildingsAndTraps, because placement
									// reads currentTCProtectionRange for the near/far split.
									yield return StartCoroutine(SetTowncenterProtectionRange(level));

									// Places the camp, the khan, 3x3 and 2x2 buildings, debris and
									// traps. It needs the size lists that InitBuildingLists has
									// just filled.
									yield return StartCoroutine(AddBuildingsAndTraps(level));

									// Runs after placement and before any variant is applied.
									yield return StartCoroutine(SetWallAndGateLevels(level));

                                    //if forced variant, then just select this variant for ALL levels
                                    if(m_forcedVariant != -1)
                                    {
                                        // The selection map is cleared on every level when a
                                        // variant is forced, so it holds only the current level's
                                        // forced variant. The index is one-based, so forced
                                        // variant 1 maps to element 0.
                                        m_selectedLevelVariantCombos.Clear();
                                        MongolVariantConfig variant = config.mongolLevelVariants[m_forcedVariant - 1];
                                        m_selectedLevelVariantCombos.Add(level, variant);
                                    }

                                    //apply the variant to the level
                                    if(m_selectedLevelVariantCombos.ContainsKey(level))
									{
                                        // Runs only when the map holds an entry for this level, so
                                        // levels that did not receive a variant keep their
                                        // generated layout.
                                        yield return StartCoroutine(ApplyVariant(level));
									}

									// Runs only for levels whose config sets hasKhan.
									if(level.hasKhan)
									{
										yield return StartCoroutine(SetKhanLevel(level));
									}

									// Reads the campaign dot that matches this level and writes
									// its rewards into the player model before the save step.
									yield return StartCoroutine(SetMapResources(level));

                                    // Slot clearing happens after every placement and variant
                                    // step, because those steps still need the slot entities to
                                    // find positions.
                                    if(m_clearSlotsBeforeSave)
                                    {
                                        yield return StartCoroutine(ClearAllBuildingSlots());
                                    }

                                    // The final per-level step. It is skipped when saving is
                                    // toggled off.
                                    if(m_saveLevels)
                                    {
                                        yield return StartCoroutine(SaveFile(level.mapFile));
                                    }

                                    DBG.Log("Finished with level #" + level.level, DBG.LogSeverity.INFO);
                                }
                            }

                            //dump variant data
                            for(int i = 0; i < m_levelConfigs.Count; ++i)
                            {
                                // Builds one summary line per level from the three dictionaries.
                                // Levels that were skipped after the slot check still have a
                                // protection and shell entry but no variant.
                                bool bProtectedTC = false;
                                string sLayoutStyle = string.Empty;
                                MongolVariantConfig varConf = new MongolVariantConfig();
                                // TryGetValue sets its out value to the type's default when the
                                // key is missing, so the placeholder MongolVariantConfig above is
                                // replaced with null and the level is reported as "No variant".
                                m_TCProtectionData.TryGetValue(m_levelConfigs[i], out bProtectedTC);
                                m_selectedLevelVariantCombos.TryGetValue(m_levelConfigs[i], out varConf);
                                string shell;
                                m_shellVariantData.TryGetValue(m_levelConfigs[i], out shell);

                                string selectedVariant;
                                if(varConf != null)
                                {
                                    selectedVariant = varConf.number.ToString();
                                }
                                else
                                {
                                    selectedVariant = "No variant";
                                }

                                if(bProtectedTC)
                                {
                                    sLayoutStyle = "Protected TC";
                                }
                                else
                                {
                                    sLayoutStyle = "Random layout";
                                }

                                DBG.Log("LEVEL: " + m_levelConfigs[i].level + ",Shell: " + shell + ", " + sLayoutStyle + ", Selected Variant #: " + selectedVariant, DBG.LogSeverity.WARN);
                            }

                            // Cleared only on the success path. The rejected-input branches never
                            // set the flag.
                            bIsBuildingLevels = false;
                        }
                        else
                        {
                            DBG.Log("Only one level selected but more than one variant requested. Try again.", DBG.LogSeverity.ERROR);
                        }
                    }
                    else
                    {
                        DBG.Log("Incorrect number of variants requested. Try again.", DBG.LogSeverity.ERROR);
                    }
                }
                else
                {
                    DBG.Log("Starting level bigger than ending level. Try again.", DBG.LogSeverity.ERROR);
                }
            }
            else
            {
                DBG.Log("Starting or ending level is 0. Try again.", DBG.LogSeverity.ERROR);
            }
        }
	}

	/// <summary>
	/// Picks the protection radius from the level number. For example, level 5 falls in the 4-6
	/// bracket and gives TCProtectionRange[1] = 7.0, while level 12 gives 10.0.
	/// </summary>
	private IEnumerator SetTowncenterProtectionRange(MongolLevelConfig level)
	{
		if(level.level >= 1 && level.level <= 3)
		{
			currentTCProtectionRange = TCProtectionRange[0];
		}
        else if(level.level >= 4 && level.level <= 6)
		{
			currentTCProtectionRange = TCProtectionRange[1];
		}
        else if(level.level >= 7 && level.level <= 9)
		{
			currentTCProtectionRange = TCProtectionRange[2];
		}
        else
		{
			// Covers level 10 and above as well as any level number below 1.
			currentTCProtectionRange = TCProtectionRange[3];
		}

		//wait for one frame for the simulation to register the change, probably not necessary but might be needed
		yield return null;
	}

	/// <summary>
	/// Fills the loaded shell. The mongol_camp and, if present, the khan are placed first in the
	/// camp slots. The remaining 3x3 and 2x2 buildings and debris are then placed either uniformly
	/// or split by distance from the camp, and finally traps go into random points of the trap
	/// areas. Each slot is removed from its list once it is used.
	/// </summary>
	private IEnumerator AddBuildingsAndTraps(MongolLevelConfig level)
	{
		//get the slots we can build on first
		List<EntityController> mongolCampSlots = new List<EntityController>(Main.GetInstance().tagQuery.Get(TagEnum.mongol_campslot_3x3));
		// Filled only on the fully random path, where it pools the leftover camp slots with the
		// ordinary 3x3 slots.
		List<EntityController> buildingSlots_3x3 = new List<EntityController>();
		List<EntityController> buildingSlots_2x2 = new List<EntityController>(Main.GetInstance().tagQuery.Get(TagEnum.buildingslot_2x2));
		List<EntityController> trapAreas = new List<EntityController>(Main.GetInstance().tagQuery.Get(TagEnum.trap_area));
		// Makes sure only one khan config is placed even if the size-3 list contains several.
		bool khanAdded = false;

        //start with the must place buildings, which are all 3x3 but must not be randomly placed
        foreach(RandomBuildingConfig building in m_size3Buildings)
        {
            // Every mongol_camp config consumes camp slots here, so the camp is always placed
            // before any random 3x3 building can take those slots.
            if(building.buildingType == TagEnum.mongol_camp)
            {
                CreateNewBuilding(building, ref mongolCampSlots);
            }
            else if(level.hasKhan && !khanAdded)
            {
                // Only entries of type khan_building are placed here. Other 3x3 types are handled
                // later on whichever layout path is chosen.
                if(building.buildingType == TagEnum.khan_building)
                {
                    CreateNewBuilding(building, ref mongolCampSlots);
                    khanAdded = true;
                }
            }
        }

		// Flushes queued simulation additions so that the camp placed above is processed before
		// the layout branch queries it.
		Main.GetInstance().ProcessAddToSimulationQueueNow();

		// Fully random path: every remaining 3x3 slot is treated the same, regardless of how far
		// it is from the camp.
		if(!bProtectTownCenter)
		{
			DBG.Log("Fully random layout for level " + level.level, DBG.LogSeverity.INFO);
			// Camp slots that the camp and khan did not use join the general 3x3 pool.
			foreach(EntityController slot in mongolCampSlots)
			{
				buildingSlots_3x3.Add(slot);
			}

			foreach(EntityController slot in Main.GetInstance().tagQuery.Get(TagEnum.buildingslot_3x3))
			{
				buildingSlots_3x3.Add(slot);
			}

			// Non-debris 3x3 buildings go first, because debris takes every slot that is left.
			foreach(RandomBuildingConfig building in m_size3Buildings)
			{
				if(building.buildingType != TagEnum.mongol_camp && building.buildingType != TagEnum.khan_building && building.buildingType != TagEnum.debris_3x3)
				{
					CreateNewBuilding(building, ref buildingSlots_3x3);
				}
			}

			// Debris amount equals the remaining slot count, so after this step no 3x3 slots are
			// left in the pool.
			foreach(RandomBuildingConfig building in m_size3Buildings)
			{
				if(building.buildingType == TagEnum.debris_3x3)
				{
					CreateNewBuilding(building, ref buildingSlots_3x3);
				}
			}

			// Heavy towers and tents are the only non-debris 2x2 types placed. Any other 2x2
			// config is ignored here.
			foreach(RandomBuildingConfig building in m_size2Buildings)
			{
				if(building.buildingType == TagEnum.defender_tower_heavy)
				{
					CreateNewBuilding(building, ref buildingSlots_2x2);
				}
				else if(building.buildingType == TagEnum.mongol_tent)
				{
					CreateNewBuilding(building, ref buildingSlots_2x2);
				}
			}

			// As with 3x3 debris, this fills every 2x2 slot still free.
			foreach(RandomBuildingConfig building in m_size2Buildings)
			{
				if(building.buildingType == TagEnum.debris_2x2)
				{
					CreateNewBuilding(building, ref buildingSlots_2x2);
				}
			}
		}
		else
		{
			DBG.Log("Protecting TC on level " + level.level, DBG.LogSeverity.INFO);
			// The mongol_camp entity placed above is the centre for all the radius queries below.
			EntityController townCenter = Main.GetInstance().tagQuery.GetOne(TagEnum.mongol_camp);

			// Starts with every free 3x3 slot. Slots found inside the radius are then moved into
			// slotsNearTC.
			List<EntityController> slotsAwayFromTC = new List<EntityController>();
			foreach(EntityController slot in mongolCampSlots)
			{
				slotsAwayFromTC.Add(slot);
			}
			foreach(EntityController slot in Main.GetInstance().tagQuery.Get(TagEnum.buildingslot_3x3))
			{
				slotsAwayFromTC.Add(slot);
			}

			// Slots that are within currentTCProtectionRange of the camp and still free after the
			// camp and khan were placed.
			List<EntityController> slotsNearTC = new List<EntityController>();
			//find slots in protection radius around TC thats still in the slot list
			foreach(EntityController slot in Util.GetEntitiesInIsoAreaOfType(townCenter.isobody.position, currentTCProtectionRange, TagEnum.mongol_campslot_3x3))
			{
				// The Contains check skips slots already used by the camp or khan, which are no
				// longer in slotsAwayFromTC.
				if(slotsAwayFromTC.Contains(slot))
				{
					slotsNearTC.Add(slot);
					slotsAwayFromTC.Remove(slot);
				}
			}
			// Each iso-area query is followed by ReleaseLastList before the next query, so the
			// returned list must not be kept after this point.
			Main.GetInstance().GetWorld().ReleaseLastList();

			foreach(EntityController slot in Util.GetEntitiesInIsoAreaOfType(townCenter.isobody.position, currentTCProtectionRange, TagEnum.buildingslot_3x3))
			{
				if(slotsAwayFromTC.Contains(slot))
				{
					slotsNearTC.Add(slot);
					slotsAwayFromTC.Remove(slot);
				}
			}
			Main.GetInstance().GetWorld().ReleaseLastList();

			// Debug view only: near slots are tinted blue and far slots green.
			if(m_showProtectionRange)
			{
				//tint the slots
				foreach(EntityController slot in slotsNearTC)
				{
					slot.display.StartTintMode(Color.blue);
				}
				foreach(EntityController slot in slotsAwayFromTC)
				{
					slot.display.StartTintMode(Color.green);
				}
			}

			//shuffle the building list
			ShuffleAndPlaceSize3Buildings(ref slotsNearTC, ref slotsAwayFromTC);

			//place the debris on a random spot near or far
			foreach(RandomBuildingConfig building in m_size3Buildings)
			{
				// Debris uses both lists without staggering: it fills the near slots first, then
				// the far ones, until none are left.
				if(building.buildingType == TagEnum.debris_3x3)
				{
					CreateNewBuilding(building, ref slotsNearTC, ref slotsAwayFromTC, false);
				}
			}

			//re-initialize the 2x2 slots
			slotsAwayFromTC.Clear();
			// The 3x3 lists are finished, so both lists are rebuilt from the 2x2 slots and split
			// again by the same radius.
			slotsAwayFromTC = new List<EntityController>(Main.GetInstance().tagQuery.Get(TagEnum.buildingslot_2x2));
			slotsNearTC.Clear();

			//mark slots for usage
			foreach(EntityController slot in Util.GetEntitiesInIsoAreaOfType(townCenter.isobody.position, currentTCProtectionRange, TagEnum.buildingslot_2x2))
			{
				if(slotsAwayFromTC.Contains(slot))
				{
					slotsNearTC.Add(slot);
					slotsAwayFromTC.Remove(slot);
				}
			}
			// Releases the list from the 2x2 radius query, in the same pairing as the two 3x3
			// queries above.
			main.GetWorld().ReleaseLastList();

			//place DTH
			foreach(RandomBuildingConfig building in m_size2Buildings)
			{
				// Heavy towers and tents alternate between near and far slots through the
				// placement bag inside CreateNewBuilding.
				if(building.buildingType == TagEnum.defender_tower_heavy)
				{
					CreateNewBuilding(building, ref slotsNearTC, ref slotsAwayFromTC, true);
				}
				else if(building.buildingType == TagEnum.mongol_tent)
				{
					CreateNewBuilding(building, ref slotsNearTC, ref slotsAwayFromTC, true);
				}
			}

			//place the debris on a random spot near or far
			foreach(RandomBuildingConfig building in m_size2Buildings)
			{
				// Takes every remaining 2x2 slot, near ones first.
				if(building.buildingType == TagEnum.debris_2x2)
				{
					CreateNewBuilding(building, ref slotsNearTC, ref slotsAwayFromTC, false);
				}
			}
		}

		//add 1x1's
		foreach(RandomBuildingConfig building in m_size1Buildings)
		{
			// Traps come from the size-1 list and are placed the same way on both layout paths.
			if(building.size == 1)
			{
				CreateNewTrap(building, ref trapAreas);
			}
		}
		
		// Flushes the additions queued by all the creations above before the coroutine yields.
		Main.GetInstance().ProcessAddToSimulationQueueNow();

		yield return null;
	}

    /// <summary>
    /// Looks up the variant selected for this level by scanning the map and hands the pair to the
    /// dispatcher overload. It then yields one frame.
    /// </summary>
    private IEnumerator ApplyVariant(MongolLevelConfig level)
    {
        KeyValuePair<MongolLevelConfig, MongolVariantConfig> varConfigs = new KeyValuePair<MongolLevelConfig, MongolVariantConfig>();
        foreach(KeyValuePair<MongolLevelConfig, MongolVariantConfig> kvp in m_selectedLevelVariantCombos)
        {
            if(kvp.Key == level)
            {
                varConfigs = kvp;
                DBG.Log("Applying variant #" + varConfigs.Value.number, DBG.LogSeverity.INFO);
                // Calls the synchronous overload with the same name, which switches on the variant
                // type.
                ApplyVariant(varConfigs);
                break;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Dispatches on the variant's type tag. Only variant_replace_buildings and
    /// variant_change_building_level are handled.
    /// </summary>
    private void ApplyVariant(KeyValuePair<MongolLevelConfig, MongolVariantConfig> configs)
    {
        TagEnum type = configs.Value.type;
        switch(type)
        {
            case TagEnum.variant_replace_buildings:
            {
                ReplaceBuildings(configs);
                break;
            }
            case TagEnum.variant_change_building_level:
            {
                ChangeBuildingLevel(configs);
                break;
			}
            // Any other type is logged as an error and the level stays unchanged.
            default:
            {
                DBG.Log(type + " tag not added to TagEnum. Can't process the variant for level " + configs.Key.level, DBG.LogSeverity.ERROR);
                break;
            }
        }
    }

	/// <summary>
	/// Assigns a general to every khan_building entity in the loaded map and sets that general's
	/// level on the player model. On level 20 the first khan gets the genghiskhan general and every
	/// later khan gets the ordinary one.
	/// </summary>
	private IEnumerator SetKhanLevel(MongolLevelConfig level)
	{
		//get the khan level
		List<EntityController> khanBuildingsInLevel = Main.GetInstance().tagQuery.Get(TagEnum.khan_building);
		// If the level has no khan config, this default config supplies the min and max khan
		// levels to GetRandomKhanLevel.
		RandomBuildingConfig khanBuilding = new RandomBuildingConfig();
		// The scan does not stop at the first match, so the last khan_building config in the list
		// is the one used.
		foreach(RandomBuildingConfig bldg in level.levelBuildings)
		{
			if(bldg.buildingType == TagEnum.khan_building)
			{
				khanBuilding = bldg;
			}
		}

		bool bSecondKhanActive = false;
		foreach(EntityController building in khanBuildingsInLevel)
		{
			// Drawn once per khan building, within the config's min and max khan level, with zero
			// raised to 1.
			int generalLevel = GetRandomKhanLevel(khanBuilding);
			TagEnum generalType;
			// Only level 20 mixes the two general types. The flag makes sure only the first khan
			// building processed receives genghiskhan.
			if(level.level == 20)
			{
				if(bSecondKhanActive)
				{
					generalType = TagEnum.general_mongol;
					building.SetActiveGeneral(generalType);
				}
				else
				{
					generalType = TagEnum.general_mongol_genghiskhan;
					building.SetActiveGeneral(generalType);
					bSecondKhanActive = true;
				}
			}
			else
			{
				generalType = TagEnum.general_mongol;
				building.SetActiveGeneral(generalType);
			}

			// The general's level is reset and then raised on every iteration, so when several
			// khans share general_mongol, the level drawn for the last one is what remains on the
			// player model.
			UpgradeGeneralLevelOnPlayerModel(generalType, generalLevel);
		}

		yield return null;
	}


	/// <summary>
	/// Finds the campaign dot whose id equals the level number, zeroes collectible types 1 to 6,
	/// saves the player model, then writes each recognised reward amount from the dot.
	/// </summary>
	private IEnumerator SetMapResources(MongolLevelConfig level)
	{
		//find the dot with the right level
		List<CampaignDotConfig> dots = CTWEventConfig.GetCTWEventConfig(TagEnum.mongol_invasion).campaignDots;
		CampaignDotConfig currentDot = null;

		// The loop does not break, so if several dots share the id, the last one wins.
		foreach(CampaignDotConfig dot in dots)
		{
			if(dot.id == level.level)
			{
				currentDot = dot;
			}
		}
		
		// With no matching dot the coroutine logs, yields one frame and ends without touching any
		// resources.
		if(currentDot == null)
		{
			DBG.Log("Mismatch between levels in mongol_invasion.xml and mongolSpecs.xml for level " + level.level.ToString(), DBG.LogSeverity.ERROR);
			yield return null;
			yield break;
		}

		//first clear out any left over rewards
		main.pm.DebugSetResource(TagEnum.collectible_type1, 0);
		main.pm.DebugSetResource(TagEnum.collectible_type2, 0);
		main.pm.DebugSetResource(TagEnum.collectible_type3, 0);
		main.pm.DebugSetResource(TagEnum.collectible_type4, 0);
		main.pm.DebugSetResource(TagEnum.collectible_type5, 0);
		main.pm.DebugSetResource(TagEnum.collectible_type6, 0);
		// Saves the player model after the collectibles are zeroed and before the rewards are
		// written.
		Main.GetInstance().SavePlayerModel();

		// Every recognised tag reads its amount the same way. Unrecognised tags are logged and
		// keep an amount of 0, so they are never written.
		foreach(DeltaConfig config in currentDot.rewards)
		{
			int amount = 0;
			switch(config.tag)
			{
				case TagEnum.collectible_type1:
				{
					amount = config.GetAmount();
					break;
				}
				case TagEnum.collectible_type2:
				case TagEnum.collectible_type3:
				{
					amount = config.GetAmount();
					break;
				}
				case TagEnum.collectible_type4:
				{
					amount = config.GetAmount();
					break;
				}
				case TagEnum.collectible_type5:
				{
					amount = config.GetAmount();
					break;
				}
				case TagEnum.collectible_type6:
				{
					amount = config.GetAmount();
					break;
				}
				case TagEnum.GOLD:
				{
					amount = config.GetAmount();
					break;
				}
				case TagEnum.FOOD:
				{
					amount = config.GetAmount();
					break;
				}
				default:
				{
					DBG.Log("Wrong resource tag: " + config.tag.ToString(), DBG.LogSeverity.WARN);
					break;
				}
			}

			// Resources are written only for tags other than none and for amounts other than zero,
			// so a reward of 0 leaves the zeroed value in place.
			if(config.tag != TagEnum.none)
			{
				//perform the action
				if(amount != 0)
				{
					Main.GetInstance().pm.DebugSetResource(config.tag, amount);
				}
			}
		}
		// Saves the player state after all the reward writes.
		Main.GetInstance().SavePlayerState();
	}

	/// <summary>
	/// Removes every hiddenObject entity, taking each out of the world's building data and out of
	/// the simulation. It iterates backwards over a copy of the query result.
	/// </summary>
	private IEnumerator ClearAllBuildingSlots()
	{
		//get a list of all the custom set shell buildings
		List<EntityController> allShellBuildings = new List<EntityController>(Main.GetInstance().tagQuery.Get(TagEnum.hiddenObject));

		//clear each building
		for(int i = allShellBuildings.Count - 1; i >= 0; --i)
		{
			// Removal from the world comes before removal from the simulation for each entity.
			main.GetWorld().RemoveObjectBuilding(allShellBuildings[i]);
			Main.GetInstance().RemoveFromSimulation(allShellBuildings[i]);
		}

		yield return null;
	}

	#endregion

	#region INPUT HELPERS

	/// <summary>
	/// Each helper parses its label with Convert.ToInt32, which throws a FormatException on empty
	/// or non-numeric text and leaves the field unchanged.
	/// </summary>
	public void SetStartingLevel()
	{
		m_startingLevel = System.Convert.ToInt32(startingLevelInput.text);
	}

	public void SetEndingLevel()
	{
		m_endingLevel = System.Convert.ToInt32(endingLevelInput.text);
	}

	public void SetNumberOfVariants()
	{
		m_numOfVariants = System.Convert.ToInt32(numVariantsInput.text);
	}

	public void SetForcedVariant()
	{
		m_forcedVariant = System.Convert.ToInt32(forceVariantInput.text);
	}

	public void SetNumVariantsInVariantBag()
	{
		m_numVariantsInVariantBag = System.Convert.ToInt32(variantsPerBagInput.text);
	}

	public void SetNumLevelsInVariantBag()
	{
		m_numLevelsInVariantBag = System.Convert.ToInt32(levelsPerBagInput.text);
	}

	public void SetNumProtectedInTownCenterBag()
	{
		m_numProtectedInTownCenterBag = System.Convert.ToInt32(numProtectedTCInput.text);
	}

	public void SetNumLevelsInTownCenterBag()
	{
		m_numLevelsInTownCenterBag = System.Convert.ToInt32(numLevelsForTCInput.text);
	}
	#endregion

	#region GENERIC_HELPERS

	/// <summary>
	/// Compares the slot counts in the loaded shell with the sum of maxNumber for each building
	/// size, so the check assumes the largest possible amounts. For traps it only checks that a
	/// trap area exists.
	/// </summary>
	private bool IsLevelSlotCountGood(MongolLevelConfig level)
	{
		List<EntityController> mongolCampSlots = Main.GetInstance().tagQuery.Get(TagEnum.mongol_campslot_3x3);
		List<EntityController> buildingSlotsSize3 = Main.GetInstance().tagQuery.Get(TagEnum.buildingslot_3x3);
		List<EntityController> buildingSlotsSize2 = Main.GetInstance().tagQuery.Get(TagEnum.buildingslot_2x2);

		int amount_1x1 = 0;
		int amount_2x2 = 0;
		int amount_3x3 = 0;
		amount_1x1 = 0;
		int openSlots_2x2 = 0;
		int openSlots_3x3 = 0;

		//calc available spots
		openSlots_3x3 += mongolCampSlots.Count + buildingSlotsSize3.Count;
		openSlots_2x2 = buildingSlotsSize2.Count;

		//calc required spots
		foreach(RandomBuildingConfig building in level.levelBuildings)
		{
			// Debris is not counted, because it only fills whatever slots are left after the other
			// buildings are placed.
			if(building.buildingType == TagEnum.debris_3x3 || building.buildingType == TagEnum.debris_2x2)
				continue;

			switch(building.size)
			{
				case 1:
				{
					amount_1x1 += building.maxNumber;
					break;
				}
				case 2:
				{
					amount_2x2 += building.maxNumber;
					break;
				}
				case 3:
				{
					amount_3x3 += building.maxNumber;
					break;
				}
			}
		}

		// Any non-zero trap count passes as long as at least one trap area exists, because
		// CreateNewTrap reuses areas once they run out.
		if(amount_1x1 > 0 && !EnoughOpenTrapLocations(amount_1x1))
			return false;
		// For example, 5 free 2x2 slots against maxNumber totals of 3 + 4 logs that 2 more are
		// needed and fails the level.
		if(amount_2x2 > openSlots_2x2)
		{
			DBG.Log("Not enough 2x2 slots. Needs at least " + (amount_2x2 - openSlots_2x2) + " more.", DBG.LogSeverity.ERROR);
			return false;
		}
		// Camp slots and ordinary 3x3 slots are pooled here. For example, 2 + 6 = 8 open slots
		// against maxNumber totals of 1 + 3 + 5 = 9 fails with 1 more needed.
		if(amount_3x3 > openSlots_3x3)
		{
			DBG.Log("Not enough 3x3 slots. Needs at least " + (amount_3x3 - openSlots_3x3) + " more.", DBG.LogSeverity.ERROR);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Picks one of the enabled suffixes at random and builds the shell map name from the level
	/// number. It also records the suffix for the end-of-run summary.
	/// </summary>
	private string GetRandomShellFileName(MongolLevelConfig currentLevel)
	{
		string shellFileName = string.Empty;
		
		int selectedSuffix = Util.RandomRange(0, m_shellSuffixes.Count);
		string shellFileSuffix = m_shellSuffixes[selectedSuffix];
		// For example, level 7 with suffix "b" gives "mongol_shell_7b".
		shellFileName = "mongol_shell_" + currentLevel.level.ToString() + shellFileSuffix;
		// Called once per level in each run. Calling it twice for the same level would throw,
		// because Add rejects duplicate keys.
		m_shellVariantData.Add(currentLevel, shellFileSuffix);

		return shellFileName;
	}

	/// <summary>
	/// Rebuilds the suffix list from the three shell toggles at the start of every run.
	/// </summary>
	private void ChooseShellSuffixes()
	{
		if(m_shellSuffixes.Count > 0)
		{
			m_shellSuffixes.Clear();
		}

		if(m_useAShells)
		{
			m_shellSuffixes.Add("a");
		}
		if(m_useBShells)
		{
			m_shellSuffixes.Add("b");
		}
		if(m_useCShells)
		{
			m_shellSuffixes.Add("c");
		}
		// Prevents an empty list, which GetRandomShellFileName would otherwise index into.
		if(m_shellSuffixes.Count < 1)
		{
			//just add a as a backup if nothing was selected
			m_shellSuffixes.Add("a");
			DBG.Log("Didn't select any suffixes, defaulting to 'a'.", DBG.LogSeverity.ERROR);
		}
	}

    /// <summary>
    /// Copies the configs for the inclusive level range, converting one-based level numbers to
    /// indices. For example, levels 3 to 5 take mongolLevels[2], [3] and [4]. An ending level
    /// beyond the config count throws.
    /// </summary>
    private void InitConfigsForSelectedLevels()
    {
        m_levelConfigs = new List<MongolLevelConfig>();
        for(int i = m_startingLevel; i < m_endingLevel+1; ++i)
        {
            m_levelConfigs.Add(config.mongolLevels[i-1]);
        }
    }

    /// <summary>
    /// Fills m_selectedLevelVariantCombos with distinct variants that are valid for their level, up
    /// to m_numOfVariants entries. It does this either by walking the levels with a MarbleBag or by
    /// drawing random levels, with each retry loop capped at 1000 attempts.
    /// </summary>
    private void SelectLevelVariantCombos(List<MongolLevelConfig> levels)
    {
        MongolVariantConfig variant = new MongolVariantConfig();
        MongolLevelConfig level = null;
        if(m_numOfVariants > 0)
        {
            if(levels.Count > 0)
            {
                // Marble mode walks the levels in order and gives a variant to each level where a
                // lucky marble comes up.
                if(m_useMarblesForVariants)
                {
                    int numVariants = 0;

                    MarbleBag variantMarbleBag = new MarbleBag();
                    variantMarbleBag.SetBagSize(m_numLevelsInVariantBag);
                    variantMarbleBag.SetNumLuckyMarbles(m_numVariantsInVariantBag);

                    // Iterates m_levelConfigs instead of the levels parameter. Both refer to the
                    // same list in the call made from RandomizeLevels.
                    for(int i = 0; i < m_levelConfigs.Count; ++i)
                    {
                        // Stops once the requested number of variants has been assigned, so later
                        // levels in the range receive none even if the bag would allow it.
                        if(numVariants >= m_numOfVariants) //we've already added enough variants, stop looping
                            break;

                        level = null;
                        variant = null;

                        if(variantMarbleBag.IsBagEmpty())
                        {
                            variantMarbleBag.RefillBag();
                            variantMarbleBag.SetBagSize(m_numLevelsInVariantBag);
                            variantMarbleBag.SetNumLuckyMarbles(m_numVariantsInVariantBag);
                        }

                        //select if this level gets a variant based on the bag, if so select a random level and a random variant
                        if(variantMarbleBag.CheckForLuckymarble())
                        {
                            // A lucky draw attaches the variant to this level itself, not to a
                            // randomly chosen one.
                            level = m_levelConfigs[i];
                            
                            // The first candidate is drawn at random. The loop below redraws while
                            // the candidate is already used or not valid for this level.
                            int selectedVariant = Util.RandomRange(0, config.mongolLevelVariants.Count);
                            variant = config.mongolLevelVariants[selectedVariant];

                            int attempts = 0;
                            //check to make sure this variant isn't already being used, if it is try again
                            while(m_selectedLevelVariantCombos.ContainsValue(variant) || !IsValidVariantForLevel(level, variant))
                            {
                                // After 1000 failed redraws the level gets no variant, and the
                                // walk continues with the next level.
                                attempts++;
                                if(attempts >= 1000)
                                {
                                    variant = null;
                                    DBG.Log("Ran out of attempts for selecting a variant for level " + m_levelConfigs[i].level, DBG.LogSeverity.WARN);
                                    break;
                                }
                                selectedVariant = Util.RandomRange(0, config.mongolLevelVariants.Count);
                                variant = config.mongolLevelVariants[selectedVariant];
                            }
                            

                            // numVariants counts only successful assignments, so failed levels do
                            // not use up the requested total.
                            if(level != null && variant != null)
                            {
                                m_selectedLevelVariantCombos.Add(level, variant);
                                ++numVariants;
                            }
                            else if(level == null)
                            {
                                DBG.Log("No level found during marble variant selection.", DBG.LogSeverity.ERROR);
                            }
                        }
                    }
                }
                else 
                {
                    // Random mode makes exactly m_numOfVariants attempts. Each attempt can fail,
                    // so fewer variants than requested may be assigned.
                    for(int i = 0; i < m_numOfVariants; ++i)
                    {
                        level = null;
                        variant = null;
                        // Redraws the level until it finds one that has no variant yet. After 1000
                        // attempts level becomes null, and both the variant loop and the Add are
                        // skipped.
                        int selectedLevel = Util.RandomRange(0, levels.Count);
                        level = levels[selectedLevel];
                        int attempts = 0;

                        //check to make sure this level isn't already being used, if it is try again
                        while(m_selectedLevelVariantCombos.ContainsKey(level))
                        {
                            // Counts the level redraws. Once 1000 are reached, level is set to
                            // null and the loop ends.
                            attempts++;
                            if(attempts >= 1000)
                            {
                                level = null;
                                break;
                            }
                            selectedLevel = Util.RandomRange(0, levels.Count);
                            level = levels[selectedLevel];
                        }

                        // The same uniqueness and validity retry as in marble mode, but guarded by
                        // level != null.
                        int selectedIndex = Util.RandomRange(0, config.mongolLevelVariants.Count);
                        variant = config.mongolLevelVariants[selectedIndex];
                        attempts = 0;
                        //check to make sure this variant isn't already being used, if it is try again
                        while(level != null && (m_selectedLevelVariantCombos.ContainsValue(variant) || !IsValidVariantForLevel(level, variant)))
                        {
                            attempts++;
                            if(attempts >= 1000)
                            {
                                variant = null;
                                DBG.Log("Ran out of attempts for selecting a variant for level " + level.level, DBG.LogSeverity.WARN);
                                break;
                            }
                            selectedIndex = Util.RandomRange(0, config.mongolLevelVariants.Count);
                            variant = config.mongolLevelVariants[selectedIndex];
                        }

                        // Only complete pairs are stored. A null variant alone is skipped without
                        // an error, because its failure was already logged.
                        if(level != null && variant != null)
                        {
                            Debug.Log("Level: " + level.level + ", Variant: " + variant.number);
                            m_selectedLevelVariantCombos.Add(level, variant);
                        }
                        else if(level == null)
                        {
                            DBG.Log("No level found during marble variant selection.", DBG.LogSeverity.ERROR);
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// A variant is valid for a level when the level has a khan or the variant does not introduce a
	/// khan_building, when the level's excludedVariants text does not contain the variant number,
	/// and when no other level already holds the variant. A null level or variant is rejected.
	/// </summary>
	private bool IsValidVariantForLevel(MongolLevelConfig level, MongolVariantConfig variant)
	{
		bool validAssignment = false;

		if(level == null || variant == null)
		{
			Debug.Log("Level or variant was null.");
			return validAssignment;
		}

        // A variant that brings in a khan_building can only go to a level that already has a khan.
        if(level.hasKhan || variant.newBuildingType != TagEnum.khan_building)
        {
            // An empty excludedVariants skips the exclusion test.
            if(level.excludedVariants != string.Empty)
            {
                if(level.excludedVariants.Contains(variant.number.ToString()))
                {
                    return validAssignment;
                }
            }

            // Also checked by the callers' retry loops, which means a variant that is already used
            // always fails here.
            if(!m_selectedLevelVariantCombos.ContainsValue(variant))
            {
                validAssignment = true;
                DBG.Log("Variant passed all checks for level " + level.level, DBG.LogSeverity.INFO);
            }
            else
            {
                return validAssignment;
            }
        }

		return validAssignment;
	}

	/// <summary>
	/// Creates a random number of buildings of one config, each at a random level, and places each
	/// one in a random slot taken from the list. Every placement removes a slot from the list.
	/// </summary>
	private void CreateNewBuilding(RandomBuildingConfig building, ref List<EntityController> slotList)
	{
		int level = 0;
		int amount = GetRandomBuildingAmount(building);
		
		//debris always gets the max amount
		if(building.buildingType == TagEnum.debris_3x3 || building.buildingType == TagEnum.debris_2x2)
		{
			// Debris ignores its configured amount and fills every slot left in the list. For
			// example, 4 free slots give 4 debris.
			amount = slotList.Count;
		}

		for(int i = 0; i < amount; ++i)
		{
			level = GetRandomBuildingLevel(building);

			EntityController newBuilding = CreateNewBuilding(building.buildingType, level);

			PlaceBuildingInSlotAndRemoveSlotFromList(newBuilding, ref slotList);
		}
	}

	/// <summary>
	/// Places one config's buildings across two slot lists, list A first when both are available.
	/// With staggering on and more than one building, a fresh two-marble bag with one lucky marble
	/// alternates between preferring list A and preferring list B, and each placement falls back to
	/// the other list when the preferred one is empty.
	/// </summary>
	private void CreateNewBuilding(RandomBuildingConfig building, ref List<EntityController> slotListA, ref List<EntityController> slotListB, bool bStaggerPlacement)
	{
		//create a separate bag for this building type to help decide which list to put this in
		MarbleBag placementBag = new MarbleBag();
		// Created again for every call, so each building type starts with a new bag.
		placementBag.SetBagSize(2);
		placementBag.SetNumLuckyMarbles(1);

		int level = 0;
		int amount = GetRandomBuildingAmount(building);
		
		//debris always gets the max amount
		if(building.buildingType == TagEnum.debris_3x3 || building.buildingType == TagEnum.debris_2x2)
		{
			// Debris takes every slot in both lists and never staggers, so list A is filled before
			// list B.
			amount = slotListA.Count + slotListB.Count;
			bStaggerPlacement = false;
		}

		for(int i = 0; i < amount; ++i)
		{
			level = GetRandomBuildingLevel(building);

			EntityController newBuilding = CreateNewBuilding(building.buildingType, level);

			//if the placement bag is empty, then refill it
			if(placementBag.IsBagEmpty())
			{
				placementBag.RefillBag();
				placementBag.SetBagSize(2);
				placementBag.SetNumLuckyMarbles(1);
			}

			// A single building is never staggered and always tries list A first.
			if(bStaggerPlacement && amount > 1)
			{
				//check the lucky marble to see if we should place this inside a TC radius
				if(placementBag.CheckForLuckymarble())
				{
					//pick a random slot, if either has a slot available, we're done
					if(slotListA.Count > 0)
					{
						PlaceBuildingInSlotAndRemoveSlotFromList(newBuilding, ref slotListA);
					}
					else if(slotListB.Count > 0)
					{
						PlaceBuildingInSlotAndRemoveSlotFromList(newBuilding, ref slotListB);
					}
					else
					{
						DBG.Log("Trying to place " + building.buildingType + ", but both slot lists are empty.", DBG.LogSeverity.ERROR);
					}
				}
				else
				{
					//pick a random slot, if either has a slot available, we're done
					if(slotListB.Count > 0)
					{
						PlaceBuildingInSlotAndRemoveSlotFromList(newBuilding, ref slotListB);
					}
					else if(slotListA.Count > 0)
					{
						PlaceBuildingInSlotAndRemoveSlotFromList(newBuilding, ref slotListA);
					}
					else
					{
						DBG.Log("Trying to place " + building.buildingType + ", but both slot lists are empty.", DBG.LogSeverity.ERROR);
					}
				}
			}
			else
			{
				//pick a random slot, if either has a slot available, we're done
				if(slotListA.Count > 0)
				{
					// Without staggering, list A must be used up before anything is placed from
					// list B.
					PlaceBuildingInSlotAndRemoveSlotFromList(newBuilding, ref slotListA);
				}
				else if(slotListB.Count > 0)
				{
					PlaceBuildingInSlotAndRemoveSlotFromList(newBuilding, ref slotListB);
				}
				else
				{
					DBG.Log("Trying to place " + building.buildingType + ", but both slot lists are empty.", DBG.LogSeverity.ERROR);
				}
			}
		}
	}


	/// <summary>
	/// Creates a random number of traps for one config and drops each one at a random point inside
	/// a random trap area.
	/// </summary>
	private void CreateNewTrap(RandomBuildingConfig building, ref List<EntityController> trapAreas)
	{
		int level = 0;
		int amount = GetRandomBuildingAmount(building);

		for(int i = 0; i < amount; ++i)
		{
			if(trapAreas.Count <= 0)
			{
				// When every area has been used, the list is refilled from the map, so additional
				// traps share areas that are already occupied.
				trapAreas = new List<EntityController>(Main.GetInstance().tagQuery.Get(TagEnum.trap_area));
			}

			level = GetRandomBuildingLevel(building);

			EntityController newBuilding = CreateNewBuilding(building.buildingType, level);

			PlaceTrapInAreaAndRemoveAreaFromList(newBuilding, ref trapAreas);
		}
	}

	/// <summary>
	/// Only checks whether any trap area exists. numTraps is not compared with the area count.
	/// </summary>
	private bool EnoughOpenTrapLocations(int numTraps)
	{
		//if empty, then there are none of that type of slot on the map
		if(Main.GetInstance().tagQuery.Get(TagEnum.trap_area).Count == 0)
		{
			DBG.Log("No trap areas found. Need to add more.");
			return false;
		}
		else //not NECESSARILY telling the truth, have to check pieces then after placement if we're out of areas
		{
			DBG.Log("Potentially not enough free spots to place traps.");
			return true;
		}
	}

	/// <summary>
	/// Returns a random element of the list without removing it, or null for an empty list.
	/// </summary>
	private EntityController FindRandomSlotFromList(List<EntityController> list)
	{
		if(list.Count <= 0)
		{
			DBG.Log("Trying to find slot from an empty list", DBG.LogSeverity.ERROR);
			return null;
		}

		int rand = Util.RandomRange(0, list.Count);
		return list[rand];
	}

	/// <summary>
	/// The list must not be empty: slot is dereferenced directly, so a null result from
	/// FindRandomSlotFromList throws here.
	/// </summary>
	private void PlaceBuildingInSlotAndRemoveSlotFromList(EntityController go, ref List<EntityController> list)
	{
		EntityController slot = FindRandomSlotFromList(list);
		Vector3 pos = slot.isobody.position;
		go.ForcePosition(pos);
        // Called after every forced position so the placement is marked for persistence before the
        // level is saved.
        go.isobody.MarkPositionSafeForPersistence();
		list.Remove(slot);
	}

	/// <summary>
	/// Same as the overload above, but uses a slot chosen by the caller instead of a random one.
	/// </summary>
	private void PlaceBuildingInSlotAndRemoveSlotFromList(EntityController go, ref List<EntityController> list, EntityController slotToRemove)
	{
		Vector3 pos = slotToRemove.isobody.position;
		go.ForcePosition(pos);
		go.isobody.MarkPositionSafeForPersistence();
		list.Remove(slotToRemove);
	}

	/// <summary>
	/// Moves a trap to a random point inside a random area's bounds through the game input's move
	/// path, then removes that area from the list.
	/// </summary>
	private void PlaceTrapInAreaAndRemoveAreaFromList(EntityController go, ref List<EntityController> list)
	{
		EntityController slot = FindRandomSlotFromList(list);
		Vector3 pos = Util.GetRandomInBounds(slot.isobody.GetBounds());
		// The selection is locked to the trap for the DoMove call and unlocked straight
		// afterwards. Keep these three calls together and in this order.
		Main.GetInstance().GameInput.LockSelection(go);
		Main.GetInstance().GameInput.DoMove(pos, true, true);
		Main.GetInstance().GameInput.UnlockSelection(false);
		go.isobody.MarkPositionSafeForPersistence();
		list.Remove(slot);
	}

	#endregion

	#region SAVING

	private IEnumerator SaveFile(string fileName)
	{
		string[] args = new string[] {"savefile", fileName};
        yield return null;
	}

	private void LoadFile(string fileName)
	{
		string[] args = new string[] {"loadfile", fileName};
	}

	#endregion

	#region HELPERS


	/// <summary>
	/// Sets a general's level on the player model from scratch: the stored level is subtracted, the
	/// troop is unlocked if needed, and then it is upgraded once per level. For example, level 3
	/// gives three UpgradeTroopLevel calls after the reset.
	/// </summary>
	private void UpgradeGeneralLevelOnPlayerModel(TagEnum activeGeneral, int level)
	{
		ResetGeneralLevelOnPlayerModel(activeGeneral);

		if(!Main.GetInstance().pm.IsTroopUnlocked(activeGeneral))
		{
			Main.GetInstance().pm.UnlockTroop(activeGeneral);
        }

        for(int i = 0; i < level; ++i)
		{
			Main.GetInstance().pm.UpgradeTroopLevel(activeGeneral);
		}
	}

	/// <summary>
	/// Subtracts the whole current value of the general's level stat so that the following upgrades
	/// start from zero.
	/// </summary>
	private void ResetGeneralLevelOnPlayerModel(TagEnum activeGeneral)
	{
		// The stat tag comes from the general tag's name, for example general_mongol gives
		// general_mongol_level.
		TagEnum activeGeneralLevel = Tag.GetTagFromString(activeGeneral.ToString() + "_level");
		int generalLevel = Main.GetInstance().pm.GetTotalStat(activeGeneralLevel);

		Main.GetInstance().pm.SimSubtract(activeGeneralLevel, generalLevel);
		// The same amount is also recorded as a subtraction in the background statistics.
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(activeGeneralLevel, generalLevel, TagEnum.none);
    }

	/// <summary>
	/// Returns the level's first config whose type matches. For the two boost types it otherwise
	/// returns a fixed 1-to-1 config, and for any other missing type it returns null.
	/// ReplaceBuildings reads minLevel from the result directly, so a variant's new type must have
	/// a config or be a boost.
	/// </summary>
	private RandomBuildingConfig GetBuildingConfig(MongolLevelConfig level, TagEnum type)
	{
		foreach(RandomBuildingConfig bldg in level.levelBuildings)
		{
			if(bldg.buildingType == type)
			{
				return bldg;
			}
		}

		// Boosts need no entry in the level config: they get exactly one copy at level 1.
		if(type == TagEnum.boost_hitpoints || type == TagEnum.boost_defensive)
		{
			RandomBuildingConfig boostConfig = new RandomBuildingConfig();
			boostConfig.buildingType = type;
			boostConfig.minLevel = 1;
			boostConfig.maxLevel = 1;
			boostConfig.minNumber = 1;
			boostConfig.maxNumber = 1;
			return boostConfig;
		}

		DBG.Log("Trying to find a building config for " + type, DBG.LogSeverity.ERROR);
		return null;
	}

	/// <summary>
	/// Draws an amount between minNumber and maxNumber, both inclusive. A result of 0 becomes 1, so
	/// a config with a range of 0 to 2 gives 1 when 0 is drawn.
	/// </summary>
	private int GetRandomBuildingAmount(RandomBuildingConfig config)
	{
		int amount = Util.RandomRangeInclusive(config.minNumber, config.maxNumber);
		if(amount == 0)
		{
			DBG.Log(config.buildingType + " attempted to get amount of 0");
			amount = 1;
		}

		return amount;
	}

	/// <summary>
	/// Same inclusive draw for the building level, with 0 raised to 1.
	/// </summary>
	private int GetRandomBuildingLevel(RandomBuildingConfig config)
	{
		int level = Util.RandomRangeInclusive(config.minLevel, config.maxLevel);
		if(level == 0)
		{
			DBG.Log(config.buildingType + " attempted to get level of 0");
			level = 1;
		}

		return level;
	}

	/// <summary>
	/// Same inclusive draw over minKhanLevel and maxKhanLevel, with 0 raised to 1.
	/// </summary>
	private int GetRandomKhanLevel(RandomBuildingConfig config)
	{
		int khanLevel = Util.RandomRangeInclusive(config.minKhanLevel, config.maxKhanLevel);
		if(khanLevel == 0)
        {
            DBG.Log(config.buildingType + " attempted to get level of 0.");
            khanLevel = 1;
		}

		return khanLevel;
	}

	/// <summary>
	/// Creates an entity from its config type, applies InstantUpgrade, brings it to the requested
	/// level, parks it at the origin, and registers it with the simulation and the entity list.
	/// Callers must then move it into a slot.
	/// </summary>
	private EntityController CreateNewBuilding(TagEnum type, int level)
	{
		EntityController go = GameObjectFactory.CreateEntityByConfig(type, Main.GetInstance().pm);
		// InstantUpgrade runs before SetBuildingLevel, so the level logic starts from the upgraded
		// state.
		go.GetComponent<EntityController>().InstantUpgrade();
		SetBuildingLevel(go.GetComponent<EntityController>(), level);
		// Every new building sits at Vector3.zero until one of the placement helpers moves it.
		go.ForcePosition(Vector3.zero);
		Main.GetInstance().AddToSimulation(go);
		Main.GetInstance().InsertEntity(go);
		return go;
    }
    #region EMD_REPLACEMENT
    /// <summary>
    /// Applies a replace variant. It collects entities of the old type, leaving out one khan and
    /// filtering by footprint size, and takes up to the variant amount of them (0 means all). Each
    /// is replaced by a new building of the new type at a random level from the level config. Camps
    /// and khans replace only the entity farthest from the existing one.
    /// </summary>
    private void ReplaceBuildings(KeyValuePair<MongolLevelConfig, MongolVariantConfig> configs)
    {
		MongolLevelConfig level = configs.Key;
        TagEnum oldBuildingType = configs.Value.oldBuildingType;
        TagEnum newBuildingType = configs.Value.newBuildingType;
        int buildingSize = configs.Value.buildingSize;
        int amount = configs.Value.amount;

        List<EntityController> buildings = new List<EntityController>();
        List<EntityController> replacedBuildings = new List<EntityController>();
		List<EntityController> newCannons = new List<EntityController>();

        //select buildings of old type/size
        if(oldBuildingType != TagEnum.none)
        {
            // Copies the query result so that entities can be removed from the list without
            // changing the query's data.
            buildings = new List<EntityController>(Main.GetInstance().tagQuery.Get(oldBuildingType));

			//don't add the khan as an option to be removed
			for(int i = buildings.Count-1; i >= 0; --i)
			{
				// Only the first khan found from the end of the list is removed, because of the
				// break.
				if(buildings[i].entityId == TagEnum.khan_building)
				{
					buildings.RemoveAt(i);
					break;
				}
			}
        }
        else
        {
            DBG.Log("Old type for variant " + configs.Value.number + " is null.", DBG.LogSeverity.ERROR);
            return;
        }

        // A size of 0 keeps every footprint. Any other size keeps only entities whose box.x equals
        // it.
        if(buildingSize != 0)
        {
            for(int i = buildings.Count-1; i >= 0; --i)
            {
                if(buildings[i].isobody.box.x != buildingSize)
                {
                    buildings.RemoveAt(i);
                }
            }
        }

        //make sure we're not looking for more old buildings than what is there
        if(amount > buildings.Count)
        {
            // The amount is clamped to what exists, so a variant asking for 5 of a type that has 3
            // replaces 3.
            amount = buildings.Count;
        }
        else if(amount == 0)
        {
            //just get them all
            amount = buildings.Count;
        }

        // Takes the first entities in query order, not a random selection.
        for(int i = 0; i < amount; ++i)
        {
            if(buildings[i] != null)
            {
                replacedBuildings.Add(buildings[i]);
            }
            else
            {
                DBG.Log("Trying to pick more buildings than available.", DBG.LogSeverity.ERROR);
                break;
			}
		}

        switch(newBuildingType)
        {
            // For a camp, only one replacement happens, whatever the amount: the old-type entity
            // farthest from the current camp is swapped for a new camp.
            case TagEnum.mongol_camp:
            {
                //get the existing TC
                EntityController existingTC = main.tagQuery.GetOne(TagEnum.mongol_camp);

                //get the min/max of the TC config
                int tcMin = GetBuildingConfig(level, newBuildingType).minLevel;
                // GetBuildingConfig is called twice for the same type. Both calls need a non-null
                // result.
                int tcMax = GetBuildingConfig(level, newBuildingType).maxLevel;

                //set a random level
				int newTCLevel = Util.RandomRangeInclusive(tcMin, tcMax);

                //find the farthest TC before the new one exists, so the new one can't replace itself
                EntityController farthestTC = FindFarthestBuilding(existingTC, oldBuildingType);
                // With no old-type entity at a positive distance, nothing is created or replaced.
                if(farthestTC == null)
                    break;

                //create a new TC
				EntityController newTC = CreateNewBuilding(newBuildingType, newTCLevel); 

                //replace the farthest TC with the new one
                ReplaceBuildingAWithBuildingB(farthestTC, newTC);

				break;
            }
			// Works the same way as the camp case, measuring from the existing khan_building.
			case TagEnum.khan_building:
			{
				//get the existing khan, replace with a new randomy leveled khan building
                EntityController existingKhan = main.tagQuery.GetOne(newBuildingType);

                //get the min/max of the khan config
                int khanMin = GetBuildingConfig(level, newBuildingType).minLevel;
                int khanMax = GetBuildingConfig(level, newBuildingType).maxLevel;

                //set a random level
				int newKhanLevel = Util.RandomRangeInclusive(khanMin, khanMax);

                //find the farthest khan before the new one exists, so the new one can't replace itself
                EntityController farthestKhan = FindFarthestBuilding(existingKhan, oldBuildingType);
                if(farthestKhan == null)
                    break;

                //create a new khan
				EntityController newKhan = CreateNewBuilding(newBuildingType, newKhanLevel); 

                //replace the farthest khan with the new one
                ReplaceBuildingAWithBuildingB(farthestKhan, newKhan);

				break;
			}
            // Every other new type replaces each collected entity one for one, with a separate
            // random level for each new building.
            default:
            {
                //create new buildings at level, add the new towers to a list (for later reset the level)

                foreach(EntityController building in replacedBuildings)
                {
                    //create new building
                    int min = GetBuildingConfig(level, newBuildingType).minLevel;
                    // The level range comes from the level config's entry for the new type, so
                    // that entry must exist.
                    int max = GetBuildingConfig(level, newBuildingType).maxLevel;
                    int newBuildingLevel = Util.RandomRangeInclusive(min, max);

                    EntityController newBuilding = CreateNewBuilding(newBuildingType, newBuildingLevel); 
                    //add to cannon list if the new type is cannon or defender tower
					if(newBuilding.entityId == TagEnum.cannon || newBuilding.entityId == TagEnum.defender_tower_soldier || newBuilding.entityId == TagEnum.defender_tower_archer)
					{
						// Collects new cannons and towers so the second switch can lower their
						// level.
						newCannons.Add(newBuilding);
					}

                    //place the new building
                    ReplaceBuildingAWithBuildingB(building, newBuilding);
                }
                break;
            }
        }

        // Only cannon and defender_tower_archer replacements are lowered. Because newCannons only
        // holds entities of the new type, soldier towers collected above are never lowered here.
        switch(newBuildingType)
        {
            case TagEnum.cannon:
			case TagEnum.defender_tower_archer:
            {
				//all of the new towers just created will be set to a level 1 lower, but never below 1
				int newLevel = 0;
				// Each new tower drops one level, with a floor of 1. For example, level 3 becomes
				// 2 and level 1 stays 1.
				for(int i = 0; i < newCannons.Count; ++i)
				{
					newLevel = newCannons[i].GetLevel() - 1;
					if(newLevel < 1)
					{
						newLevel = 1;
					}
					newCannons[i].SetLevel(newLevel);
				}
				break;
			}
		}

		// Flushes the creations and removals queued by this variant.
		Main.GetInstance().ProcessAddToSimulationQueueNow();
    }

    /// <summary>
    /// Moves B to A's position, marks that position for persistence, and takes A out of the
    /// simulation.
    /// </summary>
    private void ReplaceBuildingAWithBuildingB(EntityController buildingA, EntityController buildingB)
    {
		Vector3 newPos = buildingA.isobody.position;
		buildingB.ForcePosition(newPos);
        buildingB.isobody.MarkPositionSafeForPersistence();
		Main.GetInstance().RemoveFromSimulation(buildingA);
    }

    /// <summary>
    /// Returns the entity of the given type that is farthest from thisBuilding, or null if there
    /// are none.
    /// </summary>
    private EntityController FindFarthestBuilding(EntityController thisBuilding, TagEnum type)
    {
        EntityController theBuilding = null;
        // Starting at 0 with a strict comparison means an entity at exactly the same position,
        // such as thisBuilding itself, is never chosen.
        float maxDist = 0f;

        // Flushes queued additions before the tag query.
        main.ProcessAddToSimulationQueueNow();
        List<EntityController> possibleBuildings = main.tagQuery.Get(type);
        if(possibleBuildings.Count <= 0)
        {
            DBG.Log("No building of " + type + "found.", DBG.LogSeverity.WARN);
            return theBuilding;
        }

        for(int i = 0; i < possibleBuildings.Count; ++i)
        {
            float dist = Vector3.Distance(thisBuilding.isobody.position, possibleBuildings[i].isobody.position);
            if(dist > maxDist)
            {
                theBuilding = possibleBuildings[i];
                maxDist = dist;
            }
        }

        return theBuilding;
    }

    /// <summary>
    /// Same search over a list supplied by the caller. An empty list returns null without logging.
    /// </summary>
    private EntityController FindFarthestBuilding(EntityController thisBuilding, List<EntityController> possibleBuildings)
    {
        EntityController theBuilding = null;
        float maxDist = 0f;
        main.ProcessAddToSimulationQueueNow();


        for(int i = 0; i < possibleBuildings.Count; ++i)
        {
            float dist = Vector3.Distance(thisBuilding.isobody.position, possibleBuildings[i].isobody.position);
            if(dist > maxDist)
            {
                theBuilding = possibleBuildings[i];
                maxDist = dist;
            }
        }

        return theBuilding;
    }

    #endregion

    /// <summary>
    /// Shifts the level of every upgradable entity of the variant's old type by levelDelta. Roads
    /// get a floor of 1. Other buildings raised by the delta are capped at their max level and
    /// stepped up with LevelUp. Any other delta goes through SetLevel.
    /// </summary>
    private void ChangeBuildingLevel(KeyValuePair<MongolLevelConfig, MongolVariantConfig> configs)
    {
        TagEnum oldBuildingType = configs.Value.oldBuildingType;
        int levelDelta = configs.Value.levelDelta;

        //find all the buildings
        List<EntityController> buildings = Main.GetInstance().tagQuery.Get(oldBuildingType);

        foreach(EntityController building in buildings)
        {
            if(building.IsUpgradable())
            {
                if(building.HasTag(TagEnum.road))
                {
                    // For example, a road at level 2 with a delta of -3 gives -1, which is raised
                    // to 1.
                    int roadLevel = building.GetLevel() + levelDelta;
                    if(roadLevel < 1)
                    {
                        roadLevel = 1;
                    }
                        building.SetLevel(roadLevel);
                }
                else
                {
                    // A positive delta uses LevelUp steps, so the building follows the same path
                    // as a normal upgrade.
                    if(levelDelta > 0)
                    {
                        int newLevel = building.GetLevel() + levelDelta;

                        // Capped at the max level. For example, level 4 with a delta of 3 and a
                        // max of 6 gives two LevelUp calls, ending at 6.
                        if(newLevel > building.GetMaxLevel())
                        {
                            newLevel = building.GetMaxLevel();
                        }

                        for(int i = building.GetLevel(); i < newLevel; ++i)
                        {
                            building.LevelUp();
                        }
                    }
                    else
                    {
                        // A zero or negative delta is applied directly with SetLevel.
                        building.SetLevel(building.GetLevel() + levelDelta);
                    }
                }
                // Runs for every upgradable entity, including those whose level did not change.
                building.UpdateDisplay();
            }
        }
    }

    /// <summary>
    /// Sorts a level's building configs into three lists by size (1, 2 or 3). These lists replace
    /// the previous level's lists and are read by AddBuildingsAndTraps and
    /// ShuffleAndPlaceSize3Buildings.
    /// </summary>
    private IEnumerator InitBuildingLists(List<RandomBuildingConfig> buildings)
	{
		m_size3Buildings = new List<RandomBuildingConfig>();
		m_size2Buildings = new List<RandomBuildingConfig>();
		m_size1Buildings = new List<RandomBuildingConfig>();

		foreach(RandomBuildingConfig bldg in buildings)
		{
			switch(bldg.size)
			{
				case 1:
				{
					m_size1Buildings.Add(bldg);
					break;
				}
				case 2:
				{
					m_size2Buildings.Add(bldg);
					break;
				}
				case 3:
				{
					m_size3Buildings.Add(bldg);
					break;
				}
				default:
				{
					// Walls and gates have no size, so they stay out of all three lists without an
					// error. Any other size-0 config is logged.
					if(bldg.buildingType != TagEnum.wall && bldg.buildingType != TagEnum.gate_base && bldg.size == 0)
					{
						DBG.Log("Trying to add " + bldg.buildingType + " without a size.", DBG.LogSeverity.ERROR);
					}
					break;
				}
			}
		}

		yield return null;
	}

	private IEnumerator SetWallAndGateLevels(MongolLevelConfig level)
	{
		foreach(RandomBuildingConfig building in level.levelBuildings)
		{
			if(building.buildingType == TagEnum.wall || building.buildingType == TagEnum.gate_base)
			{
                int bldgLevel = GetRandomBuildingLevel(building);
				string[] args = new string[] {"setlevel", building.buildingType.ToString(), bldgLevel.ToString()};
			}
		}

		yield return null;
	}

	/// <summary>
	/// Places the variable 3x3 configs in a random order, leaving out camp, khan and debris. Each
	/// config places all its copies before the next config starts, and each uses the staggered
	/// near/far placement.
	/// </summary>
	private void ShuffleAndPlaceSize3Buildings(ref List<EntityController> slotsNearTC, ref List<EntityController> slotsAwayFromTC)
	{
		//get the name of each one up here to draw this straight up (so all TWR's are grouped instead of just random)
		List<RandomBuildingConfig> randomizedList = new List<RandomBuildingConfig>();
		foreach(RandomBuildingConfig building in m_size3Buildings)
		{
			//skip these, they are set without variability
			if(building.buildingType != TagEnum.mongol_camp && building.buildingType != TagEnum.khan_building && building.buildingType != TagEnum.debris_3x3)
			{
				randomizedList.Add(building);
			}
		}

		//shuffle the list
		Util.ShuffleList<RandomBuildingConfig>(ref randomizedList);
		
		// Shuffling the configs rather than individual buildings decides which types get first
		// pick of the near slots.
		foreach(RandomBuildingConfig building in randomizedList)
		{
			CreateNewBuilding(building, ref slotsNearTC, ref slotsAwayFromTC, true);
		}
	}
	#endregion
}
