/*
 * Removes a player's data on the server. Object and blob deletions are queued into the shared
 * CHANGE batch through AddBatchedBlobAction, with the caller's callback attached. Multi-step
 * operations start each step from the previous step's completion callback, so the steps run
 * strictly in the order written. Chat messages are deleted through the chat service, except
 * fulfillment messages, which complete at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using Cyletix.NTS.Event;
using Ionic.Zlib;

public partial class ServerNXMREST : MonoBehaviour
{
    public void DeleteAndInsertEverything(PlayerID id, PlayerModel pm, IEnumerable<EntityController> gos, System.Action OnComplete)
    {
        // The order is: delete objects, delete blobs, insert blobs, then insert objects. The
        // caller's OnComplete fires only after the final insert step completes.
        DeleteAllPlayerObjects(id, delegate() {
            DeletePlayerBlobs(id, delegate() {
                InsertPlayerBlobs(id, delegate() {
                    InsertGameObjectsOfPlayer(id, gos, OnComplete);
                });
            });
        });
    }

    public void DeleteGameObject(EntityController ec, System.Action OnComplete)
    {
        PlayerID id = ec.pm.GetPlayerID();
        // The player id is checked against the batch before queueing, because FlushBatch refuses
        // to send a batch whose entries carry different playerId values.
        CheckBatchPlayerId(id, BatchType.CHANGE);

        Dictionary<string, object> deletePayload = new Dictionary<string, object>();
        deletePayload.Add("playerId", id.id);
        deletePayload.Add("action", "delete");
        // Objects are keyed by the entity's uniqueId under blobType "object". Player-level blobs
        // use key 0 and their own type string instead.
        deletePayload.Add("blobKey", ec.uniqueId);
        deletePayload.Add("blobType", "object");
        AddBatchedBlobAction(deletePayload, OnComplete, BatchType.CHANGE);
    }

    public void DeleteMessage(IMessage message, System.Action OnComplete)
    {
        if (message.GetMessage().type != CoreMessage.Type.FULFILLMENT)
        {
            // The success flag from the chat service is not inspected, so OnComplete runs whether
            // or not the delete worked.
            Cyletix.Chat.CTChat.DeleteMessage(message.GetMessage().roomId.ToString(), message.GetMessage().type.ToString(), message.GetMessage().time.ToString(),
                delegate(bool success)
                {
                    OnComplete();
                }
            );
        }
        else
        {
            OnComplete();
        }
    }


    public void DeletePlayerBlob(PlayerID playerID, Player.PlayerBlobType blobType, System.Action OnComplete)
    {
        CheckBatchPlayerId(playerID, BatchType.CHANGE);

        Dictionary<string, object> deletePayload = new Dictionary<string, object>();
        deletePayload.Add("playerId", playerID.id);
        deletePayload.Add("action", "delete");
        // Player blobs are keyed as 0, so the server-side type string alone tells the five blob
        // kinds apart.
        deletePayload.Add("blobKey", 0);
        deletePayload.Add("blobType", ServerDataTransferNXMREST.BlobTypeToServerString(blobType));
        AddBatchedBlobAction(deletePayload, OnComplete, BatchType.CHANGE);
    }

    public void DeletePlayerBlobs(PlayerID playerId, System.Action OnComplete)
    {
        // Five blob types are deleted in the order Model, Achievement, Campaign, Leaderboard,
        // Quest. Each delete is queued from inside the previous delete's completion callback.
        DeletePlayerBlob(playerId, Player.PlayerBlobType.Model, delegate()
        {
            DeletePlayerBlob(playerId, Player.PlayerBlobType.Achievement, delegate()
            {
                DeletePlayerBlob(playerId, Player.PlayerBlobType.Campaign, delegate()
                {
                    DeletePlayerBlob(playerId, Player.PlayerBlobType.Leaderboard, delegate()
                    {
                        DeletePlayerBlob(playerId, Player.PlayerBlobType.Quest, OnComplete);
                    });
                });
            });
        });
    }

    public void DeleteSpeedUpRequestFulfillments(SpeedUpRequestMessage message, System.Action OnComplete)
    {
    }

    public void DeleteTroopRequestFulfillments(TroopRequestMessage message, System.Action OnComplete)
    {
    }
}
