/*
 * Sends all queued blob actions as a single request. The queue, its two callback lists and
 * m_batchType together describe the pending batch. A flush happens only when a non-empty pending
 * batch has a type different from the one requested, so passing NONE flushes any pending batch.
 * CHANGE batches go out through BatchRequest with the player model, and their callbacks run in
 * order once the reply arrives. Other batches go out through BatchGetRequest, and each callback
 * gets the matching element of the reply array. All entries must share one playerId.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using Cyletix.NTS.Event;
using Ionic.Zlib;

public partial class ServerNXMREST : MonoBehaviour
{
    /**
     * Flushes a batch of blob actions.
     */
    public void FlushBatch(BatchType batchType = BatchType.NONE)
    {
        // While the rails manager is enabled and persistence is off for this step, a typed flush
        // of a pending batch is deferred. Requests of type NONE are never deferred here, and the
        // deferral is also off when GUI development windows are enabled.
        if (!GuiDevelopmentMgr.EnableWindows
            && RailsMgr.Instance != null
            && RailsMgr.Instance.IsEnabled()
            && !RailsMgr.Instance.persistenceEnabledThisStep
            && m_batchType != BatchType.NONE
            && batchType != BatchType.NONE)
        {
            return;
        }

        // For example, with a pending CHANGE batch, FlushBatch(CHANGE) does nothing, while
        // FlushBatch(NONE) sends the batch.
        if (m_batchType != BatchType.NONE && m_batchType != batchType && batchQueue.Count > 0)
        {
            // Passing this count only adds a warning log; the batch is still sent.
            if (batchQueue.Count > TOO_MANY_DEFEATS)
			{
                DBG.Log("Flushing batch with count: " + batchQueue.Count, DBG.LogSeverity.WARN);
			}

            double batchTime = Main.getTime();
            DBG.Log("Flushing batch with count: " + batchQueue.Count + " id: " + batchTime, DBG.LogSeverity.INFO, DBG.Category.Server);
            ServerCallbacks callbacks = new ServerCallbacks();
            callbacks.serverNotificationCallback = null;

            if (m_batchType == BatchType.CHANGE)
            {
                // The callbacks are copied because the shared lists are cleared once the request
                // is sent. The closure keeps this batch's own snapshot.
                List<Action> holdCallbacks = new List<Action>(batchCallbacks);
                callbacks.dataReturnedCallback = delegate(ServerTransportData data)
                {
                    foreach (Action item in holdCallbacks)
                    {
                        item();
                    }
                    return;
                };
            }
            else
            {
                // The reply must be an array of the same length as the callback list; element i
                // goes to callback i. If the lengths differ, an error is logged and no callback
                // runs.
                List<Action<Dictionary<string, object>>> holdCallbacks = new List<Action<Dictionary<string, object>>>(batchDictCallbacks);
                callbacks.dataReturnedCallback = delegate(ServerTransportData data)
                {
                    Dictionary<string, object>[] ret = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>[]>(data.StringData);

                    if (ret.Length != holdCallbacks.Count)
                    {
                        DBG.LogError("Callback count differs from return size");
                    }
                    else
                    {
                        for (int i = 0; i < holdCallbacks.Count; i++)
                        {
                            holdCallbacks[i](ret[i]);
                        }
                    }
                    return;
                };
            }

            // The id comes from the first entry, and every later entry is compared against it.
            int id = 0;
            List<object> stripped = new List<object>();

            for (int i = 0; i < batchQueue.Count; i++)
            {
                var item = batchQueue[i];

                if (i != 0)
                {
                    // On a mismatch the flush stops without clearing the queue or m_batchType, so
                    // the same entries stay pending.
                    if (id != Convert.ToInt32(item["playerId"]))
                    {
                        DBG.Log("Mismatch IDS during batch blob save", DBG.LogSeverity.SEVERE, DBG.Category.System);

                        // The popup, analytics event and forced log appear only for the first
                        // persistence error. The flag then silences any repeats, and the popup's
                        // action is a soft reset.
                        if(!GlobalVars.inPersistenceError)
                        {
                            string message = Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid;
                            WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave_title"),
                                message,
                                Main.GetInstance().SoftReset,
                                Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"),
                                null);

                            Analytics.GetEvent<ErrorEvent>().Error("blobsave", "mismatch ids");
                            GlobalVars.inPersistenceError = true;

                            try
                            {
                                Util.ForceSplunkLog("BlobSave error\" message=" + message + ": mismatch ids\"", false);
                            }
                            catch (Exception ex)
                            {
                                Debug.LogException(ex);
                            }
                        }
                        return;
                    }
                }
                else
                {
                    id = Convert.ToInt32(item["playerId"]);
                }
                stripped.Add(item);
            }

            if (stripped.Count <= 0)
            {
                DBG.Log("Performing batch on empty blobs!", DBG.LogSeverity.SEVERE, DBG.Category.System);

                if (!GlobalVars.inPersistenceError)
                {
                    string message = Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid;
                    WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave_title"),
                        message,
                        Main.GetInstance().SoftReset,
                        Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"),
                        null);

                    Analytics.GetEvent<ErrorEvent>().Error("blobsave", "empty save");
                    GlobalVars.inPersistenceError = true;

                    try
                    {
                        Util.ForceSplunkLog("BlobSave error\" message=" + message + ": empty save\"", false);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
            }
            else
            {

                if (m_batchType == BatchType.CHANGE)
                {
                    // CHANGE batches send the current player model together with the entries.
                    m_dataTransfer.BatchRequest(id, Main.GetInstance().pm, stripped, callbacks);
                }
                else
                {
                    m_dataTransfer.BatchGetRequest(id, stripped, callbacks);
                }

                // Pending state is reset only after a request has been sent, so new actions start
                // a fresh batch.
                batchQueue.Clear();
                batchCallbacks.Clear();
                batchDictCallbacks.Clear();
                m_batchType = BatchType.NONE;
            }
        }
    }
}
