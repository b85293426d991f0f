/*
 * Exposes the special deal settings held in the owning entity's config. These are lists of tag and
 * FuzzedInt pairs for entities, resources, spells, stats and troops, plus tech names, an ftue
 * string and a store id. Each getter reads ec.c.specialDealHelperConfig at call time, so the
 * values follow whatever config the entity holds at that moment. Every method runs its static
 * hotfix delegate in place of its body when one is assigned; the constructor runs its delegate
 * after the body.
 */
using System.Collections.Generic;

using XLua;

public class SpecialDealHelper : IHelper
{
	/// <summary>
	/// Owning entity; only its config is read here.
	/// </summary>
	private EntityController ec;

	public SpecialDealHelper(EntityController ec)
	{
		this.ec = ec;
		// The constructor hotfix runs after ec is stored, in addition to the body.
		if (SpecialDealHelper._c__Hitfix0_ctor != null)
		{
			SpecialDealHelper._c__Hitfix0_ctor(this, ec);
		}
	}

	public List<KeyValuePair<TagEnum, FuzzedInt>> GetEntities()
	{
		if (SpecialDealHelper.__Hitfix0_GetEntities != null)
		{
			return SpecialDealHelper.__Hitfix0_GetEntities(this);
		}
		return this.ec.c.specialDealHelperConfig.entities;
	}

	public string GetFTUE()
	{
		if (SpecialDealHelper.__Hitfix0_GetFTUE != null)
		{
			return SpecialDealHelper.__Hitfix0_GetFTUE(this);
		}
		return this.ec.c.specialDealHelperConfig.ftue;
	}

	public List<KeyValuePair<TagEnum, FuzzedInt>> GetResources()
	{
		if (SpecialDealHelper.__Hitfix0_GetResources != null)
		{
			return SpecialDealHelper.__Hitfix0_GetResources(this);
		}
		return this.ec.c.specialDealHelperConfig.resources;
	}

	public List<KeyValuePair<TagEnum, FuzzedInt>> GetSpells()
	{
		if (SpecialDealHelper.__Hitfix0_GetSpells != null)
		{
			return SpecialDealHelper.__Hitfix0_GetSpells(this);
		}
		return this.ec.c.specialDealHelperConfig.spells;
	}

	public List<KeyValuePair<TagEnum, FuzzedInt>> GetStats()
	{
		if (SpecialDealHelper.__Hitfix0_GetStats != null)
		{
			return SpecialDealHelper.__Hitfix0_GetStats(this);
		}
		return this.ec.c.specialDealHelperConfig.stats;
	}

	/// <summary>
	/// Unlike the other getters, this calls the config's GetStoreId method instead of reading a
	/// field.
	/// </summary>
	public int GetStoreId()
	{
		if (SpecialDealHelper.__Hitfix0_GetStoreId != null)
		{
			return SpecialDealHelper.__Hitfix0_GetStoreId(this);
		}
		return this.ec.c.specialDealHelperConfig.GetStoreId();
	}

	/// <summary>
	/// Techs are plain strings, not TagEnum pairs like the other lists.
	/// </summary>
	public List<string> GetTechs()
	{
		if (SpecialDealHelper.__Hitfix0_GetTechs != null)
		{
			return SpecialDealHelper.__Hitfix0_GetTechs(this);
		}
		return this.ec.c.specialDealHelperConfig.techs;
	}

	public List<KeyValuePair<TagEnum, FuzzedInt>> GetTroops()
	{
		if (SpecialDealHelper.__Hitfix0_GetTroops != null)
		{
			return SpecialDealHelper.__Hitfix0_GetTroops(this);
		}
		return this.ec.c.specialDealHelperConfig.troops;
	}

	public void OnCompletePurchase()
	{
		if (SpecialDealHelper.__Hitfix0_OnCompletePurchase != null)
		{
			SpecialDealHelper.__Hitfix0_OnCompletePurchase(this);
			return;
		}
	}

	// Hotfix delegates

	private static __Gen_Hotfix_Delegate17 _c__Hitfix0_ctor;

	private static __Gen_Hotfix_Delegate326 __Hitfix0_GetEntities;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetFTUE;

	private static __Gen_Hotfix_Delegate326 __Hitfix0_GetResources;

	private static __Gen_Hotfix_Delegate326 __Hitfix0_GetSpells;

	private static __Gen_Hotfix_Delegate326 __Hitfix0_GetStats;

	private static __Gen_Hotfix_Delegate25 __Hitfix0_GetStoreId;

	private static __Gen_Hotfix_Delegate327 __Hitfix0_GetTechs;

	private static __Gen_Hotfix_Delegate326 __Hitfix0_GetTroops;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_OnCompletePurchase;
}
