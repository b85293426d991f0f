/*
 * Carries one troop to spawn: its model, where to place it, whether it was donated, which entity
 * summoned it, and an optional target or move destination. Both constructors clear target and
 * moveLocation; the parameterless one leaves model null.
 */
using UnityEngine;

public class TroopRequest
{
    public TroopModel   model;
    public Vector3      position;
    public bool         isDonated;
    public TagEnum      summoningEntity;
    public EntityController target;
    public bool         moveLocation;
    public Vector3      targetLocation;
     
    public TroopRequest()
    {
        isDonated = false;
        summoningEntity = TagEnum.NULL;
        target = null;
        moveLocation = false;
    }
    
    public TroopRequest(TroopModel model, Vector3 position, bool isDonated = false, TagEnum summoningEntity = TagEnum.NULL)
    {
        this.model = model;
        this.position = position;
        this.isDonated = isDonated;
        this.summoningEntity = summoningEntity;
        target = null;
        moveLocation = false;
    }
}
