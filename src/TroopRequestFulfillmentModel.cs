/*
 * Plain data record pairing a donated troop model with its request id, requester, donor and
 * timestamps.
 */
using UnityEngine;

public class TroopRequestFulfillmentModel
{
    public TroopModel   troopModel;
    public string       troopRequestId;
    public int          requesterId;
    public double       requesterTime;
    public int          donaterId;
    public double       time;
    public string       donaterName;
    public double       processed;
}
