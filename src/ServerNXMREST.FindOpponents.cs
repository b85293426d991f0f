/*
 * Handles the matchmaking and robot queries. FindPeopleToAttack flushes the pending batch and asks
 * the server for candidates within a step range, leaving out the listed player ids. It then turns
 * each match into a PlayerStatusModel that carries five rating deltas. The robot methods fetch a
 * list of robot entries and report a robot attack. GetLeagueRatingMax hands back the checked reply
 * data. Each request registers a ServerCallbacks whose data callback does the parsing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using Cyletix.NTS.Event;
using Ionic.Zlib;

public partial class ServerNXMREST : MonoBehaviour
{
    public void FindPeopleToAttack(System.Collections.Generic.List<int> excludedPlayers, int lowerStep, int upperStep, System.Action<List<PlayerStatusModel>> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks();
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            FindPeopleToAttackCallback(data, OnComplete);
        };
        callbacks.serverNotificationCallback = null;

        // Queued blob actions are sent before the match request.
        FlushBatch(BatchType.NONE);
        PlayerID playerId = Main.GetInstance().player.id;
        m_dataTransfer.FindPeopleToAttack(playerId, excludedPlayers, lowerStep, upperStep, callbacks);
    }

    private void FindPeopleToAttackCallback(ServerTransportData data, System.Action<List<PlayerStatusModel>> OnComplete)
    {
        // The batch is flushed again when the reply arrives, so anything queued while waiting gets
        // sent.
        FlushBatch(BatchType.NONE);
        Dictionary<string, object> retData;

        if (!CheckStatusAndGetData(data, out retData))
        {
            // Null means the request failed. An empty list means the server returned no usable
            // matches.
            OnComplete(null);
        }
        else
        {

            Dictionary<string, object>[] matches = retData["matches"] as Dictionary<string, object>[];
            // ELO is a flat array with five values per match: match i owns indices i*5 through
            // i*5+4. For example, match 2 uses elos[10] to elos[14].
            int[] elos = retData["ELO"] as int[];
            
            int[] lossEloDelta;
            // Without LossELO, each match's loss delta falls back to the third of its five ELO
            // values. For example, match 1 takes elos[7].
            if (retData.ContainsKey("LossELO"))
            {
                lossEloDelta = retData["LossELO"] as int[];
            }
            else
            {
                lossEloDelta = new int[matches.Length];
                for (int i_lossElo = 0; i_lossElo < lossEloDelta.Length; i_lossElo++)
                {
                    lossEloDelta[i_lossElo] = elos[i_lossElo * 5 + 2];
                }
            }

            List<PlayerStatusModel> ret = new List<PlayerStatusModel>();
            if (matches != null)
            {
                int count = matches.Length;
                for (int i = 0; i < count; i++)
                {
                    Dictionary<string, object> match = matches[i];
                    int elo = elos[i];

                    PlayerStatusModel playerModel = new PlayerStatusModel();
                    playerModel.rating_delta[0] = elos[i * 5];
                    playerModel.rating_delta[1] = elos[i * 5 + 1];
                    playerModel.rating_delta[2] = elos[i * 5 + 2];
                    playerModel.rating_delta[3] = elos[i * 5 + 3];
                    playerModel.rating_delta[4] = elos[i * 5 + 4];
                    // A missing name becomes an empty string. A missing "bot" entry leaves isBot
                    // at its default value.
                    if (match.ContainsKey("name"))
                    {
                        playerModel.playerId.name = match["name"] as string;
                    }
                    else
                    {
                        playerModel.playerId.name = string.Empty;
                    }
                    if (match.ContainsKey("bot"))
                    {
                        playerModel.isBot = (bool)match["bot"];
                    }
                    // The rating and userId entries must be present and hold ints. If either is
                    // missing or has another type, the cast or lookup throws inside this callback.
                    playerModel.rating = (int)match["rating"];
                    playerModel.playerId.id = (int)match["userId"];
                    DBG.Log("Found match player " + playerModel.playerId.name + " with max ELO transfer of " + elo);
                    playerModel.loss_rating_delta = lossEloDelta[i];
                   
                    // Matches with id -1 are logged as severe and dropped. All others are kept in
                    // the server's order.
                    if (playerModel.playerId.id != -1)
                        ret.Add(playerModel);
                    else
                    {
                        DBG.Log("NEGATIVE ONE PLAYER ID IN FIND MATCH", DBG.LogSeverity.SEVERE);
                        DBG.Log("retdata: " + retData, DBG.LogSeverity.SEVERE);
                    }
                }
            }
            OnComplete(ret);
        }
    }

    /// <summary>
    /// Returns the list of robot entries found in the "data" array of the server's reply.
    /// </summary>
    public void GetRobotsUseList(Action<List<Dictionary<string, object>>> OnComplete, int num = 4)
    {
        // num is the number of robot entries requested from the server, 4 by default.
        ServerCallbacks callbacks = new ServerCallbacks();
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            GetRobotsUseListCallback(data, OnComplete);
        };
        callbacks.serverNotificationCallback = null;
        FlushBatch(BatchType.NONE);
        // Queued blob actions are sent before the robot request.
        m_dataTransfer.GetRobotsUseList(num, callbacks);
    }

    private void GetRobotsUseListCallback(ServerTransportData data, Action<List<Dictionary<string, object>>> OnComplete)
    {
        // This parses the raw reply without the status check or GZIP handling used elsewhere; a
        // reply that is not an object with a "data" array gives OnComplete null.
        Dictionary<string, object> retData = JsonReader.Deserialize(data.StringData) as Dictionary<string, object>;
        object robotsObj = null;
        if (retData != null)
        {
            retData.TryGetValue("data", out robotsObj);
        }
        Dictionary<string, object>[] robotsArray = robotsObj as Dictionary<string, object>[];
        if (robotsArray == null)
        {
            OnComplete(null);
        }
        else
        {
            OnComplete(new List<Dictionary<string, object>>(robotsArray));
        }
    }
    public void SendRobotAttackWithPlayer(string robotID, string playerID, Action OnComplelete)
    {
        ServerCallbacks callbacks = new ServerCallbacks();
        callbacks.serverNotificationCallback = null;
        // OnComplelete runs when any reply arrives, whatever its status.
        callbacks.dataReturnedCallback = data => OnComplelete();
        m_dataTransfer.SendRobotAttackWithPlayer(robotID, playerID, callbacks);
    }

    /// <summary>
    /// Gets league rating max.
    /// </summary>
    public void GetLeagueRatingMax(string useId, System.Action<Dictionary<string, object>> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks();
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            GetLeagueRatingMaxCallback(data, OnComplete);
        };
        callbacks.serverNotificationCallback = null;
        m_dataTransfer.GetLeagueRatingMax(useId, callbacks);
    }

    /// <summary>
    /// On a failed status check OnComplete is never called at all, unlike the other lookups, which
    /// report null. A null OnComplete is tolerated.
    /// </summary>
    private void GetLeagueRatingMaxCallback(ServerTransportData data, System.Action<Dictionary<string, object>> OnComplete)
    {
        Dictionary<string, object> retData;
        if (CheckStatusAndGetData(data, out retData))
        {
            if (OnComplete != null)
            {
                OnComplete(retData);
            }
        }
    }

}
