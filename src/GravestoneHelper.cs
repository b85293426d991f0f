/*
 * Lets the local player's gravestone, when selected, clear every gravestone from the simulation.
 */
using System.Collections.Generic;
using UnityEngine;

public class GravestoneHelper : IHelper {

    private EntityController ec;
    
    public GravestoneHelper (EntityController ec) {
        this.ec = ec;
    }

    public bool CanBeSelected() {
        // Selectable only when the owner's player id equals the main player's id.
        return ec.pm.id.id == Main.GetInstance().pm.id.id;
    }

    public void Select() {
        // Loops over a copy, so removing stones cannot change the list being iterated.
        List<EntityController> stones = new List<EntityController>(Main.GetInstance().tagQuery.Get(TagEnum.gravestone));
        foreach (EntityController stone in stones){
            ParticleEffectsMgr.instance.Play(TagEnum.gold_damage, stone);
            Main.GetInstance().RemoveFromSimulation(stone);
        }
        Main.GetInstance().UpdateEntity(Main.GetInstance().GetExtraMapDataController());
    }
}
