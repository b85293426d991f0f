/*
 * Tracks a player's progress through numbered campaign levels. Each level maps to a campaign made
 * of dots joined by edges, and earned resources are stored per map under "campaignId_dotId" keys.
 * StartAttack sets the active dot and bumps its play count. EndAttack or SaveResources then store
 * that map's resources, never lowering its star count, and EndAttack raises the advance flag once
 * a first conquest leaves every dot conquered. The level index picks which campaign's dots, edges
 * and rewards LoadCampaign caches, so LoadCampaign must run after the index changes and before
 * those lists are used. GetSaveObject and LoadObject round-trip the state through string-keyed
 * dictionaries.
 */
using System;
using System.Collections.Generic;

public class CampaignMgr {
  /// <summary>
  /// Set by StartAttack and cleared by EndAttack or Reset. GetCurrentMapID dereferences it, so it
  /// must be non-null there.
  /// </summary>
  public CampaignDotConfig activeDot;
  /// <summary>
  /// Map id to resource amounts. A map with STARS of at least 1 counts as conquered, and the mere
  /// presence of a key counts as a passed stage in EndAttack and ReportPVEState.
  /// </summary>
  Dictionary<string, Dictionary<TagEnum, int>> m_campaignMapResourcesEarned = new Dictionary<string, Dictionary<TagEnum, int>>();
  Dictionary<string, int> m_campaignMapPlayCount = new Dictionary<string, int>();
  /// <summary>
  /// One-based level number, matched against CampaignLevelConfig.level rather than list position.
  /// </summary>
  int m_currentCampaignIndex = 1;
  Dictionary<TagEnum, bool> m_hasClaimedRewards = new Dictionary<TagEnum, bool>();

  UnityEngine.GameObject m_campaignDotPrefab;

  /// <summary>
  /// Raised by EndAttack when a first conquest finishes the campaign, and cleared by
  /// AdvanceToNextCampaign.
  /// </summary>
  bool canAdvanceCampaign = false;

  /// <summary>
  /// dots, edges and rewards are cached by LoadCampaign for the current campaign only.
  /// </summary>
  public List<CampaignDotConfig> dots;
  public List<CampaignEdgeConfig> edges;
  public List<DeltaConfig> rewards;

  CTWEventMgr m_ctwEventMgr = new CTWEventMgr();

  object m_campaignData;

  /// <summary>
  /// Clamps at the count of configured levels; with 3 levels, index 3 stays 3. Cached dots and
  /// edges are not reloaded here.
  /// </summary>
  public void AdvanceToNextCampaign() {
    if(m_currentCampaignIndex < Main.gameConfig.campaignLevels.Count) {
      m_currentCampaignIndex++;
    }

    canAdvanceCampaign = false;
  }

  /// <summary>
  /// Runs campaignNumber - 1 passes from the current index, each writing 5 stars to every loaded
  /// dot, advancing and reloading. For example, 3 gives two passes. The dots must be loaded before
  /// the first pass.
  /// </summary>
  public void BeatUpToCampaign(int campaignNumber) {
    for(int i = campaignNumber - 1; i > 0; --i) {
      foreach(CampaignDotConfig dotConfig in dots) {
        Conquer(dotConfig);
      }

      AdvanceToNextCampaign();
      LoadCampaign();
    }
  }

  /// <summary>
  /// A dot is reachable when some edge touches both a conquered dot and keyDot. Dot ids are taken
  /// as 1 to dots.Count. Because non-attackable dots count as conquered, they can open neighbours
  /// before any attack, and a conquered keyDot with any edge is reachable itself.
  /// </summary>
  public bool CanBeReached(CampaignDotConfig keyDot) {
    for(int i = 0; i < dots.Count; ++i) {
      int dotId = i + 1;
      if(IsConquered(dotId)) {
        foreach(CampaignEdgeConfig edge in edges) {
          if(edge.origin == dotId || edge.destination == dotId) {
            if(edge.origin == keyDot.id || edge.destination == keyDot.id)
              return true;
          }
        }
      }
    }

    return false;
  }

  /// <summary>
  /// Replaces any stored resources for the map with a fresh dictionary holding only 5 stars, in the
  /// current campaign.
  /// </summary>
  public void Conquer(CampaignDotConfig dot) {
    int conqueredStars = 5;
    string mapId = CampaignMgr.GetMapID(GetCampaign(m_currentCampaignIndex), dot.id);
    Dictionary<TagEnum, int> resourcesData = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
    resourcesData.Add(TagEnum.STARS, conqueredStars);
    SetResourcesForCampaign(mapId, resourcesData);
  }

  /// <summary>
  /// firstTimeConqueredDot is computed before the new resources are stored, so it reflects the
  /// state before this attack.
  /// </summary>
  public void EndAttack(bool victory, Dictionary<TagEnum, int> resources = null) {
    if(activeDot != null) {
      bool firstTimeConqueredDot = victory && !IsConquered(activeDot.id);
      
      if(resources != null) {
        bool passedPve = false;
        int previousStarCount = 0;
        string mapId = GetCurrentMapID();
        if(HasSavedCampaignResources(mapId)) {
          int previousStarCountR = GetResourceForCampaign(mapId, TagEnum.STARS);
          passedPve = true;
          previousStarCount = previousStarCountR;
          // Keeps the best star result; for example, a stored 3 against a new 1 stores 3. The
          // caller's dictionary is changed and then kept by reference, and it needs a STARS entry
          // at this point.
          if(previousStarCountR > resources[TagEnum.STARS]) {
            resources[TagEnum.STARS] = previousStarCountR;
          }
        }
        SetResourcesForCampaign(mapId, resources);
        // When no earlier entry exists, previousStarCount is 0, so a first play is reported only
        // if it earned stars.
        ReportPVEState(passedPve || previousStarCount != GetResourceForCampaign(mapId, TagEnum.STARS));
      }
      // Cleared whether or not resources were passed.
      activeDot = null;

      if(firstTimeConqueredDot) {
        if(IsCampaignFinished()) {
          canAdvanceCampaign = true;
        }
      }
    }
  }

  /// <summary>
  /// Builds a state for every dot of every configured campaign, keyed by level number and dot id.
  /// The value is -2 for a dot that cannot be attacked or is not yet reachable, -1 for a reachable
  /// dot not yet passed, and otherwise the stored star count. The map is then sent to the server.
  /// </summary>
  public void ReportPVEState(bool isPass) {
    if(!isPass)
      return;

    Dictionary<string, int> pve_states = new Dictionary<string, int>();
    for(int i = 0; i < Main.gameConfig.campaigns.Count; i++)
    {
      CampaignConfig campaign = Main.gameConfig.campaigns[i];
      int campaignLevelIndex = GetCampaignLevel(campaign.id);
      for(int j = 0; j < campaign.campaignDots.Count; j++)
      {
        CampaignDotConfig campaignDotConfig = campaign.campaignDots[j];
        // Same key format as GetMapID, so it matches stored entries.
        string mapId = campaign.id.ToString() + "_" + campaignDotConfig.id;
        string pve_id = campaignLevelIndex + "_" + campaignDotConfig.id;
        // Reachable only if CanBeReached agrees and the campaign's level is not beyond the current
        // one.
        bool arrived = CanBeReached(campaignDotConfig) && campaignLevelIndex <= m_currentCampaignIndex;
        bool passedPve = HasSavedCampaignResources(mapId);

        if(!campaignDotConfig.canAttack) {
          pve_states[pve_id] = -2;
        } else if(!passedPve){
          pve_states[pve_id] = arrived ? -1 : -2;
        } else {
          int star_count = GetResourceForCampaign(mapId, TagEnum.STARS);
          pve_states[pve_id] = star_count;
        }
      }
    }

    Main.GetInstance().GetServer().ReportPlayerPVEState(pve_states);
  }

  public TagEnum GetCampaign(int campaignLevel){
    return CampaignLevelConfig.GetCampaignLevelConfig(campaignLevel).campaignId;
  }

  /// <summary>
  /// Returns 0 when no level config exists for the campaign.
  /// </summary>
  public int GetCampaignAgeRequirement(TagEnum campaignId) {
    CampaignLevelConfig req = CampaignLevelConfig.GetCampaignLevelConfig(campaignId);
    if (req == null) { return 0; }
    return req.age;
  }

  /// <summary>
  /// Returns the amount of the first GEMS reward, or 0 if there is none.
  /// </summary>
  public int GetCampaignCrownRewards(TagEnum cID) {
    foreach(DeltaConfig rewardConfig in CampaignConfig.GetCampaignConfig(cID).rewards) {
      if(rewardConfig.tag == TagEnum.GEMS)
        return rewardConfig.GetAmount();
    }

    return 0;
  }

  public CampaignLevelConfig GetCampaignDotRequirement(TagEnum campaignId){
    return CampaignLevelConfig.GetCampaignLevelConfig(campaignId);
  }

  public int GetCampaignLevel(TagEnum campaignId) {
    CampaignLevelConfig req = CampaignLevelConfig.GetCampaignLevelConfig(campaignId);
    if (req == null) { return 0; }
    return req.level;
  }

  public string GetCampaignName(TagEnum id) {
    CampaignConfig config = CampaignConfig.GetCampaignConfig(id);
    return LocMgr.instance.Get(config.displayNameId);
  }

  public List<DeltaConfig> GetCampaignRewards() {
    return rewards;
  }

  public CTWEventMgr GetCTWEventMgr() {
    return m_ctwEventMgr;
  }
    
  public TagEnum GetCurrentCampaign() {
    return GetCampaign(m_currentCampaignIndex);
  }

  public string GetCurrentMapID() {
    return GetMapID(GetCurrentCampaign(), activeDot.id);
  }


  public string GetDotName(TagEnum campaignId, int dotId) {
    // Indexes by dotId - 1, so this relies on campaignDots being ordered by id starting at 1.
    CampaignDotConfig config = CampaignConfig.GetCampaignConfig(campaignId).campaignDots[dotId-1];
    return LocMgr.instance.Get(config.displayNameID);
  }

  /// <summary>
  /// For example, dot 4 of a campaign gives that campaign's tag name followed by "_4".
  /// </summary>
  public static string GetMapID(TagEnum campaignID, int dotID) {
    return campaignID.ToString() + "_" + dotID;
  }

  /// <summary>
  /// Does not check that the next level exists; HasNextCampaign does.
  /// </summary>
  public TagEnum GetNextCampaign() {
    return GetCampaign(m_currentCampaignIndex + 1);
  }

  public int GetNextCampaignAgeRequirement() {
    CampaignLevelConfig req;
    if(TryGetNextCampaign(out req)) {
      return req.age;
    }
    return 0;
  }

  public int GetNumCampaigns() {
    return Main.gameConfig.campaignLevels.Count;
  }

  public int GetPlayCount(string mapID) {
    if(m_campaignMapPlayCount.ContainsKey(mapID)) {
      return m_campaignMapPlayCount[mapID];
    }

    return 0;
  }

  public int GetResourceForCampaign(string map, TagEnum resource){
    if(m_campaignMapResourcesEarned.ContainsKey(map) && m_campaignMapResourcesEarned[map].ContainsKey(resource)) {
      return m_campaignMapResourcesEarned[map][resource];
    }

    return 0;
  }

  /// <summary>
  /// These keys must match the ones LoadObject reads back.
  /// </summary>
  public object GetSaveObject() {
    Dictionary<string, object> data = new Dictionary<string, object>();
    data["m_currentCampaignIndex"] = m_currentCampaignIndex;
    data["campaignStats"] = m_campaignMapResourcesEarned;
    data["m_campaignMapPlayCount"] = m_campaignMapPlayCount;
    data["canAdvanceCampaign"] = canAdvanceCampaign;
    data["m_hasClaimedRewards"] = m_hasClaimedRewards;
    data["m_ctwEventMgr"] = m_ctwEventMgr.GetSaveObject();
    return data;
  }

  /// <summary>
  /// Each attackable dot is worth 5 stars, the same value Conquer writes.
  /// </summary>
  public int GetStarGoalForCampaign(TagEnum cID) {
    int total = 0;
    foreach(CampaignDotConfig c in CampaignConfig.GetCampaignConfig(cID).campaignDots){
      if(c.canAttack)
        total += 5;
    }

    return total;
  }

  public int GetStarTallyForCampaign(TagEnum cID) {
    int total = 0;
    foreach(CampaignDotConfig c in CampaignConfig.GetCampaignConfig(cID).campaignDots) {
      if(c.canAttack) {
        int dotId = c.id;
        string mapId = GetMapID(cID, dotId);
        int val = GetResourceForCampaign(mapId, TagEnum.STARS);
        total += val;
      }
    }
    return total;
  }

  /// <summary>
  /// Grants the cached rewards of the loaded campaign without setting any claimed flag. Only GEMS
  /// also sends an earn event carrying the player's new total.
  /// </summary>
  public void GiveCampaignRewards() {
    foreach(DeltaConfig deltaConfig in rewards) {
      Main.GetInstance().pm.SimAdd(deltaConfig.tag, deltaConfig.GetAmount());
      BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(deltaConfig.tag, deltaConfig.GetAmount(), BgAnalysis.ChangeReason.PVE);
      if(deltaConfig.tag == TagEnum.GEMS)
      {
        int total = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);
        Analytics.Platform.EarnEvent("finish", "campaign", string.Empty, TagEnum.GEMS, deltaConfig.GetAmount(), deltaConfig.GetAmount(), 0, 0, GetCurrentCampaign().ToString(), 0, 0, 1, total, 0);
      }
    }
  }

  /// <summary>
  /// Grants the rewards of the given campaign, marks it claimed, and saves the player state
  /// straight away.
  /// </summary>
  public void GiveCampaignRewards(TagEnum cID) {
    foreach(DeltaConfig deltaConfig in CampaignConfig.GetCampaignConfig(cID).rewards) {
      Main.GetInstance().pm.SimAdd(deltaConfig.tag, deltaConfig.GetAmount());
      BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(deltaConfig.tag, deltaConfig.GetAmount(), BgAnalysis.GETRESON.SY_PVE);
    }

    m_hasClaimedRewards[cID] = true;
    Main.GetInstance().SavePlayerState();
  }

  public bool HasClaimedReward(TagEnum cID) {
    if(m_hasClaimedRewards.ContainsKey(cID)) {
      return m_hasClaimedRewards[cID];
    }

    return false;
  }

  public bool HasNextCampaign() {
    CampaignLevelConfig dummy;
    return TryGetCampaignLevel(m_currentCampaignIndex + 1, out dummy);
  }

  public bool HasPreviousCampaign() {
    CampaignLevelConfig dummy;
    return TryGetCampaignLevel(m_currentCampaignIndex - 1, out dummy);
  }

  public bool HasSavedCampaignResources(string map){
    return m_campaignMapResourcesEarned.ContainsKey(map);
  }
    
  /// <summary>
  /// Returns true when dots is empty.
  /// </summary>
  public bool IsCampaignFinished() {
    foreach(CampaignDotConfig c in dots) {
      if(!IsConquered(c.id))
        return false;
    }

    return true;
  }

  public bool IsConquered(int dotID) {
    return IsConquered(dotID, GetCurrentCampaign());
  }

  /// <summary>
  /// Dot id 0 is never conquered, and dots that cannot be attacked always count as conquered. A
  /// stored map entry must hold a STARS key, or the lookup below throws.
  /// </summary>
  public bool IsConquered(int dotID ,TagEnum campaignID) {
    if(dotID == 0)
      return false;

    CampaignDotConfig dotConfig = CampaignConfig.GetCampaignConfig(campaignID).campaignDots.Find(wc => wc.id.Equals(dotID));
    if(dotConfig != null && dotConfig.canAttack == false) {
      return true;
    }

    string map = GetMapID(campaignID , dotID);

    int stars = 0;
    if(m_campaignMapResourcesEarned.ContainsKey(map)) {
      stars = m_campaignMapResourcesEarned[map][TagEnum.STARS];
    }

    return stars >= 1;
  }

  /// <summary>
  /// Must be called after any change to the current index, since dots, edges and rewards are only
  /// refreshed here.
  /// </summary>
  public void LoadCampaign() {
    TagEnum currentCampaign = GetCurrentCampaign();
    dots = CampaignConfig.GetCampaignConfig(currentCampaign).campaignDots;
    rewards = CampaignConfig.GetCampaignConfig(currentCampaign).rewards;
    edges = CampaignConfig.GetCampaignConfig(currentCampaign).campaignEdges;

    CampaignWinController.SetReferences(this);
  }

  /// <summary>
  /// Restores state only when the index key is present; otherwise the existing state is left
  /// untouched. Each dictionary is rebuilt rather than merged, resource amounts need boxed ints for
  /// the direct cast, and play counts go through Convert. The lifetime quest stats are granted at
  /// most once, and the campaign lists are reloaded at the end.
  /// </summary>
  public void LoadObject(object obj) {
    m_campaignData = obj;
    Dictionary<string, object> campData = obj as Dictionary<string, object>;

    if(campData != null && campData.ContainsKey("m_currentCampaignIndex")) {
      m_currentCampaignIndex = (int) campData["m_currentCampaignIndex"];

      m_campaignMapResourcesEarned = new Dictionary<string, Dictionary<TagEnum, int>>();

      if(campData.ContainsKey("campaignStats")) {
        Dictionary<string, object> campaignMapDict = campData["campaignStats"] as Dictionary<string, object>;
        foreach(string campaignMapKey in campaignMapDict.Keys) {
          Dictionary<string, object> resourceDict = campaignMapDict[campaignMapKey] as Dictionary<string, object>;
          m_campaignMapResourcesEarned[campaignMapKey] = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
          foreach(string resource in resourceDict.Keys) {
            TagEnum parsedResource = Tag.GetTagFromString(resource);
            m_campaignMapResourcesEarned[campaignMapKey][parsedResource] = (int)resourceDict[resource];
          }
        }
      }

      m_campaignMapPlayCount = new Dictionary<string, int>();

      if(campData.ContainsKey("m_campaignMapPlayCount")) {
        Dictionary<string, object> campMapStats = campData["m_campaignMapPlayCount"] as Dictionary<string, object>;
        foreach(string campMapName in campMapStats.Keys) {
          int playCount = Convert.ToInt32(campMapStats[campMapName]);
          m_campaignMapPlayCount[campMapName] = playCount;
        }
      }

      m_hasClaimedRewards = new Dictionary<TagEnum, bool>();

      if(campData.ContainsKey("m_hasClaimedRewards")) {
        Dictionary<string, object> campRewardStats = campData["m_hasClaimedRewards"] as Dictionary<string, object>;
        foreach(string campName in campRewardStats.Keys) {
          TagEnum parsedCampName = Tag.GetTagFromString(campName);
          bool validBoolean = System.Convert.ToBoolean(campRewardStats[campName]);
          m_hasClaimedRewards[parsedCampName] = validBoolean;
        }
      }

      if(campData.ContainsKey("canAdvanceCampaign")) {
        canAdvanceCampaign = (bool) campData["canAdvanceCampaign"];
      }

      if(campData.ContainsKey("m_ctwEventMgr")) {
        m_ctwEventMgr.LoadObject(campData["m_ctwEventMgr"]);
      }

      //quest: conquered_assyria
      {
        // Checks dot 3 of the level-1 campaign and grants the stat only while it is still below 1.
        string map = CampaignMgr.GetMapID(GetCampaign(1), 3);
        int stars = 0;
        if(m_campaignMapResourcesEarned.ContainsKey(map)) {
          stars = m_campaignMapResourcesEarned[map][TagEnum.STARS];
        }
        if(stars >= 1 && Main.GetInstance().pm.GetLifetimeQuestStat(TagEnum.conquered_assyria) < 1) {
          QuestMgr.AddLifetimeStat(TagEnum.conquered_assyria, 1);
        }
      }

      //quest: conquered_ur
      {
        // Same check for dot 12 of the level-1 campaign.
        string map = CampaignMgr.GetMapID(GetCampaign(1), 12);
        int stars = 0;
        if(m_campaignMapResourcesEarned.ContainsKey(map)) {
          stars = m_campaignMapResourcesEarned[map][TagEnum.STARS];
        }
        if(stars >= 1 && Main.GetInstance().pm.GetLifetimeQuestStat(TagEnum.conquered_ur) < 1) {
          QuestMgr.AddLifetimeStat(TagEnum.conquered_ur, 1);
        }
      }

      LoadCampaign();
    }
  }

  /// <summary>
  /// Keeps the level index, play counts and claimed flags.
  /// </summary>
  public void Reset() {
    m_campaignMapResourcesEarned.Clear();
    m_ctwEventMgr.Reset();
    activeDot = null;
  }

  /// <summary>
  /// Returns to level 1 and clears earned resources. Play counts, claimed flags and activeDot are
  /// kept.
  /// </summary>
  public void ResetCampaigns() {
    m_currentCampaignIndex = 1;
    m_campaignMapResourcesEarned.Clear();

    LoadCampaign();
  }

  public void RevertToPreviousCampaign() {
    // Stops at the first level, as AdvanceToNextCampaign stops at the last.
    if(m_currentCampaignIndex > 1) 
    {
      m_currentCampaignIndex--;
    }
  }

  /// <summary>
  /// Same best-star merge as EndAttack, but with no server report, and activeDot stays set.
  /// </summary>
  public void SaveResources(Dictionary<TagEnum, int> resources = null) {
    if(activeDot != null) {
      if(resources != null)
      {
        string mapId = GetCurrentMapID();
        if(HasSavedCampaignResources(mapId)) {
          int previousStarCount = GetResourceForCampaign(mapId, TagEnum.STARS);
          if(previousStarCount > resources[TagEnum.STARS]) {
            resources[TagEnum.STARS] = previousStarCount;
          }
        }
        SetResourcesForCampaign(mapId, resources);
      }
    }
  }

  /// <summary>
  /// Moves one step at a time so the bounds of Advance and Revert apply; with 2 levels, asking for
  /// 4 from 1 stops at 2. Each advance clears canAdvanceCampaign.
  /// </summary>
  public void SetCampaign(int campaignNum) {
    if(campaignNum > m_currentCampaignIndex) {
      for(int i = m_currentCampaignIndex; i < campaignNum; i++) {
        AdvanceToNextCampaign();
      }
    } else if(campaignNum < m_currentCampaignIndex) {
      for(int i = m_currentCampaignIndex; i > campaignNum; i--) {
        RevertToPreviousCampaign();
      }
    }

    LoadCampaign();
  }

  /// <summary>
  /// Replaces the whole entry for the map and keeps the passed dictionary by reference.
  /// </summary>
  void SetResourcesForCampaign(string map, Dictionary<TagEnum, int> resources) {
    m_campaignMapResourcesEarned[map] = resources;
  }

  public bool ShouldAdvanceCampaign() {
    return canAdvanceCampaign;
  }

  /// <summary>
  /// Counts every attack start, including retries, under the map id of the current campaign.
  /// </summary>
  public void StartAttack(CampaignDotConfig dot) {
    AudioMgr.Stream(TagEnum.search_for_battle_music);
    activeDot = dot;
    string mapId = GetMapID(GetCurrentCampaign(), dot.id);
    if(m_campaignMapPlayCount.ContainsKey(mapId)) {
      m_campaignMapPlayCount[mapId]++;
    } else {
      m_campaignMapPlayCount.Add(mapId, 1);
    }
  }

  /// <summary>
  /// Linear search by each config's level field; config is null when no match is found.
  /// </summary>
  public bool TryGetCampaignLevel(int campaignIndex, out CampaignLevelConfig config) {
    for(int i = 0; i < Main.gameConfig.campaignLevels.Count; i++){
      if(Main.gameConfig.campaignLevels[i].level == campaignIndex) {
        config = Main.gameConfig.campaignLevels[i];
        return true;
      }
    }

    config = null;
    return false;
  }

  public bool TryGetNextCampaign(out CampaignLevelConfig config) {
    return TryGetCampaignLevel(m_currentCampaignIndex + 1, out config);
  }
}
