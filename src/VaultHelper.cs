/*
 * Manages a building's vault, which holds one resource type at a time. Deposit takes resources
 * from the player's totals and records the key, amount and time. Withdraw returns the amount, with
 * interest added and capped at capacity, once the wait has passed and storage has room. The stored
 * amount, deposit time and recorded wonder bonus are fuzzed values, created, read and written only
 * with the shared static coefficients. FixedUpdate shows or hides the harvest pick from CanHarvest
 * and the two hide flags, and GetSaveObject and LoadObject save and restore the state as a string
 * dictionary.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class VaultHelper : IHelper
{
	private const int FAKE_RANDOM = 123456789;
	private const uint VAULT_XOR1 = 0xABF125D6;
	private const uint VAULT_XOR2 = 0x59D6BCA5;

	/// <summary>
	/// Shared by every instance; each fuzzed amount and flag is created, read and written with this
	/// same set.
	/// </summary>
	private static FuzzingCoefficients vaultAmountCoefficients;
	private static FuzzingCoefficients vaultTimeCoefficients;

	private EntityController ec;
	private FuzzedInt m_storedAmount;
	private TagEnum m_storedKey;
	private FuzzedLong m_depositTime;
	private FuzzedInt m_wonderBonusAmount;
	private FuzzedInt m_hadWonder;
	private GuitarPickController m_guitarPick;
	private bool m_hideDisabledPick;
	private bool m_hideGuitarPick;
	
	public VaultHelper( EntityController ec )
	{
		this.ec = ec;

		// Runs after the static constructor has filled the coefficients, so every value starts at
		// zero with them in place.
		this.m_storedAmount = FuzzedInt.Create( ref vaultAmountCoefficients, 0 );
		this.m_depositTime = FuzzedLong.Create( ref vaultTimeCoefficients, 0 );
		this.m_wonderBonusAmount = FuzzedInt.Create( ref vaultAmountCoefficients, 0 );
		this.m_hadWonder = FuzzedInt.Create( ref vaultAmountCoefficients, 0 );
	}
	
	static VaultHelper()
	{
	    // Both sets get identical constants; the deposit time still goes through its own set.
	    vaultAmountCoefficients = new FuzzingCoefficients()
	    {
	    	random = FAKE_RANDOM,
	    	xor1 = VAULT_XOR1,
	    	xor2 = VAULT_XOR2
	    };
	    
		vaultTimeCoefficients = new FuzzingCoefficients()
		{
			random = FAKE_RANDOM,
			xor1 = VAULT_XOR1,
			xor2 = VAULT_XOR2
		};
	}

	/// <summary>
	/// Food and gold deposits need only an empty vault, and emptiness is judged by the stored key,
	/// not the amount.
	/// </summary>
	public bool CanDepositFoodGold()
	{
		return this.IsEmpty();
	}

	public bool CanDepositOil()
	{
		// Oil also needs some oil capacity, so a base oil capacity of 0 with no tech bonus blocks
		// oil even when the vault is empty.
		if (this.GetOilCapacity() < 1)
		{
			return false;
		}

		return this.IsEmpty();
	}

	public bool CanHarvest()
	{
		if ( ec.IsUpgrading() )
		{
			return false;
		}
		
		// Asking with the vault's own key always returns the clamped, interest-adjusted amount, so
		// an empty or zero amount blocks harvesting.
		int storedAmount = this.GetStoredAmount( this.GetStoredKey() );
		bool timePassed = this.HasWithdrawTimePassed();
		return storedAmount > 0 && timePassed;
	}

	public void Deposit( TagEnum resourceKey, int resourceAmount )
	{
		// Totals are read before SimSubtract so the spend event reports the player's resources as
		// they were before the deposit.
		int resourcesBeforeDeposit = Main.GetInstance().pm.GetTotalStat( resourceKey );
		int resourceCapacity = Main.GetInstance().pm.GetTotalMaxStat( resourceKey );
		Analytics.GetEvent<SpendEvent>( null ).Deposit( this.ec, resourceKey, resourceAmount, resourcesBeforeDeposit, resourceCapacity );
		
		// Deposit does not check IsEmpty: the amount is added to whatever is stored while the key
		// and time are overwritten, so callers gate it with CanDepositFoodGold or CanDepositOil.
		this.m_storedKey = resourceKey;
		this.m_storedAmount.Add( ref vaultAmountCoefficients, resourceAmount );
		this.m_depositTime.Set( ref vaultTimeCoefficients, Convert.ToInt64(Main.getTime()) );
        // Records the wonder bonus active at deposit time so GetFoodGoldCapacity can keep counting
        // it after the bonus stat drops to zero; with no active bonus, earlier recorded values
        // stay as they are.
        if ( this.ec.pm.GetTotalStat( TagEnum.WONDER_VAULT_CAP_BONUS ) > 0 )
        {
            this.m_hadWonder.Set(ref vaultAmountCoefficients, 1);
            this.m_wonderBonusAmount.Set(ref vaultAmountCoefficients, this.ec.pm.GetTotalStat(TagEnum.WONDER_VAULT_CAP_BONUS));
        }
		
		this.ec.pm.SimSubtract( resourceKey, resourceAmount );
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(resourceKey, resourceAmount, BgAnalysis.ChangeReason.VAULT_PUTIN);
		Main.GetInstance().UpdateEntity( this.ec );
		Main.GetInstance().SavePlayerState();
	}

	public void DoDoubleTapAction()
	{
		// Only a built vault (level 1 or higher) that is neither upgrading nor researching opens
		// the vault window.
		if ( !ec.IsUpgrading() && !ec.IsResearching() && ec.GetLevel() >= 1)
		{
			WinMgr.GetInstance().ShowVaultWin(ec);
		}
	}
	
	public void DoHarvest()
	{
		// Hides the pick, so ShouldHarvestOnTap and FixedUpdate stop offering harvest until Reset
		// or SetHideGuitarPick(false).
		this.SetHideGuitarPick( true );
	}
	
	private void EnsureGuitarPick()
	{
		// Created on first need and reused afterwards; FixedUpdate calls this before touching the
		// pick.
		if ( this.m_guitarPick == null )
		{
			GuitarPick.Icon icon = GuitarPick.Icon.Vault;
            this.m_guitarPick = Util.AttachGuitarpickToGameObject(this.ec, icon);
		}
	}

	public void FillActionIconDataList( List<ActionIconData> actionIconDataList )
	{
		if ( !ec.IsUpgrading() )
		{
			ActionIconData data = new ActionIconData
				{
				id = "action_vault", title = Main.GetInstance().miscMessagesMgr.GetWithLoc( "action_vault" ), icon = "vaulticon", action = () =>
					{
						WinMgr.GetInstance().ShowVaultWin(ec);
					}
				};
			actionIconDataList.Add(data);
		}
	}

	public void FillInfoBarDataList( List<InfoBarData> infoBarDataList )
	{
		string title = string.Empty;
		// An amount under 1 shows the localized empty text; otherwise the title shows the raw
		// stored amount, with no interest or cap, followed by the resource icon.
		if(this.m_storedAmount.Get(ref vaultAmountCoefficients) < 1)
		{
			title = Main.GetInstance().miscMessagesMgr.GetWithLoc("vault_empty");
		}
		else
		{
			title = NumericFormatter.ToDelimitedString(this.m_storedAmount.Get(ref vaultAmountCoefficients)) + UIMarkup.GetResourceTextIcon(this.m_storedKey);
		}

		InfoBarData infoBar = new InfoBarData
		{
			subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_vault"),
			title = title, spriteId = "icon_action_vault"
		};

		infoBarDataList.Add( infoBar );
	}

	public void FillNextLevelDataList( List<InfoBarData> infoBarDataList )
	{
        // Current and max add the tech bonus and the live wonder bonus to the level values, while
        // the next-level change is the bare level amount and is shown only when positive.
        int current = ec.GetCurrentLevelAmount(TagEnum.vault_capacity) + ec.pm.GetTotalStat(TagEnum.TECH_VAULT_CAPACITY_BONUS) + ec.pm.GetTotalStat(TagEnum.WONDER_VAULT_CAP_BONUS);
        int changedAmount = ec.GetNextLevelAmount(TagEnum.vault_capacity); 
        int max = ec.GetMaxLevelAmount(TagEnum.vault_capacity) + ec.pm.GetTotalStat(TagEnum.TECH_VAULT_CAPACITY_BONUS) + ec.pm.GetTotalStat(TagEnum.WONDER_VAULT_CAP_BONUS);
		InfoBarData infoBar = new InfoBarData
		{
			subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc( "action_vault" ), current = current, max = max,
			title = NumericFormatter.ToDelimitedString( current )
		};

		if ( changedAmount > 0 )
		{
			infoBar.changedAmount = NumericFormatter.ToDelimitedString( changedAmount );
		}

		infoBar.spriteId = "icon_action_vault";
		infoBarDataList.Add( infoBar );
	}

	public void FixedUpdate()
	{
		// The pick is shown only at the peaceful home, while the building is not upgrading and the
		// pick is not hidden as disabled.
		if (Main.GetInstance().IsAtPeacefulHome() && !ec.IsUpgrading() && !this.m_hideDisabledPick)
		{
			if (this.CanHarvest() && !this.m_hideGuitarPick)
			{
				this.EnsureGuitarPick();
				Util.EnableGameObject( this.m_guitarPick.gameObject );
				// A disabled background marks that the player cannot hold more of the stored
				// resource.
				if ( !ec.pm.CanHoldMoreResource( this.GetStoredKey() ) )
				{
					this.m_guitarPick.ShowDisabledBackground();
				}
				else
				{
					this.m_guitarPick.ShowEnabledBackground();
				}
			}
			else if ( this.m_guitarPick != null )
			{
				Util.DisableGameObject( this.m_guitarPick.gameObject );
			}
		}
		else
		{
			// Outside that state, the disabled-hide flag clears itself once storage has room
			// again, and the pick is hidden.
			if ( this.m_hideDisabledPick && ec.pm.CanHoldMoreResource( this.GetStoredKey() ) )
			{
				this.m_hideDisabledPick = false;
			}
			
			if ( this.m_guitarPick != null && this.m_guitarPick != null )
			{
				Util.DisableGameObject( this.m_guitarPick.gameObject );
			}
		}
	}

	/// <summary>
	/// Clamps the raw amount to the range 0 to capacity for the stored key, then adds interest as a
	/// percent only once the wait has passed. Example: stored 1000, capacity 800, interest 10 gives
	/// 800 * 110 / 100 = 880; before the wait ends the result is 800.
	/// </summary>
	public int GetAmountAfterInterest()
	{
		bool timePassed = this.HasWithdrawTimePassed();
		int interest = this.ec.pm.GetTotalStat( TagEnum.TECH_VAULT_INTEREST );
		int amount = this.m_storedAmount.Get(ref vaultAmountCoefficients);

		int resourceCapacity = this.GetFoodGoldCapacity();
		// Oil uses oil capacity; any other key, including NULL, uses the food and gold capacity.
		if ( this.m_storedKey == TagEnum.OIL )
		{
			resourceCapacity = this.GetOilCapacity();
		}

		if ( amount > resourceCapacity )
		{
			amount = resourceCapacity;
		}
		else if ( amount < 0 )
		{
			amount = 0;
		}

		if ( interest > 0 && timePassed )
		{
			float multiplier = ( 100 + interest );
			// Convert.ToInt32 rounds the float to nearest with ties to even: 5 at 10 percent gives
			// 5.5, which becomes 6, and 7 at 50 percent gives 10.5, which becomes 10.
			return Convert.ToInt32( amount * multiplier / 100 );
		}
		return amount;
	}

	public double GetDepositTime()
	{
		return Convert.ToDouble(this.m_depositTime.Get(ref vaultTimeCoefficients));
	}

	public int GetFoodGoldCapacity()
	{
		var vault_capacity = this.ec.GetStats().Get( TagEnum.vault_capacity ) + 
			this.ec.pm.GetTotalStat( TagEnum.TECH_VAULT_CAPACITY_BONUS );
        vault_capacity += this.ec.pm.GetTotalStat( TagEnum.WONDER_VAULT_CAP_BONUS );

        // The recorded bonus is added only while the live wonder stat is zero, so it never counts
        // twice. Example: level 1000 + tech 200 + wonder 300 = 1500; once the wonder stat is 0 and
        // 300 was recorded, 1200 + 300 = 1500 again.
        if (this.ec.pm.GetTotalStat(TagEnum.WONDER_VAULT_CAP_BONUS) == 0 && this.m_hadWonder.Get(ref vaultAmountCoefficients) > 0)
        {
            vault_capacity += this.m_wonderBonusAmount.Get(ref vaultAmountCoefficients);
        }

		return vault_capacity;
	}

	public int GetOilCapacity()
	{
		return this.ec.GetStats().Get( TagEnum.vault_oil_capacity ) +
			this.ec.pm.GetTotalStat( TagEnum.TECH_vault_oil_capacity );
	}

	public int GetPotentialOilCapacity()
	{
		int captype = this.ec.GetStats().Get( TagEnum.vault_oil_capacity );
		
		// Adds the first TECH_vault_oil_capacity delta in that tech's non-persistent deltas
		// without checking the player's stats; with no such delta the base capacity is returned
		// alone.
		List<DeltaConfig> config_deltas = TechConfig.Get( "ep_industrial_x_03" ).nonPersistentDeltas;
		foreach( DeltaConfig delta in config_deltas )
		{
			if ( delta.tag == TagEnum.TECH_vault_oil_capacity )
			{
				return captype + delta.GetAmount();
			}
		}

		return captype;
	}

	public object GetSaveObject()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["m_storedAmount"] = this.m_storedAmount.Get(ref vaultAmountCoefficients).ToString();
		dict["m_storedKey"] = Tag.GetStringFromTag(m_storedKey);
		dict["m_depositTime"] = this.m_depositTime.Get(ref vaultTimeCoefficients).ToString();
		dict["m_hadWonder"] = this.m_hadWonder.Get(ref vaultAmountCoefficients).ToString();
		dict["m_wonderBonusAmount"] = this.m_wonderBonusAmount.Get(ref vaultAmountCoefficients).ToString();

		return dict;
	}

	public int GetStoredAmount(TagEnum resourceKey)
	{
		// Any other key reports 0.
		if ( resourceKey == this.m_storedKey )
		{
			return this.GetAmountAfterInterest();
		}
		return 0;
	}

	public TagEnum GetStoredKey()
	{
		return this.m_storedKey;
	}

	private bool HasWithdrawTimePassed()
	{
		double depositTime = this.ec.GetDepositTime();
		double waitTime = this.ec.GetStats().Get( TagEnum.vault_withdrawal_time );
		// Example: deposit at 1000, wait 3600 and now 4700 give 1000 + 3600 - 4700 = -100, so the
		// wait has passed; exactly zero also counts as passed.
		double remainingTime = depositTime + waitTime - Main.getTime();

		return remainingTime <= 0;
	}

	public bool IsBoosted()
	{
		bool hasPassed = this.HasWithdrawTimePassed();
		int interest = Main.GetInstance().pm.GetTotalStat( TagEnum.TECH_VAULT_INTEREST );
		// True when the wait has passed and some vault interest is owned.
		return hasPassed && interest > 0;
	}

	private bool IsEmpty()
	{
		// Emptiness depends on the key alone; Withdraw and Reset set it to NULL.
		return this.m_storedKey == TagEnum.NULL;
	}

	public void LoadObject( object obj )
	{
		Dictionary<string, object> dict = obj as Dictionary<string,object>;
		
		// The amount, key and deposit time entries are required; the time is parsed as a double
		// and then converted to long.
		this.m_storedAmount.Set(ref vaultAmountCoefficients, int.Parse((String)dict["m_storedAmount"]));
		this.m_storedKey = Tag.GetTagFromString( (String)dict["m_storedKey"] );
		double doubletime = Convert.ToDouble( (String)dict["m_depositTime"] );
		this.m_depositTime.Set(ref vaultTimeCoefficients, Convert.ToInt64(doubletime));

		// Saves without the wonder entries leave the current wonder values, which are zero on a
		// fresh helper.
		if ( dict.ContainsKey( "m_hadWonder" ) )
		{
			this.m_hadWonder.Set(ref vaultAmountCoefficients, int.Parse((String)dict["m_hadWonder"]));
			this.m_wonderBonusAmount.Set(ref vaultAmountCoefficients,  int.Parse((String)dict["m_wonderBonusAmount"]));
		}
	}

	public void Reset()
	{
		// Clears the amount, key, wonder record and both hide flags; the deposit time is left as
		// it is.
		this.m_storedAmount.Set(ref vaultAmountCoefficients, 0);
		this.m_hadWonder.Set(ref vaultAmountCoefficients, 0);
		this.m_wonderBonusAmount.Set(ref vaultAmountCoefficients, 0);
		this.m_storedKey = TagEnum.NULL;
		this.m_hideDisabledPick = false;
		this.m_hideGuitarPick = false;
	}

	public void SetHideDisabledPick( bool active )
	{
		this.m_hideDisabledPick = active;
	}

	public void SetHideGuitarPick( bool yesno )
	{
		this.m_hideGuitarPick = yesno;
	}

	public bool ShouldHarvestOnTap()
	{
		return !this.m_hideGuitarPick && this.CanHarvest();
	}

	public void Withdraw()
	{
		// The amount includes any interest and is capped at capacity.
		int amount = this.GetAmountAfterInterest();
		int currentResources = this.ec.pm.GetTotalStat( m_storedKey );
        int currentCapacity = this.ec.pm.GetTotalMaxStat( m_storedKey );
		int resourceCapacity = currentCapacity - currentResources;

		//ensure room for resources
		if ( resourceCapacity >= amount )
		{
			int overflow = this.ec.pm.SimAdd( this.m_storedKey, amount );
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(m_storedKey, amount, BgAnalysis.ChangeReason.VAULT_GETOUT);
			// The overflow from SimAdd is subtracted so the earn event counts only what was
			// actually added.
			Analytics.GetEvent<EarnEvent>( null ).Withdraw( this.ec, this.m_storedKey, amount - overflow, currentResources, currentCapacity );

			// Clears all vault state, making IsEmpty true, before the entity is refreshed and
			// saved.
			this.m_storedAmount.Set(ref vaultAmountCoefficients, 0);
			this.m_storedKey = TagEnum.NULL;
			this.m_depositTime.Set(ref vaultTimeCoefficients, 0);
			this.m_hadWonder.Set(ref vaultAmountCoefficients, 0);
			this.m_wonderBonusAmount.Set(ref vaultAmountCoefficients, 0);
			Main.GetInstance().UpdateEntity( this.ec );
			Main.GetInstance().SavePlayerState();
		}
	}
}
