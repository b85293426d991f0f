/*
 * Supplies the inline markup that UI label text is built from: colour tags closed by endMarkup,
 * bracketed icon tags, and lookups that map a TagEnum to its colour, icon, display name or XML id.
 * The two time formatters turn a count of seconds into the largest non-zero unit, plus the next
 * unit down when that is non-zero, and append localized unit suffixes fetched through
 * Main.GetInstance().miscMessagesMgr, so Main must be set up before they run. All members are
 * static, and the fields are public and writable, so a change to one affects every later use.
 */
using UnityEngine;


	public class UIMarkup
	{
		#region  рзитнедш
		/// <summary>
		/// endMarkup closes the colour tag opened before it; EndString shows the pattern of colour
		/// tag, text, then endMarkup.
		/// </summary>
		public static string endMarkup = "[-]";
		public static string goldColor = "[FFFF00]";
		public static string goldLargeIcon  = "[coinlarge]";
		public static string goldIcon = "[coin]";
		public static string foodColor = "[FF00FF]";
		public static string foodIcon = "[food]";
		public static string foodLargeIcon = "[foodlarge]";
		public static string oilColor  = "[7dd5a0]";
		public static string oilIcon = "[oil]";
		public static string oilLargeIcon = "[blueskull]";

		public static string gemsColor = "[00FF00]";
		public static string gemsIcon  = "[crown]";

		public static string damageDoneIcon = "[boom]";
		public static string buildersIcon = "[work]";

		public static string timeIcon = "[time]";
		public static string pyramidIcon = "[wpyr]";
		public static string colossusIcon = "[wcol]";

		public static string xpIcon = "[xp]";
		public static string collectibleIcon = "[chest]";
		public static string collectibleType1Icon = "[fruit]";
		public static string collectibleType2Icon = "[grain]";
		public static string collectibleType3Icon = "[salt]";
		public static string collectibleType4Icon = "[metal]";
		public static string collectibleType5Icon = "[leather]";
		public static string collectibleType6Icon = "[fur]";

		public static string collectibleType7Icon = "[red_gem]";
		public static string collectibleType8Icon = "[green_gem]";
		public static string collectibleType9Icon = "[blue_gem]";


		/// <summary>
		/// baseColor, white and commonColor hold equal tags but are separate fields, so reassigning
		/// one leaves the others unchanged.
		/// </summary>
		public static string baseColor = "[FFFFFF]";
		public static string white = "[FFFFFF]";
		public static string errorColor = "[f65940]";
		public static string darkRedColor = "[D05648]";
		public static string darkGreenColor = "[06e300]";
		public static string successColor = "[83ff97]";
		public static string grayColor = "[888888]";
		public static string blueColor = "[3C82BE]";
		public static string yellowColor = "[FBD35B]";
		public static string brownColor = "[3E2614]";
		public static string darkBrownColor = "[5A4231]";
		public static string darkPaleGreenColor = "[4C9430]";
		public static string beigeBodyColor = "[DAB885]";
		public static string beigeTitleColor = "[FFFCD5]";
		public static string lightblueColor = "[74D7E1]";
		public static string timedquestblueColor = "[00c0ff]";
		public static string lightgrayColor = "[cccccc]";
		public static string marketgrayColor = "[666666]";
		public static string transColor = "[FF00FF]";
		public static string emphasisColor = "[418b0b]";
		public static string captchaColor = "[ffc000]";
		public static string upgradeColor = "[5DF75D]";
		public static string playerColor = "[1AFFFF]";
		public static string goodColor = "[94B2F7]";
		public static string badColor = "[DE8A8A]";
		public static string selectedItemNameColor = "[fffcd5]";
		public static string levelColor = "[ffe114]";
		public static string titleColor = "[DDDD99]";
		public static string greenColor = "[83ff97]";
		public static string bonusColor = "[00FF00]";

		public static string commonColor = "[FFFFFF]";
		public static string uncommonColor = "[40ff26]";
		public static string rareColor = "[2040ff]";

		/// <summary>
		/// Item icon tags use the same bracket form as the resource icons; GetResourceTextIcon
		/// returns these for the matching warBook, experience book and league coin tags.
		/// </summary>
		public static string warBookAlexander = "[warBookAlexander]";
		public static string warBookCleopatra = "[warBookCleopatra]";
		public static string warBookEmperorWu = "[warBookEmperorWu]";
		public static string warBookSaladin = "[warBookSaladin]";
		public static string warBookNapoleon = "[warBookNapoleon]";
		public static string warBookChurchill = "[warBookChurchill]";
		public static string warBookGuanYu = "[warBook_guanyu]";

		public static string experienceBookXsmall 	= "[experience_book_xsmall]";
		public static string experienceBooksmall = "[experience_book_small]";
		public static string experienceBookmedium = "[experience_book_medium]";
		public static string experienceBooklarge = "[experience_book_large]";

		public static string leaguecoinBronze = "[leaguecoin_bronze]";
		public static string leaguecoinSilver = "[leaguecoin_silver]";
		public static string leaguecoinGold = "[leaguecoin_gold]";

		public static string heroExperience = "[hero_xp]";
		#endregion


		/// <summary>
		/// Returns the expired-league tag when league is -1 or the season is not LeagueMgr's
		/// current one; otherwise it builds the tag from league and division, so league 2, division
		/// 3 gives [L2_3]. Because || short-circuits, LeagueMgr.instance is only read when league
		/// is not -1.
		/// </summary>
		public static string GetLeagueTextIcon(int league, int division, int season)
		{
			if (league == -1 || season != LeagueMgr.instance.GetCurrentSeason())
				return "[LE_E]";
			return "[L" + league + "_" + division + "]";
		}

		/// <summary>
		/// The text in the error colour, closed again, as for a cost the player can't pay.
		/// </summary>
		public static string EndString(string text)
		{
			return errorColor + text + endMarkup;
		}

		/// <summary>
		/// Only GOLD, FOOD, OIL and GEMS have a colour; every other tag gets an empty string.
		/// </summary>
		public static string GetResourceTextColor(TagEnum key)
		{
			switch (key)
			{
				case TagEnum.GOLD:
					return goldColor;
				case TagEnum.FOOD:
					return foodColor;
				case TagEnum.OIL:
					return oilColor;
				case TagEnum.GEMS:
					return gemsColor;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// No range check, so any int becomes a tag, as stage 4 gives [stage_4].
		/// </summary>
		public static string GetStageTextIcon(int stage)
		{
			return "[stage_" + stage + "]";
		}

		/// <summary>
		/// Maps each listed tag to its icon string; any tag without a case gets an empty string, so
		/// concatenating the result then adds nothing.
		/// </summary>
		public static string GetResourceTextIcon(TagEnum key)
		{
			switch (key)
			{
				case TagEnum.XP:
					return xpIcon;
				case TagEnum.GOLD:
					return goldIcon;
				case TagEnum.GOLDLARGE:
					return goldLargeIcon;
				case TagEnum.FOOD:
					return foodIcon;
				case TagEnum.FOODLARGE :
					return foodLargeIcon;
				case TagEnum.OIL:
					return oilIcon;
				case TagEnum.OILLARGE :
					return oilLargeIcon;

				case TagEnum.collectible_type1:
					return collectibleType1Icon;
				case TagEnum.collectible_type2:
					return collectibleType2Icon;
				case TagEnum.collectible_type3:
					return collectibleType3Icon;
				case TagEnum.collectible_type4:
					return collectibleType4Icon;
				case TagEnum.collectible_type5:
					return collectibleType5Icon;
				case TagEnum.collectible_type6:
					return collectibleType6Icon;

				case TagEnum.collectible_type7:
					return collectibleType7Icon;
				case TagEnum.collectible_type8:
					return collectibleType8Icon;
				case TagEnum.collectible_type9:
					return collectibleType9Icon;

				case TagEnum.BUILDERS:
					return buildersIcon;
				case TagEnum.COLLECTIBLE:
					return collectibleIcon;

				case TagEnum.GEMS:
					return gemsIcon;

				case TagEnum.warBook:
					return gemsIcon;

				case TagEnum.warBook_Alexander:
					return warBookAlexander;
				case TagEnum.warBook_Churchill:
					return warBookChurchill;
				case TagEnum.warBook_GuanYu:
					return warBookGuanYu;
				case TagEnum.warBook_Cleopatra:
					return warBookCleopatra;
				case TagEnum.warBook_Emperor_Wu:
					return warBookEmperorWu;
				case TagEnum.warBook_Saladin:
					return warBookSaladin;
				case TagEnum.warBook_Napoleon:
					return warBookNapoleon;

				case TagEnum.experience_book_xsmall:
					return experienceBookXsmall;
				case TagEnum.experience_book_small:
					return experienceBooksmall;
				case TagEnum.experience_book_medium:
					return experienceBookmedium;
				case TagEnum.experience_book_large:
					return experienceBooklarge;

				case TagEnum.league_coin_bronze:
					return leaguecoinBronze;
				case TagEnum.league_coin_gold:
					return leaguecoinGold;
				case TagEnum.league_coin_silver:
					return leaguecoinSilver;
				case TagEnum.heroExperence:
					return heroExperience;

				default:
					return string.Empty;
			}
		}


		/// <summary>
		/// The names are fixed English text, not localized, and GEMS is shown as Crowns; any other
		/// tag gives an empty string.
		/// </summary>
		public static string GetResourceTextName(TagEnum key)
		{
			switch (key)
			{
				case TagEnum.GOLD:
					return "Gold";
				case TagEnum.FOOD:
					return "Food";
				case TagEnum.OIL:
					return "Oil";
				case TagEnum.BUILDERS:
					return "Builders";
				case TagEnum.GEMS:
					return "Crowns";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Unlike the other lookups, this one falls back to xp rather than an empty string, so
		/// every unlisted tag, including XP and collectible types 7 to 9, yields the xp id.
		/// </summary>
		public static string GetResourceXmlId(TagEnum resourceKey)
		{
			if (resourceKey == TagEnum.GOLD) return "bonuses_Gold";
			if (resourceKey == TagEnum.FOOD) return "bonuses_Food";
			if (resourceKey == TagEnum.OIL) return "bonuses_Oil";
			if (resourceKey == TagEnum.GEMS) return "bonuses_Crowns";
			if (resourceKey == TagEnum.COLLECTIBLE) return "bonuses_Goods";
			if (resourceKey == TagEnum.collectible_type1) return "collectible_type1";
			if (resourceKey == TagEnum.collectible_type2) return "collectible_type2";
			if (resourceKey == TagEnum.collectible_type3) return "collectible_type3";
			if (resourceKey == TagEnum.collectible_type4) return "collectible_type4";
			if (resourceKey == TagEnum.collectible_type5) return "collectible_type5";
			if (resourceKey == TagEnum.collectible_type6) return "collectible_type6";

			if (resourceKey == TagEnum.league_coin_bronze) return "league_coin_bronze";
			if (resourceKey == TagEnum.league_coin_silver) return "league_coin_silver";
			if (resourceKey == TagEnum.league_coin_gold) return "league_coin_gold";
			
			return "xp";
		}

		/// <summary>
		/// Matching is exact and case-sensitive on the upper-case identifiers; any other value, and
		/// null, falls through to the empty string.
		/// </summary>
		public static string GetSocialNetworkName(string name)
		{
			switch (name)
			{
				case "GOOGLEPLAY":
					return "Google Play";
				case "GAMECENTER":
					return "Game Center";
				case "FACEBOOK":
					return "Facebook";
			}

			return string.Empty;
		}

		public static string GetLockSp()
		{
			return "[lock]";
		}

		/// <summary>
		/// Each quotient is truncated by the int cast. As an example, 90061 seconds gives 1 day
		/// with remainder 3661, and 3661 / 3600 = 1 hour, so the result is 1 plus the day suffix, a
		/// space, then 1 plus the hour suffix; the minutes and seconds are dropped.
		/// </summary>
		public static string GetTimeString(double seconds)
		{
			int days = (int) (seconds / 86400);

			if (days > 0)
			{
				int hours = (int) ((seconds % 86400) / 3600);

				if (hours > 0)
					return days + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_day") + " " + hours + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_hour");
				return days + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_day");
			}

			// This is reached only below one day, so dividing the whole value already gives an
			// hour count under 24.
			int hours2 = (int) (seconds / 3600);

			if (hours2 > 0)
			{
				int minutes2 = (int) ((seconds % 3600) / 60);

				if(minutes2 > 0)
					return hours2 + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_hour") + " " + minutes2 + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_minute");
				return hours2 + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_hour");
			}

			int minutes = (int) (seconds / 60);

			if (minutes > 0)
			{
				// seconds is reused to hold the remainder under a minute, truncated, so 119.9
				// seconds gives 1 minute and 59 seconds.
				seconds = ((int) (seconds % 60));

				if (seconds > 0)
					return minutes + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_minute") + " " + (int) seconds + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_second");
				return minutes + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_minute");
			}

			// Under a minute, including zero or fractional input, this returns the whole seconds,
			// so 0.5 gives 0 with the seconds suffix. Negative input fails every earlier check and
			// also ends here.
			return ((int) seconds) + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_second");
		}

		/// <summary>
		/// Uses the same scheme as GetTimeString, but it starts from weeks of 604800 seconds and
		/// stops at minutes, so seconds are never shown.
		/// </summary>
		public static string GetTimeStringSansSeconds(double seconds)
		{
			int weeks = (int) (seconds / 604800);

			if (weeks > 0)
			{
				// The days shown are what is left after whole weeks: 1900800 seconds is 3 weeks
				// (1814400) plus 86400, giving 3 weeks 1 day.
				int days2 = (int) ((seconds % 604800) / 86400);

				if (days2 > 0)
					return weeks + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_week") + " " + days2 + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_day");
				return weeks + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_week");				
			}
			
			int days = (int) (seconds / 86400);

			if (days > 0)
			{
				int hours = (int) ((seconds % 86400) / 3600);

				if (hours > 0)
					return days + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_day") + " " + hours + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_hour");
				return days + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_day");				
			}

			int hours2 = (int) (seconds / 3600);

			if (hours2 > 0)
			{
				int minutes2 = (int) ((seconds % 3600) / 60);

				if(minutes2 > 0)
					return hours2 + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_hour") + " " + minutes2 + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_minute");
				return hours2 + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_hour");				
			}

			int minutes = (int) (seconds / 60);

			if (minutes > 0)
			{
				seconds = ((int) (seconds % 60));

				// Leftover seconds are dropped, so 125 seconds gives only 2 minutes.
				return minutes + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_minute");
			}

			// Below one minute, and for zero or negative input, the result is an empty string,
			// where GetTimeString would show seconds.
			return string.Empty;
		}
	}
