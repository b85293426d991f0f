/*
 * Holds one player's shield, attack and rating status and converts it to and from the dictionary
 * form used for JSON. FromJSON and FromDictionary both end in FromSerializable, which also marks
 * the status as not belonging to a new player. ToSerializable writes the shield and attacker
 * fields back but not rating or ELO data. GetPeaceTreatyLocalNotification uses shieldEndTime to
 * schedule a reminder before the shield ends.
 */
using System.Collections.Generic;

using JsonFx.Json;

using System;

// Data model holding a player's shield and attack status
public class PlayerStatusModel
{

	public		PlayerID	playerId;
	public		PlayerID	attackerId;

	
	public		double		lastTimePlayed;	// last time played at all
	public 		double		shieldEndTime;	// time at which the shield ends
	public 		bool		shieldHidden;
	
	// for ELO rating
	public		double		rating;
    public double currentAttackerTime;
    public bool isActuallyUnderAttack;
    /// <summary>
    /// Sized by GlobalVars.MAX_VICTORY_STARS; FromSerializable replaces the whole array when an ELO
    /// key is present.
    /// </summary>
    public int[] rating_delta = new int[GlobalVars.MAX_VICTORY_STARS];
    public int loss_rating_delta;

    public Dictionary<TagEnum, int> pendingTroopDonationsByType = new Dictionary<TagEnum, int>();
    public Dictionary<int, int> pendingTroopDonationsByUser = new Dictionary<int, int>();
    public Dictionary<int, int> pendingTroopDonationsByUserAsPop = new Dictionary<int, int>();
    public Dictionary<string, int> pendingTroopDonationsByTerritory = new Dictionary<string, int>();
    public Dictionary<string, int> pendingTroopDonationsByTerritoryAsPop = new Dictionary<string, int>();

    public bool isBot = false;

    /// <summary>
    /// A status that was not read from the server (a fresh reset) belongs to a new player.
    /// </summary>
    public class StatusData
    {
        public bool newPlayer = true;
    }

    /// <summary>
    /// FromSerializable sets newPlayer to false, so only a model never filled from data stays
    /// marked new.
    /// </summary>
    public StatusData data = new StatusData();

    public PlayerStatusModel()
	{
		playerId = new PlayerID();
		attackerId  = new PlayerID();
    }

	
	public void FromJSON(string jsonBlob)
	{
		Dictionary<string, object> dict = JsonReader.Deserialize(jsonBlob) as Dictionary<string, object>;
		FromSerializable(dict);
	}

	public static PlayerStatusModel FromDictionary(Dictionary<string, object> dict, PlayerID playerId)
	{
		PlayerStatusModel psm = new PlayerStatusModel();
		// The id is set from the argument because FromSerializable reads only the attacker's id,
		// not the player's.
		psm.playerId = playerId;
		psm.FromSerializable(dict);
		return psm;
	}

	/// <summary>
	/// attacker_name, attacker_id, last_time_played and shield_end_time must be present, since the
	/// indexer throws KeyNotFoundException otherwise; the remaining keys are optional and leave the
	/// current field value when absent.
	/// </summary>
	public void FromSerializable(Dictionary<string, object> dict)
	{
		data.newPlayer		= false;
		attackerId.name		= Util.TotallyUnEscape(Convert.ToString(dict["attacker_name"]));
		attackerId.id		= Convert.ToInt32(dict["attacker_id"]);


		lastTimePlayed		= Convert.ToDouble(dict["last_time_played"]);
		shieldEndTime		= Convert.ToDouble(dict["shield_end_time"]);
        if (dict.ContainsKey("shield_hidden"))
        {
            shieldHidden = Convert.ToBoolean(dict["shield_hidden"]);
        }
        if (dict.ContainsKey("is_actually_under_attack"))
        {
            isActuallyUnderAttack = Convert.ToBoolean(dict["is_actually_under_attack"]);
        }
    if (dict.ContainsKey("current_attacker_time")) {

      object timeObject = dict["current_attacker_time"];
      // Only a boxed double is taken; any other type leaves currentAttackerTime unchanged.
      if (timeObject is double) {
        currentAttackerTime = Convert.ToDouble(timeObject);
      }
    }

		
		if(dict.ContainsKey("rating"))
		{
            var obj = dict["rating"];
            DBG.Log("Found rating object: " + obj.ToString());
            // The rating may arrive as a double or an Int32; any other type keeps the previous
            // rating.
            if (obj is double)
            rating				= (double)dict["rating"];
            else if (obj is Int32)
                rating				= (Int32)dict["rating"];
            DBG.Log("Rating is now " + rating);

		}

		if(dict.ContainsKey("ELO"))
        {
            DBG.Log("ELO FOUND");

            int[] data = dict["ELO"] as int[];
            rating_delta = data;
        }
        if (dict.ContainsKey("LossELO"))
        {
            // The unboxing cast expects the stored value to be exactly an int.
            loss_rating_delta = (int)dict["LossELO"];
        }


    }

	
	public LocalNotification GetPeaceTreatyLocalNotification()
	{
		if(Main.GetInstance().IsAtPeacefulHome())
		{
			// Example: with the shield ending 3600 after now, diff is 3600, diff2 is 2700, and the
			// notification is scheduled 2700 ahead, 900 before the shield ends. A shield with 900
			// or less left, or a hidden one, gets no notification.
			double diff = shieldEndTime - Main.getUnwarpedTime();
			double _10Mins = 15 * 60;
			double diff2 = diff - _10Mins;
			if(diff > 0 && diff2 > 0 && shieldHidden == false)
			{
				return LocalNotificationFactory.Instance.CreateNotification(
					Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_peace_treaty_title"),
					Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_peace_treaty__body"),
					diff2);
			}
		}
		return null;
	}

	public string ToJSON() 
	{
		return JsonWriter.Serialize(ToSerializable());
	}
	
	/// <summary>
	/// The battle flags are added only when true, so a plain update carries neither key.
	/// </summary>
	public object ToSerializable(bool battleStarted = false, bool battleEnded = false)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		
		dict.Add("attacker_name",				Util.TotallyEscape(attackerId.name));
		dict.Add("attacker_id",					attackerId.id);
		dict.Add("last_time_played",			lastTimePlayed);
		dict.Add("shield_end_time",				shieldEndTime);
        dict.Add("shield_hidden", shieldHidden);
        dict.Add("current_attacker_time", currentAttackerTime);
        dict.Add("is_actually_under_attack", isActuallyUnderAttack);

        if (battleStarted)
        {
            dict.Add("battle_started", battleStarted);
        }

        if (battleEnded)
        {
            dict.Add("battle_ended", battleEnded);
        }
        return dict;
	}

	public string currentAttackerName	{ 	get 	{

            return attackerId.name;
		}}
}
