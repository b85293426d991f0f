/*
 * Static Util helpers for HOTween fades on tk2d sprites and NGUI widgets, grid-spot searches
 * around a point or entity, and assorted game utilities: wonder info bar rows, particle effects,
 * pool flushing, remote logging and display refreshes. The spot searches share one pattern. Each
 * scans the border cells of a square that grows by one step per attempt and tests every cell.
 * FindCanPlaceSpot and FindCanPlaceSpotSpecial stop at the first allowed cell in scan order.
 * FindSpotAround and the FindVacantAround methods instead collect every passing cell and pick one
 * at random. The placement searches move a non-caravan entity's isobody onto each candidate while
 * testing, so the entity is left wherever the last test put it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using JsonFx.Json;

public static partial class Util
{
    /// <summary>
    /// Forwards to the tk2dSprite overload. If the object has no tk2dSprite, nothing is tweened and
    /// OnComplete is never called. The wrapping lambda makes a null OnComplete harmless.
    /// </summary>
    public static void FadeIn(GameObject go, float time, Action OnComplete)
    {
        tk2dSprite spr = go.GetComponent<tk2dSprite>();
        if (spr != null)
        {
            spr.SetCanCacheMesh(false);
            FadeIn(spr, time, () =>
            {
                if (OnComplete != null)
                {
                    OnComplete();
                }
            });
        }
    }

    /// <summary>
    /// Only activates the arrow; there is no tween, so it appears at once.
    /// </summary>
    public static void FadeInArrow(GameObject arrow)
    {
        arrow.SetActive (true);
    }

    /// <summary>
    /// Fades in specific inputted speed
    /// </summary>
    /// <param name="widget">Widget.</param>
    /// <param name="measure">Measure.</param>
    /// <param name="time">Time.</param>
	public static void FadeInSpecific(UIPanel widget, float measure, float time)
	{
		// Alpha is reset to 0 first, so the fade always starts fully transparent even if the panel
		// was visible. measure is the alpha reached and time the duration; for example, measure
		// 0.5 and time 2 tween alpha from 0 to 0.5 over two seconds.
		widget.alpha = 0;
		// Killing tweens on this panel first stops an earlier fade from still driving alpha
		// alongside the new one.
		HOTween.Kill (widget);
        HOTween.To(widget, time, new TweenParms().Prop("alpha", measure));
	}

    /// <summary>
    /// Fades in specific inputted speed
    /// </summary>
    /// <param name="widget">Widget.</param>
    /// <param name="measure">Measure.</param>
    /// <param name="time">Time.</param>
    public static void FadeInSpecific(UIWidget widget, float measure, float time)
    {
        // Same reset, kill, then tween order as the UIPanel overload, for a single widget.
        widget.alpha = 0f;
        HOTween.Kill(widget);
        HOTween.To(widget, time, new TweenParms().Prop("alpha", measure));
    }

    /// <summary>
    /// Fades out over time.
    /// </summary>
    /// <param name="spr">Spr.</param>
    /// <param name="time">Time.</param>
    public static void FadeOut(tk2dSprite spr, float time)
    {
        // An empty delegate is passed because the three-argument overload invokes its callback
        // without a null check.
        FadeOut(spr, time, delegate() { });
    }

	public static void FadeOut(tk2dAnimatedSprite spr, float time, System.Action OnFadeComplete)
	{
		// Only the alpha channel is tweened to 0 and RGB is kept. This overload starts its tween
		// without killing existing tweens on the sprite. OnFadeComplete is called unchecked when
		// the tween ends, so it must not be null.
		Color to = spr.color;
		to.a = 0;
		HOTween.To (spr, time, new TweenParms ().Prop ("color", to).OnComplete (delegate(TweenEvent param) {
			OnFadeComplete();
		}));
	}

	public static void FadeOut(tk2dSprite spr, float time, System.Action OnFadeComplete)
	{
        // Earlier tweens on the sprite are killed so an unfinished fade-in can't keep raising
        // alpha while this fade-out lowers it.
        HOTween.Kill(spr);
		// Copying the current color and zeroing only a keeps the tint; for example, (1, 0.5, 0.5,
		// 1) tweens to (1, 0.5, 0.5, 0). OnFadeComplete is called unchecked, so callers pass a
		// non-null action.
		Color to = spr.color;
		to.a = 0;
        HOTween.To(spr, time, new TweenParms().Prop("color", to).OnComplete(delegate(TweenEvent param) { OnFadeComplete(); }));
	}

    /// <summary>
    /// Fades out NGUI widget
    /// </summary>
    /// <param name="widget">Widget.</param>
    /// <param name="time">Time.</param>
    /// <param name="OnComplete">On complete.</param>
	public static void FadeOut(UIPanel widget, float time, System.Action OnComplete)
	{
		// Alpha tweens down to 0 from its current value with no reset first, unlike
		// FadeInSpecific. A null OnComplete is allowed here.
		HOTween.Kill (widget);
		HOTween.To (widget, time, new TweenParms().Prop("alpha", 0).OnComplete(
                                                      delegate() {
                                                          if(OnComplete != null) { OnComplete(); }
                                                      }));
	}

    /// <summary>
    /// Fades out NGUI widget
    /// </summary>
    /// <param name="widget">Widget.</param>
    /// <param name="time">Time.</param>
    /// <param name="OnComplete">On complete.</param>
    public static void FadeOut(UIWidget widget, float time, System.Action OnComplete)
    {
        // Same kill-then-tween-to-0 flow as the UIPanel overload; a null OnComplete is skipped.
        HOTween.Kill(widget);
        HOTween.To(widget, time, new TweenParms().Prop("alpha", 0).OnComplete(
                                                      delegate()
                                                      {
                                                          if (OnComplete != null) { OnComplete(); }
                                                      }));
    }

    /// <summary>
    /// Fades out the sprite of a game object
    /// </summary>
    /// <param name="go">Game object.</param>
    /// <param name="time">Time.</param>
    /// <param name="OnComplete">On complete.</param>
    public static void FadeOut(GameObject go, float time, Action OnComplete)
    {
        // With no tk2dSprite on the object nothing happens and OnComplete never fires. OnComplete
        // goes straight to the tk2dSprite overload, which calls it without a null check, so
        // callers should pass a non-null action here, unlike FadeIn(GameObject), which wraps it.
        tk2dSprite spr = go.GetComponent<tk2dSprite>();
        if (spr != null)
        {
            spr.SetCanCacheMesh(false);
            FadeOut(spr, time, OnComplete);
        }
    }

    public static void FadeOutArrow(GameObject arrow)
    {
        // Deactivates at once; no fade takes place.
        arrow.SetActive (false);
    }

    /// <summary>
    /// Decides whether a wonder bonus gets an info bar row. The colosseum empower and brandenburg
    /// lockdown spells, and mercenary troop hires, are left out; every other combination passes.
    /// The key checks apply only together with the matching bonusType, so the same keys under
    /// another bonusType still pass.
    /// </summary>
    private static bool IsBonusInBarInfo(WonderBonus bonus)
    {
        if (bonus.bonusType == TagEnum.wonder_spell)
        {
            if (bonus.key == TagEnum.wonder_colosseum_empower || bonus.key == TagEnum.wonder_brandenburg_lockdown)
            {
                return false;
            }
        }

        if (bonus.bonusType == TagEnum.wonder_hire_troop && bonus.key == TagEnum.mercenary)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds the info bar rows for a wonder at the given level. Each bonus from every list in
    /// wonderBonuses is set to that level's values, turned into a row if it qualifies, then set
    /// back to level 1 values. The bonus objects belong to the config itself. So while this runs,
    /// anything reading them sees the requested level, and afterwards they hold level 1 values
    /// whatever they held before. Row order follows the enumeration of the dictionary values, then
    /// list order.
    /// </summary>
    public static List<InfoBarData> FillWonderInfo(TagEnum item, int level = 1)
    {
        EntityConfig entityConfig = EntityConfig.Get(item);

        List<InfoBarData> entries = new List<InfoBarData>();
        foreach (List<WonderBonus> bonuses in entityConfig.wonderHelperConfig.wonderBonuses.Values)
        {
            foreach (WonderBonus bonus in bonuses)
            {
                // The int cast truncates the level amount, e.g. 12.8 becomes 12 in amount, while
                // SetAmountsAge receives the untruncated value.
                bonus.amount = (int)bonus.GetAmountByLevel(level);
                bonus.SetAmountsAge(bonus.GetAmountByLevel(level));

                // RANGE bonuses, bonuses excluded by IsBonusInBarInfo and bonuses with
                // descriptionID 0 add no row, but they are still reset to level 1 below.
                if (bonus.key != TagEnum.RANGE && IsBonusInBarInfo(bonus))
                {
                    if (bonus.descriptionID != 0)
                    {
                        // The plain amount is the fallback for any bonusType or sub-case not
                        // matched below; for example, a wonder_stat key outside the listed cases
                        // shows just "15".
                        string amountString = bonus.amount.ToString();
                        string key = Tag.GetStringFromTag(bonus.key);

                        if (bonus.bonusType == TagEnum.wonder_harvest)
                        {
                            amountString = "+" + bonus.amount + "%";
                        }
                        else if (bonus.bonusType == TagEnum.wonder_road_bonus)
                        {
                            amountString = "+" + bonus.amount + "%";
                        }
                        else if (bonus.bonusType == TagEnum.wonder_stat)
                        {
                            
                            // Worked case: amount 15 with a key string containing "boost" and
                            // "time" but not "harvest" gives "-15%"; one that also contains
                            // "harvest" gives "+15%". SLOW is routed here too and is judged by its
                            // key string the same way.
                            if (key.Contains("boost") || bonus.key == TagEnum.SLOW)
                            {
                                if (key.Contains("time") && !key.Contains("harvest"))
                                {
                                    amountString = "-" + bonus.amount + "%";
                                }
                                else
                                {
                                    amountString = "+" + bonus.amount + "%";
                                }
                            }
                            else if (bonus.key == TagEnum.wonder_heal)
                            {
                                // Heal shows the amount for the player's current age rather than
                                // the level amount computed above.
                                int age = bonus.GetAmount(Main.GetInstance().pm.GetAge());
                                amountString = age.ToString();
                            }
                            else if (key.Contains("defender_"))
                            {
                                // Defender keys show a troop display name instead of a number,
                                // resolved for the player's nation and the highest garrison
                                // defender level.
                                amountString = TroopConfig.GetDisplayName(bonus.key, Main.GetInstance().pm.GetNation(), GetHighestGarrisonDefenderLevel());
                            }
							else if (bonus.key == TagEnum.wonder_battle_pulse)
							{
								amountString = UIMarkup.GetTimeString(bonus.amount);
							}
                        }
                        else if (bonus.bonusType == TagEnum.wonder_player_stat)
                        {
                            // COLLECTIBLES gets a bare "+amount". Other player stats get a sign,
                            // the delimited amount and "%" when isPercent is set. For example, a
                            // key string containing "DISCOUNT" with amount 5 and isPercent set
                            // gives "-", then the formatted 5, then "%".
                            if (bonus.key != TagEnum.COLLECTIBLES)
                            {
                                if (key.Contains("DISCOUNT"))
                                {
                                    amountString = "-";
                                }
                                else
                                {
                                    amountString = "+";
                                }

                                amountString += NumericFormatter.ToDelimitedString(bonus.amount);

                                if (bonus.isPercent)
                                {
                                    amountString += "%";
                                }
                            }
                            else
                            {
                                amountString = "+" + bonus.amount;
                            }
                        }
                        else if (bonus.bonusType == TagEnum.wonder_spell ||
                                 bonus.bonusType == TagEnum.wonder_hire_troop)
                        {
                            amountString = "+" + bonus.amount;
                        }
                        else if (bonus.bonusType == TagEnum.wonder_resource_generation)
                        {
                            // Like heal, resource generation uses the amount for the player's age,
                            // not the level amount.
                            amountString = "+" +
                                NumericFormatter.ToDelimitedString(bonus.GetAmount(Main.GetInstance().pm.GetAge()));
                        }
                        else if (bonus.bonusType == TagEnum.wonder_storage)
                        {
                            amountString = "+" + NumericFormatter.ToDelimitedString(bonus.amount);
                        }
                        else if (bonus.bonusType == TagEnum.wonder_processtime)
                        {
                            // Process time amounts are shown as a time string, as
                            // wonder_battle_pulse is above.
                            amountString = UIMarkup.GetTimeString(bonus.amount);
                        }

                        // Every row starts with the time bonus icon. The key checks below may
                        // override it, the first matching key wins, and keys not listed keep this
                        // icon.
                        InfoBarData data = new InfoBarData()
                        {
                            subtitle = LocMgr.instance.Get(bonus.descriptionID),
                            title = amountString,
                            spriteId = "icon_action_time_bonus",
                        };
                        

                        // Icon choice depends only on the key, so the same key gets the same icon
                        // under any bonusType.
                        if (bonus.key == TagEnum.GOLD || bonus.key == TagEnum.TOLL_BONUS)
                        {
                            data.spriteId = "icon_action_gold";
                        }
                        else if (bonus.key == TagEnum.FOOD)
                        {
                            data.spriteId = "icon_action_food";
                        }
                        else if (bonus.key == TagEnum.OIL)
                        {
                            data.spriteId = "icon_action_OIL";
                        }
                        else if (bonus.key == TagEnum.DEFENDER_HEALTH_BONUS ||
                            bonus.key == TagEnum.boost_barracks_hitpoints ||
                            bonus.key == TagEnum.boost_castle_hitpoints ||
                            bonus.key == TagEnum.TECH_TROOP_HITPOINT_BONUS ||
                            bonus.key == TagEnum.FARM_HEALTH_BONUS ||
                            bonus.key == TagEnum.CARAVAN_HEALTH_BONUS||
                            bonus.key == TagEnum.boost_wall_hitpoints ||
                            bonus.key == TagEnum.TECH_DEFENDER_INFANTRY_HITPOINT_BONUS)
                        {
                            data.spriteId = "icon_action_hitpoints";
                        }
                        else if (bonus.key == TagEnum.boost_gather_amount ||
                                 bonus.key == TagEnum.TECH_COST_DISCOUNT ||
                                 bonus.key == TagEnum.UNIT_UPGRADE_DISCOUNT ||
                                 bonus.key == TagEnum.LOOT_REFUND ||
                                 bonus.key == TagEnum.STEALING_BONUS ||
                                 bonus.key == TagEnum.COLLECTIBLES ||
                                 bonus.key == TagEnum.COLLECTIBLE)
                        {
                            data.spriteId = "icon_action_chest";
                        }
                        else if (bonus.key == TagEnum.wonder_heal)
                        {
                            data.spriteId = "icon_action_healing";
                        }
                        else if (bonus.key == TagEnum.SLOW)
                        {
                            data.spriteId = "icon_action_slows";
                        }
                        else if (bonus.key == TagEnum.boost_harvest_time)
                        {
                            data.spriteId = "icon_action_food";
                        }
                        else if (bonus.key == TagEnum.wonder_summon_terracottaarmy)
                        {
                            data.spriteId = "icon_action_troop_type_a";
                        }
                        else if (bonus.key == TagEnum.wonder_colosseum_empower)
                        {
                            data.spriteId = "icon_action_donate_capacity";
                        }
                        else if (bonus.key == TagEnum.wonder_brandenburg_lockdown)
                        {
                            data.spriteId = "icon_action_donate_capacity";
                        }
                        else if (bonus.key == TagEnum.defender_soldier)
                        {
                            data.spriteId = "icon_action_defender_type";
                        }
                        else if (bonus.key == TagEnum.NUM_DEFENDERS)
                        {
                            data.spriteId = "icon_action_wave_size";
                        }
                        else if (bonus.key == TagEnum.DEFENDERS)
                        {
                            data.spriteId = "icon_action_max_defenders";
                        }
                        else if (bonus.key == TagEnum.mercenary)
                        {
                            data.spriteId = "icon_action_troop_type_b";
                        }
                        else if (bonus.key == TagEnum.FACTORY_TROOP_ATTACK_BONUS ||
                                 bonus.key == TagEnum.AIRSTRIP_TROOP_ATTACK_BONUS)
                        {
                            data.spriteId = "icon_action_dps";
                        }
                        else if (bonus.key == TagEnum.WONDER_VAULT_CAP_BONUS)
                        {
                            data.spriteId = "icon_action_vault";
                        }
                        else if (bonus.key == TagEnum.PARTISAN_DEFENDERS)
                        {
                            data.spriteId = "icon_action_wave_size";
                        }
                        entries.Add(data);
                    }
                }

                // This reset runs for every bonus, including those that made no row, so the whole
                // config ends at level 1 values.
                bonus.amount = (int)bonus.GetAmountByLevel(1);
                bonus.SetAmountsAge(bonus.GetAmountByLevel(1));
            }
        }
        return entries;
    }

    // Filter out characters that are part of surrogate pairs, which won't
    // render right if they are at the end of word and the next word wraps.
    public static char FilterOutUnsupportedEmojis(string text, int charIndex, char addedChar)
    {
        // Both halves of a surrogate pair map to '\0'; every other char is returned unchanged.
        return char.IsSurrogate(addedChar) ? '\0' : addedChar;
    }

	/// <summary>
	/// Searches rings of distance 1 to 19 around defaultPos first, then the same rings around the
	/// origin, and stops at the first hit. If all 38 ring searches fail, result is Vector3.zero and
	/// false is returned.
	/// </summary>
	public static bool FindCanPlaceSpot(EntityController ec,
                                        out Vector3 result,
                                        Vector3 defaultPos)
	{
		for (int distance = 1; distance < 20; distance ++) 
		{
			if(FindCanPlaceSpot(ec, distance, out result, defaultPos))
			{
				return true;
			}
		}
		
		// The second pass recenters on the origin, so a spot can be found even when every cell
		// near defaultPos is blocked.
		for (int distance = 1; distance < 20; distance ++) 
		{
			if(FindCanPlaceSpot(ec, distance, out result, Vector3.zero))
			{
				return true;
			}
		}
		
		// This overwrites the defaultPos that the failing inner call left in result.
		result = Vector3.zero;
		return false;
	}

    /// <summary>
    /// Tests the border cells of a square centered on defaultPos and returns the first allowed one
    /// in x-then-y scan order. Trace for distance 1: i is 2 and x and y run 0 to 2. The border
    /// check keeps 8 of the 9 cells, and the offsets x - i/2 span -1 to 1, so the 8 neighbours of
    /// defaultPos are tried and the center is skipped. For distance 2, i is 3 and the offsets are
    /// -1.5, -0.5, 0.5 and 1.5 before EntityClamp.
    /// </summary>
    public static bool FindCanPlaceSpot(EntityController ec,
                                        int distance, 
                                        out Vector3 result,
                                        Vector3 defaultPos)
    {
        float i = distance + 1;

        for (float x = 0; x < i + 1; ++x)
        {
            for (float y = 0; y < i + 1; ++y)
            {
                if (x == 0 ||
                    x == i ||
                    y == 0 ||
                    y == i)
                {
                    Vector3 searchResult = EntityClamp(ec, 
                        new Vector3(x - i / 2, y - i / 2, 0) + defaultPos);

                    // Caravans are checked by position alone. Other entities are moved onto each
                    // candidate and then checked with BuildingPlacementAllowed, which takes the
                    // entity, so the isobody has to be positioned first. On failure, a non-caravan
                    // entity is left at the last candidate tried.
                    if (ec.HasTag (TagEnum.caravan)) 
                    {
                        if(IsPlacementAllowed(searchResult))
                        {
                            result = searchResult;
                            return true;
                        }
                    }
                    else 
                    {
                        ec.isobody.SetPosition (searchResult, true);

                        if (BuildingPlacementAllowed (ec)) 
                        {
                            result = searchResult;
                            return true;
                        }
                    }
                }
            }
        }

        // Unlike the outer overload, this one leaves defaultPos in result on failure.
        result = defaultPos;
        return false;
    }

    /// <summary>
    /// For each distance from 1 to 19, tries the four sign pairs (1,1), (1,-1), (-1,1) and (-1,-1)
    /// in that order and returns on the first hit. If none succeeds, result is Vector3.zero and
    /// false is returned.
    /// </summary>
    public static bool FindCanPlaceSpotSpecial(EntityController ec,
                                        out Vector3 result)
    {
        bool can = false;
        for (int distance = 1; distance < 20; distance++)
        {
            can = FindCanPlaceSpot(ec, out result, Vector3.zero);
            // xSign and ySign each take 1 then -1; the loop ends when the value reaches -3.
            for (int xSign = 1; xSign >= -1; xSign -= 2)
            {
                for (int ySign = 1; ySign >= -1; ySign -= 2)
                {
                    if (FindCanPlaceSpotSpecial(ec, distance, out result, xSign, ySign))
                    {
                        return true;
                    }
                }
            }
        }

        result = Vector3.zero;
        return false;

    }

    /// <summary>
    /// Like FindCanPlaceSpot, but the ring is anchored at the origin and shifted by direction. A
    /// positive sign subtracts i/2, which centers the ring on the origin; a negative sign adds i/2,
    /// which moves it to the positive side. Trace for distance 1 with dirX -1: i is 2, x runs 0 to
    /// 2, and the x offsets x + 1 are 1 to 3. Only the sign of dirX and dirY matters. There is no
    /// caravan case, so every candidate moves the entity's isobody.
    /// </summary>
    public static bool FindCanPlaceSpotSpecial(EntityController ec,
                                        int distance, 
                                        out Vector3 result, int dirX, int dirY)
    {
        float i = distance + 1;

        for (float x = 0; x < i + 1; ++x)
        {
            for (float y = 0; y < i + 1; ++y)
            {
                if (x == 0 ||
                    x == i ||
                    y == 0 ||
                    y == i)
                {
                    Vector3 searchResult = EntityClamp(ec, 
                        new Vector3(x - Mathf.Sign(dirX) * i / 2, y - Mathf.Sign(dirY) * i / 2, 0));

                    ec.isobody.SetPosition (searchResult, true);

                    if (BuildingPlacementAllowed (ec)) 
                    {
                        result = searchResult;
                        return true;
                    }
                    
                }
            }
        }

        result = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Picks whichever of the four orthogonal neighbours of worldPos (left, down, right, up) lies
    /// closest to the entity's isobody position. Each neighbour is truncated to ints and converted
    /// with WorldToGame before measuring, yet the untruncated world position is returned. Squared
    /// distance keeps the same order as true distance without a square root. The strict &lt; means
    /// a tie keeps the earlier neighbour in list order.
    /// </summary>
    public static Vector3 FindClosestNonDiagonalGridSquare(EntityController ec,
                                                    Vector3 worldPos)
    {
        List<Vector3> worldPositions = new List<Vector3>()
            {
                new Vector3(worldPos.x - 1, worldPos.y, 0),
                new Vector3(worldPos.x, worldPos.y - 1, 0),
                new Vector3(worldPos.x + 1, worldPos.y, 0),
                new Vector3(worldPos.x, worldPos.y + 1, 0),
            };

        float closestDistance = float.MaxValue;
        // worldPos is returned only if no neighbour's distance is below float.MaxValue.
        Vector3 closestPosition = worldPos;

        foreach (Vector3 position in worldPositions)
        {

            float distance =
                Vector3.SqrMagnitude(Util.WorldToGame((int)position.x, (int)position.y) - ec.isobody.position);

            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestPosition = position;
            }
        }
        
        return closestPosition;
    }

    /// <summary>
    /// Tries distances 1 to 4 around the entity's bounds and stops at the first that yields a spot.
    /// found starts false, so the distance 1 call always runs. If all four fail, result holds the
    /// Vector3.zero set by the distance 4 call.
    /// </summary>
    public static bool FindSpotAround(EntityController ec, out Vector3 result, List<TagEnum> filterOuts, List<TagEnum> filterIns)
    {
        bool found = false;
        result = Vector3.zero;

        if (!found)
        {
            found = FindSpotAround(ec, 1, out result, filterOuts, filterIns);
        }

        if (!found)
        {
            found = FindSpotAround(ec, 2, out result, filterOuts, filterIns);
        }

        if (!found)
        {
            found = FindSpotAround(ec, 3, out result, filterOuts, filterIns);
        }

        if (!found)
        {
            found = FindSpotAround(ec, 4, out result, filterOuts, filterIns);
        }

        return found;
    }

    /// <summary>
    /// Collects every border cell of a square around the bounds center that passes
    /// CheckPositionByTags with both filter lists, then returns one at random. The ring size uses
    /// only bounds.size.x. Trace: size.x 2 and distance 1 give iterateto 3, so x and y run 0 to 3
    /// and 12 border cells at offsets -1.5 to 1.5 from the center are tested. Unlike
    /// FindCanPlaceSpot, the entity isn't moved, and the result isn't the first hit in scan order.
    /// </summary>
    public static bool FindSpotAround(EntityController ec, int distance, out Vector3 result, List<TagEnum> filterOuts, List<TagEnum> filterIns)
    {
        Bounds bounds = ec.GetBounds ();
        float iterateto = bounds.size.x + distance;
        List<Vector3> results = new List<Vector3> ();

        for(float x = 0; x < iterateto+1; ++x)
        {
            for(float y = 0; y < iterateto+1; ++y)
            {
                if(x == 0 || x == iterateto || y == 0 || y == iterateto)
                {
                    Vector3 pos = new Vector3 (x - iterateto/2 + bounds.center.x, y - iterateto/2 + bounds.center.y, 0);
                    // Each candidate is passed through ClampV3 with 1 before testing, so the
                    // tested and returned position is the clamped one.
                    pos = Util.ClampV3(pos, 1);

                    if (CheckPositionByTags (pos, filterOuts, filterIns))
                    {
                        results.Add (pos);
                    }
                }
            }
        }
        if (results.Count > 0) 
        {
            // The pick is made with Util.RandomRange over 0 and the result count, so repeated
            // calls can return different cells.
            result = results [Util.RandomRange(0,results.Count)];
            return true;
        }
        else 
        {
            result = Vector3.zero;
            return false;
        }
    }

    /// <summary>
    /// Same 1 to 4 escalation as FindSpotAround, but each cell is tested with
    /// IsCompletelyOpenGridSquare instead of tag filters.
    /// </summary>
    public static bool FindVacantAround(EntityController ec, out Vector3 result)
    {
        bool found = false;
        result = Vector3.zero;

        if (!found)
        {
            found = FindVacantAround (ec, 1, out result);
        }

        if (!found)
        {
            found = FindVacantAround (ec, 2, out result);
        }

        if (!found)
        {
            found = FindVacantAround (ec, 3, out result);
        }

        if (!found)
        {
            found = FindVacantAround (ec, 4, out result);
        }

        return found;
    }


    /// <summary>
    /// Same ring scan, clamping and random pick as the tag-filtered FindSpotAround, but a cell
    /// counts only if IsCompletelyOpenGridSquare accepts it.
    /// </summary>
    public static bool FindVacantAround(EntityController ec, int distance, out Vector3 result)
    {
        Bounds bounds = ec.GetBounds ();
        float iterateto = bounds.size.x + distance;
        List<Vector3> results = new List<Vector3> ();
        
        for(float x = 0; x < iterateto+1; ++x)
        {
            for(float y = 0; y < iterateto+1; ++y)
            {
                if(x == 0 || x == iterateto || y == 0 || y == iterateto)
                {
                    Vector3 pos = new Vector3 (x - iterateto/2+ bounds.center.x, y - iterateto/2 + bounds.center.y, 0);
                    pos = Util.ClampV3(pos, 1);
                    
                    if (IsCompletelyOpenGridSquare (pos))
                    {
                        results.Add (pos);
                    }
                }
            }
        }
        if (results.Count > 0) 
        {
            result = results [Util.RandomRange(0,results.Count)];
            return true;
        }
        else 
        {
            result = Vector3.zero;
            return false;
        }
    }

    /// <summary>
    /// Matches FindVacantAround except that the final pick is made with Util.RandomRangeForBattle.
    /// </summary>
    public static bool FindVacantAroundForBattle(EntityController ec, out Vector3 result)
    {
        bool found = false;
        result = Vector3.zero;

        if (!found)
        {
            found = FindVacantAroundForBattle (ec, 1, out result);
        }

        if (!found)
        {
            found = FindVacantAroundForBattle (ec, 2, out result);
        }

        if (!found)
        {
            found = FindVacantAroundForBattle (ec, 3, out result);
        }

        if (!found)
        {
            found = FindVacantAroundForBattle (ec, 4, out result);
        }

        return found;
    }


    public static bool FindVacantAroundForBattle(EntityController ec, int distance, out Vector3 result)
    {
        Bounds bounds = ec.GetBounds ();
        float iterateto = bounds.size.x + distance;
        List<Vector3> results = new List<Vector3> ();
        
        for(float x = 0; x < iterateto+1; ++x)
        {
            for(float y = 0; y < iterateto+1; ++y)
            {
                if(x == 0 || x == iterateto || y == 0 || y == iterateto)
                {
                    Vector3 pos = new Vector3 (x - iterateto/2+ bounds.center.x, y - iterateto/2 + bounds.center.y, 0);
                    pos = Util.ClampV3(pos, 1);
                    
                    if (IsCompletelyOpenGridSquare (pos))
                    {
                        results.Add (pos);
                    }
                }
            }
        }
        if (results.Count > 0) 
        {
            // Util.RandomRangeForBattle replaces Util.RandomRange here; that is the only
            // difference from FindVacantAround.
            result = results [Util.RandomRangeForBattle(0,results.Count)];
            return true;
        }
        else 
        {
            result = Vector3.zero;
            return false;
        }
    }

    /// <summary>
    /// Food, gold and oil go through PlayResourceStolen with the target entity. Fruit plays a
    /// generic effect at the target's screen position and triggers its audio separately.
    /// </summary>
    public static void fireFoodParticles(EntityController target, int amount)
    {
        ParticleEffectsMgr.instance.PlayResourceStolen (TagEnum.FOOD, amount, target);
    }
    
    public static void fireFruitParticles(EntityController target, int amount)
    {
        // iso2Screen turns the target's isometric position into the screen position where the
        // effect plays.
        ParticleEffectsMgr.instance.Play (TagEnum.fruit_particle, 
                                          IsoTransform.iso2Screen(target.isobody.position),
                                          1, amount: amount);
        PlayParticleResourceAudio (TagEnum.fruit_particle, amount);
    }

    public static void fireGoldParticles(EntityController target, int amount)
    {
        ParticleEffectsMgr.instance.PlayResourceStolen (TagEnum.GOLD, amount, target);
    }

    public static void fireOilParticles(EntityController target, int amount)
    {
        ParticleEffectsMgr.instance.PlayResourceStolen (TagEnum.OIL, amount, target);
    }

    /// <summary>
    /// Inclusive at both ends: min 10 and max 20 are true for counts 10 through 20, and min above
    /// max is always false.
    /// </summary>
    public static bool FixedUpdateCountBetween(int min, int max)
    {
        return (Main.GetInstance ().GetFixedUpdateCount () >= min && Main.GetInstance ().GetFixedUpdateCount () <= max);
    }

    /// <summary>
    /// Sets every road entity to its max level and refreshes its display and entity state. The
    /// m_fixingRoadLevels flag makes a nested call during the loop, such as one reached from
    /// SetLevel or UpdateEntity, return at once instead of starting the loop again.
    /// </summary>
    public static void FixRoadLevels()
    {
        if (!m_fixingRoadLevels)
        {
            m_fixingRoadLevels = true;

            foreach (EntityController ec in Main.GetInstance().tagQuery.Get(TagEnum.road))
            {
                // Written once per road, so the attribute ends up holding the last road's max
                // level.
                Main.GetInstance().pm.attribs.attribs["road_level"] = ec.GetMaxLevel().ToString();
                ec.SetLevel(ec.GetMaxLevel());
                ec.UpdateDisplay();
                Main.GetInstance().UpdateEntity(ec);
            }

            m_fixingRoadLevels = false;
        }
    }

    public static void FlashImage(Vector3 location, string imageName)
    {
        // Shows a sprite at an isometric location for 1 s, fades its alpha to 0 over 0.25 s, then
        // returns it to the sprite pool under its name, about 1.25 s in total.
        GameObject moveToImage = GameObjectFactory.createSpriteByConfig(imageName);
        // A sprite with a TweenHandles from earlier use reuses it instead of getting a second one
        // added.
        TweenHandles th = moveToImage.GetComponent<TweenHandles>() != null ? moveToImage.GetComponent<TweenHandles>() : moveToImage.AddComponent<TweenHandles>();
        
        moveToImage.transform.localPosition = IsoTransform.iso2Screen(location);
        moveToImage.SetActive(true);
        // Alpha is set back to 1 because a sprite returned to the pool by this method last had
        // alpha 0.
        th.alpha = 1;

        Sequence mySequence = new Sequence(
            new SequenceParms().OnComplete(
                delegate()
                {
                    // The pool return sits in the sequence's OnComplete, so it happens only after
                    // the fade ends.
                    GameObjectFactory.AddToSpritePool(moveToImage.name, moveToImage);
                }));
        mySequence.AppendInterval(1.0f);
        mySequence.Append(HOTween.To(th, 0.25f, new TweenParms().Prop("alpha", 0f)));
        mySequence.Play();
    }

    public static void FlashMoveToImage(Vector3 location)
    {
        FlashImage(location, "moveToImage");
    }

    public static Vector3 FloorV3(Vector3 v3)
    {
        // Each component is floored separately; for example, (1.7, -0.2, 3) becomes (1, -1, 3),
        // with negatives rounded downward.
        return new Vector3(Mathf.Floor(v3.x), Mathf.Floor(v3.y), Mathf.Floor(v3.z));
    }

    public static void FlushAllPools()
    {
        GameObjectFactory.EmptySpritePool();

        if(ParticleEffectsMgr.instance != null)
        {
            // The particle flush is wrapped so an exception there is logged and the projectile,
            // entity and progress bar pools are still flushed. The null check skips it when no
            // particle manager exists.
            try
            {
       	        ParticleEffectsMgr.instance.FlushAllPools();
            }
            catch(Exception e)
            {
                Debug.LogError(e.Message.ToString());
            }
        }

        Projectile.FlushPool();

        GameObjectFactory.FlushEntityPool();

        GameObjectFactory.FlushProgressBarPool();
    }

    /// <summary>
    /// Sends one log entry. The entry is serialized to JSON, encoded as UTF-8 and sent to the
    /// host's /services/collector/raw path, with index, sourcetype, source and host in the query
    /// string. The request object is created here and not kept.
    /// </summary>
    public static void ForceSplunkLog(String message, bool bypassExperiment=false)
    {
        SplunkData entry = new SplunkData();
        entry.m_playerId = PlayerSessionManager.instance.config.playerID;
        // Platform and system language are joined with a single space.
        entry.m_platform = Application.platform.ToString() + " " + Application.systemLanguage.ToString();
        entry.m_build = Application.unityVersion;
        entry.m_version = Application.productName;
        entry.m_message = message;

        entry.m_date = SplunkNotifer.instance.GetCurrentTime();

        var jsonString = JsonWriter.Serialize(entry);
        byte[] data = System.Text.Encoding.UTF8.GetBytes(jsonString);
        
        string uriString = SplunkNotifer.instance.host + "/services/collector/raw";
        
        Uri u=new Uri(uriString);	
        // The index, sourcetype and source names are escaped with EscapeUriString, while the
        // device identifier goes in unescaped as the host value.
        u = new Uri(String.Format("{0}?index={1}&sourcetype={2}&source={3}&host={4}",u, Uri.EscapeUriString(SplunkNotifer.instance.indexName), Uri.EscapeUriString(SplunkNotifer.instance.sourcetype), Uri.EscapeUriString(SplunkNotifer.instance.source), SystemInfo.deviceUniqueIdentifier));

        var splunkHttpReq = new Dictionary<String,String>();
        splunkHttpReq.Add("Content-Type", "application/json");
        new SplunkHttpRequest(u, splunkHttpReq, data, null);
    }

    /// <summary>
    /// Forces a display refresh of builds with the given tag at the four orthogonal neighbours of
    /// position; diagonals and the position itself are left out.
    /// </summary>
    public static void ForceUpdateAdjacentDisplays(Vector3 position, TagEnum tag)
    {
        foreach (EntityController builds in Util.GetBuildsByTagByLocation(tag, position + new Vector3(-1, 0, 0)))
        {
            builds.ForcedUpdateDisplay();
        }

        foreach (EntityController builds in Util.GetBuildsByTagByLocation(tag, position + new Vector3(1, 0, 0)))
        {
            builds.ForcedUpdateDisplay();
        }

        foreach (EntityController builds in Util.GetBuildsByTagByLocation(tag, position + new Vector3(0, -1, 0)))
        {
            builds.ForcedUpdateDisplay();
        }

        foreach (EntityController builds in Util.GetBuildsByTagByLocation(tag, position + new Vector3(0, 1, 0)))
        {
            builds.ForcedUpdateDisplay();
        }
    }

    /// <summary>
    /// Bounces the object 30 units down over 0.5 s and back over 0.5 s, repeating forever because
    /// loops is -1. The start position is captured before the sequence plays, so each bounce
    /// returns to where the object was at call time. Nothing here stops the sequence, and calling
    /// again on the same object starts another.
    /// </summary>
    public static void FtueArrowBounce(GameObject go)
    {
        Sequence sequence  = new Sequence();
        Vector3 newpos = go.transform.localPosition;
        newpos.y -= 30;

        Vector3 oldpos = go.transform.localPosition;
        
        sequence.Append (HOTween.To (go.transform, 0.5f, new TweenParms().Prop ("localPosition", newpos)));
        sequence.Append (HOTween.To (go.transform, 0.5f, new TweenParms().Prop ("localPosition", oldpos)));
        sequence.loops = -1;
        sequence.Play ();
    }
}
