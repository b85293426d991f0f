/*
 * Spawns goody entities at random destinations, one per armed search. Reset arms the search and
 * zeroes the last spawn time. FixedUpdate then tries on each tick until it spawns one, finds the
 * respawn wait unmet, or finds the total cap reached, and after any of these it disarms until the
 * next Reset. Limits and weighted types come from the config for the owner's current age, and only
 * the last spawn time is saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GoodySpawnerHelper : IHelper {
    private EntityController ec;
    private double m_lastSpawnTime = 0;
    private bool m_searchForLoc = false;
    public GoodySpawnerHelper (EntityController ec) {
        this.ec = ec;
    }
    
    public void FixedUpdate() {
        if (Main.GetInstance().IsAtPeacefulHome() && m_searchForLoc && Util.ShouldShowOil()) {
            // Failing to pick a goody or a destination leaves the search armed, so it retries on
            // the next tick; the two else branches below disarm it instead.
            if (Main.getTime() - m_lastSpawnTime > RespawnRate()) {
                    // For example, with totalMax 5 and five spawn_goody entities present, the
                    // search ends without a spawn.
                    if (Main.GetInstance().tagQuery.Get(TagEnum.spawn_goody).Count < MaxTotalDebris()) {
                    TagEnum tag = GetGoody();
                    if (tag != TagEnum.NULL) {
                        Vector3 pos = Vector3.zero;
                        if (Util.TryToGetDestination(out pos)) {
                            EntityController goody = GameObjectFactory.CreateEntityByConfig(tag, ec.pm);
                            goody.ForcePosition(pos);
                            goody.isobody.MarkPositionSafeForPersistence();
                            Main.GetInstance().AddToSimulation(goody);
                            Main.GetInstance().InsertEntity(goody);
                            m_lastSpawnTime = Main.getTime();
                            Main.GetInstance().UpdateEntity(ec);
                            m_searchForLoc = false;
                        }
                    }
                } else {
                    m_searchForLoc = false;
                }
            } else {
                m_searchForLoc = false;
            }
        }
    }

    private GoodySpawnAgeConfig GetConfig() {
        int age = ec.GetAge();
        // Ages start at 1, so age 1 reads index 0; the age must lie between 1 and the list's
        // length.
        return ec.c.goodySpawnerHelperConfig.goodiesByAge[age - 1];
    }

    private TagEnum GetGoody() {
        List<TagEnum> toSpawn = new List<TagEnum>();
        foreach (GoodySpawnConfig config in GetConfig().goodyConfigs) {
            if (Main.GetInstance().tagQuery.Get(config.key).Count < config.max) {
                // Each eligible key is listed weight times. Weights 2 and 1 for keys A and B give
                // A, A, B, so A fills two of the three slots. Keys already at their max are left
                // out.
                for (int i = 0; i < config.weight; i++) {
                    toSpawn.Add(config.key);
                }
            }
        }
        
        int chosen = Util.RandomRange(0, toSpawn.Count);
        // With no eligible keys the pick is discarded, and NULL makes FixedUpdate try again on the
        // next tick.
        if (toSpawn.Count > 0) {
            return toSpawn[chosen];
        }  else {
            return TagEnum.NULL;
        }
    }
    
    public object GetSaveObject() {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // Saved as a string and turned back with double.Parse, both in the invariant culture;
        // LoadObject also reads the comma that older saves wrote under comma cultures.
        dictionary["m_lastSpawnTime"] = m_lastSpawnTime.ToString("R", CultureInfo.InvariantCulture);
        return dictionary;
    }

    public void LoadObject(object obj) {
        Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
        m_lastSpawnTime = double.Parse(((string)dictionary["m_lastSpawnTime"]).Replace(',', '.'), CultureInfo.InvariantCulture);
    }
    
    private int MaxTotalDebris() {
        return GetConfig().totalMax;
    }

    public void Reset() {
        m_searchForLoc = true;
        m_lastSpawnTime = 0;
    }
    
    private double RespawnRate() {
        return GetConfig().respawnTime;
    }
}
