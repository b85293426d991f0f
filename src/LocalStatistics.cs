/*
 * Keeps running totals of resources the player gains and spends, split by resource tag, plus the
 * gems spent to buy gold, food, oil or time. Init fills the counters from a dictionary, and the
 * Statistics methods add to them. Clear zeroes them, and SaveData stores the whole object as JSON
 * in PlayerPrefs.
 */
using System.Collections.Generic;

using JsonFx.Json;
using UnityEngine;


	public class LocalStatistics
	{
		public string ID;

		public int glodGet;
		public int foodGet;
		public int oilGet;
		public int gemsGet;

		public int glodCost;
		public int foodCost;
		public int oilCost;
		public int gemsCost;

		public int gemsCostForFood;
		public int gemsCostForGold;
		public int gemsCostForOil;
		public int gemsCostForTime;

		public LocalStatistics()
		{
			ID = string.Empty;
		}

		public void Init(Dictionary<string, object> obj)
		{
			if (obj != null)
			{
				// Every key must be present and each counter must be a boxed int, or the lookup or
				// cast throws; a null dictionary leaves all fields as they were.
				this.ID = (string)obj["ID"];

				this.glodGet = (int)obj["glodGet"];
				this.foodGet = (int)obj["foodGet"];
				this.oilGet  = (int)obj["oilGet"];
				this.gemsGet = (int)obj["gemsGet"];

				this.glodCost = (int)obj["glodCost"];
				this.foodCost = (int)obj["foodCost"];
				this.oilCost  = (int)obj["oilCost"];
				this.gemsCost = (int)obj["gemsCost"];

				this.gemsCostForFood = (int)obj["gemsCostForFood"];
				this.gemsCostForGold = (int)obj["gemsCostForGold"];
				this.gemsCostForOil = (int)obj["gemsCostForOil"];
				this.gemsCostForTime = (int)obj["gemsCostForTime"];
			}
		}

		/// <summary>
		/// Adds amount to the gained counter for GEMS, GOLD, FOOD or OIL and ignores any other tag;
		/// there is no range check, so a negative amount lowers the total.
		/// </summary>
		public void StatisticsGet(TagEnum tag, int amount)
		{
			switch (tag)
			{
				case TagEnum.GEMS:
					this.gemsGet += amount;
					break;
				case TagEnum.GOLD:
					this.glodGet += amount;
					break;
				case TagEnum.FOOD:
					this.foodGet += amount;
					break;
				case TagEnum.OIL:
					this.oilGet += amount;
					break;
				default:
					break;
			}
		}

		public void StatisticsCost(TagEnum tag, int amount)
		{
			switch (tag)
			{
				case TagEnum.GEMS:
					this.gemsCost += amount;
					break;
				case TagEnum.GOLD:
					this.glodCost += amount;
					break;
				case TagEnum.FOOD:
					this.foodCost += amount;
					break;
				case TagEnum.OIL:
					this.oilCost += amount;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// GEMS has no case here, so gems spent on gems are not counted.
		/// </summary>
		public void StatisticsCostForGems(TagEnum tag, int amount)
		{
			switch (tag)
			{
				case TagEnum.GOLD:
					this.gemsCostForGold += amount;
					break;
				case TagEnum.FOOD:
					this.gemsCostForFood += amount;
					break;
				case TagEnum.OIL:
					this.gemsCostForOil += amount;
					break;
				default:
					break;
			}
			PrintThis();
		}

		public void StatisticsCostAboutGemsToTime(int amount)
		{
			this.gemsCostForTime += amount;
			PrintThis();
		}

		void PrintThis ()
		{
		}

		/// <summary>
		/// Zeroes all twelve counters but leaves ID unchanged.
		/// </summary>
		public void Clear()
		{
			glodGet = 0;
			foodGet = 0;
			oilGet = 0;
			gemsGet = 0;

			glodCost = 0;
			foodCost = 0;
			oilCost = 0;
			gemsCost = 0;

			gemsCostForFood = 0;
			gemsCostForGold = 0;
			gemsCostForOil = 0;
			gemsCostForTime = 0;
		}

		/// <summary>
		/// Writes this object as JSON into one PlayerPrefs string key, replacing whatever an
		/// earlier call stored there.
		/// </summary>
		public void SaveData()
		{
			var strings = JsonWriter.Serialize(this);
			PlayerPrefs.SetString("localStatisticser", strings);
		}
	}
