/*
 * Provides a pooled skip-list priority queue that keeps items in ascending weight, a small pooled
 * weighted test object, and classes that turn XML unit definitions into cached sprite and
 * animation settings. Methods of the queue and the test node, and
 * UnitSpriteConfig.getSpriteConfig, first check a static XLua delegate and, when one is assigned,
 * pass the whole call to it instead of running their own body. The queue keeps items on up to five
 * linked levels. Add, Contains, TryRemove and UpdateOrAdd all descend from the shared head node,
 * and removed nodes go back to a node pool. SpriteConfigMgr maps entity tags to UnitSpriteConfig
 * objects loaded by GetManyByXml. Each lookup picks a bundle by level and nation, then lets
 * UnitAnimConfig fill in the animation name and the horizontal flip.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Lowest weight comes out first. Level 0 holds every item in ascending weight, and higher levels
/// hold a random subset used as shortcuts. Items are matched by reference, and weights are read
/// from the items at every step, so an item's weight must not change while it is queued except
/// through UpdateOrAdd.
/// </summary>
public class SkipListPriorityQueue : APriorityQueue
{
	public const int MAX_LEVELS = 5;
	/// <summary>
	/// Sentinel node that holds no item. Its level j link points to the first node on level j, and
	/// every search starts from here.
	/// </summary>
	public SkipListNode head;
	private int m_count;

	public SkipListPriorityQueue()
	{
		head = new SkipListNode();
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor(this);
		}
	}
	/// <summary>
	/// Shared stack of spare queues, filled by PutOneBack and drained by GetOne. Nothing stops the
	/// same queue from being pushed twice.
	/// </summary>
	public static System.Collections.Generic.Stack<SkipListPriorityQueue> m_pool = new System.Collections.Generic.Stack<SkipListPriorityQueue>();
	public override void Add(IWeightedObject searchObj)
	{
		if (__Hitfix0_Add != null) {
			__Hitfix0_Add(this, searchObj);
		}
		else {
			m_count++;
			SkipListNode newNode = SkipListNode.GetOne(searchObj);
			// The chance of topLevel k is 1/2, 1/4, 1/8 and 1/16 for k = 0 to 3, and 1/16 for k =
			// 4.
			int topLevel = 0;
			// Coin-flip promotion: each extra level has a one-in-two chance, capped at MAX_LEVELS
			// - 1, so topLevel ranges 0..4. It draws from the battle random source, so adding items
			// consumes battle randomness.
			for (int i = 0; i < MAX_LEVELS - 1; i++)
			{
				int coin = Util.RandomRangeInclusiveForBattle(0, 1);
				if (coin != 1)
				{
					break;
				}
				topLevel++;
			}
			SkipListNode skipListNode = head;
			SkipListLinkedListNode skipListLinkedListNode = null;
			int weight = searchObj.GetWeight();
			// Walks down from the top level, keeping the last node whose weight is below the new
			// weight. The node is spliced in only on levels 0..topLevel.
			for (int j = MAX_LEVELS - 1; j >= 0; j--)
			{
				// Advances while the next weight is strictly below the new weight, so the new node
				// lands before any equal weights, and equal weights come out newest first.
				// Example: with level 0 holding 3,7, inserting 5 stops at 3 and splices 5 between
				// them.
				while (true)
				{
					skipListLinkedListNode = skipListNode.linkedListLevels[j].next;
					if (skipListLinkedListNode != null)
					{
						int weight2 = skipListLinkedListNode.owner.GetWeight();
						if (weight > weight2)
						{
							skipListNode = skipListLinkedListNode.owner;
							continue;
						}
					}
					break;
				}
				// The predecessor kept from this level is also where the level below starts, so
				// the walk never goes back to head.
				if (j <= topLevel)
				{
					// Both links are set from the saved successor, so the new node takes its place
					// between the predecessor and the old next node.
					skipListNode.linkedListLevels[j].next = newNode.linkedListLevels[j];
					newNode.linkedListLevels[j].next = skipListLinkedListNode;
				}
			}
		}
	}
	public override void Clear()
	{
		if (__Hitfix0_Clear != null) {
			__Hitfix0_Clear(this);
		}
		else {
			m_count = 0;
			// Every item sits on level 0, so walking that level alone returns every node to the
			// node pool. Head is reset afterwards so that no level still points at pooled nodes.
			for (SkipListLinkedListNode skipListLinkedListNode = head.linkedListLevels[0].next; skipListLinkedListNode != null; skipListLinkedListNode = skipListLinkedListNode.next)
			{
				SkipListNode.PutOneBack(skipListLinkedListNode.owner);
			}
			head.Reset();
		}
	}
	/// <summary>
	/// Descends as Add does. Once the next weight is not below the target, it scans the run of
	/// equal weights on that level for the same reference, and if the item is not there it drops a
	/// level from the same predecessor. Returns false on an empty queue or when the item's weight
	/// no longer matches its position.
	/// </summary>
	public override bool Contains(IWeightedObject searchObj)
	{
		if (__Hitfix0_Contains != null) {
			return __Hitfix0_Contains(this, searchObj);
		}
		SkipListNode skipListNode = head;
		int i = MAX_LEVELS - 1;
		while (i >= 0)
		{
			while (true)
			{
				SkipListLinkedListNode skipListLinkedListNode = skipListNode.linkedListLevels[i].next;
				if (skipListLinkedListNode == null)
				{
					break;
				}
				int weight = searchObj.GetWeight();
				int nextWeight = skipListLinkedListNode.owner.GetWeight();
				if (weight > nextWeight)
				{
					skipListNode = skipListLinkedListNode.owner;
				}
				else
				{
					for (; skipListLinkedListNode != null && skipListLinkedListNode.owner.GetWeight() == weight; skipListLinkedListNode = skipListLinkedListNode.next)
					{
						if (skipListLinkedListNode.owner.weightedObj == searchObj)
						{
							return true;
						}
					}
					break;
				}
			}
			i--;
		}
		return false;
	}
	public override int Count()
	{
		if (__Hitfix0_Count != null) {
			return __Hitfix0_Count(this);
		}
		return m_count;
	}
	/// <summary>
	/// One line per level listing its weights in order. For example, level 0 holding 3 and 7 gives
	/// "0: 3,7," and then a newline, and an empty level gives only its number and colon.
	/// </summary>
	public string DebugInfo()
	{
		if (__Hitfix0_DebugInfo != null) {
			return __Hitfix0_DebugInfo(this);
		}
		int count = 0;
		string info = string.Empty;
		for (int i = 0; i < MAX_LEVELS; i++)
		{
			count = 0;
			SkipListLinkedListNode skipListLinkedListNode = head.linkedListLevels[i].next;
			info = info + i + ": ";
			while (skipListLinkedListNode != null)
			{
				info = info + skipListLinkedListNode.owner.GetWeight() + ",";
				count++;
				skipListLinkedListNode = skipListLinkedListNode.next;
			}
			info = info + "\n";
		}
		return info;
	}
	/// <summary>
	/// Clear runs on new and reused queues alike, so the caller always gets an empty queue whose
	/// old nodes are back in the node pool.
	/// </summary>
	public static SkipListPriorityQueue GetOne()
	{
		if (__Hitfix0_GetOne != null) {
			return __Hitfix0_GetOne();
		}
		SkipListPriorityQueue skipListPriorityQueue = null;
		if (m_pool.Count == 0)
		{
			skipListPriorityQueue = new SkipListPriorityQueue();
		}
		else
		{
			skipListPriorityQueue = m_pool.Pop();
		}
		skipListPriorityQueue.Clear();
		return skipListPriorityQueue;
	}
	/// <summary>
	/// The lowest weight is first on level 0. The queue must not be empty: with no items, head's
	/// level 0 link is null and the dereference throws.
	/// </summary>
	public override IWeightedObject PeekBest()
	{
		if (__Hitfix0_PeekBest != null) {
			return __Hitfix0_PeekBest(this);
		}
		return head.linkedListLevels[0].next.owner.weightedObj;
	}
	/// <summary>
	/// Removal goes through TryRemove, which searches by weight, so the peeked item must still
	/// carry the weight it was queued with.
	/// </summary>
	public override IWeightedObject PopBest()
	{
		if (__Hitfix0_PopBest != null) {
			return __Hitfix0_PopBest(this);
		}
		IWeightedObject weightedObject = PeekBest();
		TryRemove(weightedObject);
		return weightedObject;
	}
	/// <summary>
	/// Does not clear the queue. Its nodes stay linked until GetOne clears it on reuse.
	/// </summary>
	public static void PutOneBack(SkipListPriorityQueue pq)
	{
		if (__Hitfix0_PutOneBack != null) {
			__Hitfix0_PutOneBack(pq);
		}
		else {
			m_pool.Push(pq);
		}
	}
	/// <summary>
	/// With no delegate assigned, this does nothing.
	/// </summary>
	public static void ShowDebugCounts()
	{
		if (__Hitfix0_ShowDebugCounts != null) {
			__Hitfix0_ShowDebugCounts();
		}
	}
	/// <summary>
	/// Unlinks the item on each level where it appears, top level first. prevLink follows one step
	/// behind the scan so the splice skips only the match. The node is returned to the pool and the
	/// count lowered only at level 0, which is reached last, so a node is never pooled while a
	/// higher level still points to it.
	/// </summary>
	private bool TryRemove(IWeightedObject searchObj)
	{
		if (__Hitfix0_TryRemove != null) {
			return __Hitfix0_TryRemove(this, searchObj);
		}
		SkipListNode skipListNode = head;
		int weight = searchObj.GetWeight();
		int nextWeight = 0;
		SkipListLinkedListNode skipListLinkedListNode = null;
		for (int i = MAX_LEVELS - 1; i >= 0; i--)
		{
			while (true)
			{
				skipListLinkedListNode = skipListNode.linkedListLevels[i].next;
				if (skipListLinkedListNode == null)
				{
					break;
				}
				nextWeight = skipListLinkedListNode.owner.GetWeight();
				if (weight > nextWeight)
				{
					skipListNode = skipListLinkedListNode.owner;
				}
				else
				{
					SkipListLinkedListNode prevLink = skipListNode.linkedListLevels[i];
					for (; skipListLinkedListNode != null && skipListLinkedListNode.owner.GetWeight() == weight; skipListLinkedListNode = skipListLinkedListNode.next)
					{
						if (skipListLinkedListNode.owner.weightedObj == searchObj)
						{
							prevLink.next = skipListLinkedListNode.next;
							if (i == 0)
							{
								SkipListNode.PutOneBack(skipListLinkedListNode.owner);
								m_count--;
								return true;
							}
							// Found on an upper level: stop scanning and continue down from the
							// same predecessor.
							break;
						}
						prevLink = skipListLinkedListNode;
					}
					break;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Moves an item to a new weight. It unlinks the item by its current weight, then sets the new
	/// weight and re-adds it through Add, which gives it a fresh node and a new random height. If
	/// the item is not queued, nothing is unlinked and the item is simply added.
	/// </summary>
	public override void UpdateOrAdd(IWeightedObject searchObj, int newWeight)
	{
		if (__Hitfix0_UpdateOrAdd != null) {
			__Hitfix0_UpdateOrAdd(this, searchObj, newWeight);
		}
		else {
			SkipListNode skipListNode = head;
			int weight = searchObj.GetWeight();
			int nextWeight = 0;
			SkipListLinkedListNode skipListLinkedListNode = null;
			for (int i = MAX_LEVELS - 1; i >= 0; i--)
			{
				while (true)
				{
					skipListLinkedListNode = skipListNode.linkedListLevels[i].next;
					if (skipListLinkedListNode == null)
					{
						break;
					}
					nextWeight = skipListLinkedListNode.owner.GetWeight();
					if (weight > nextWeight)
					{
						skipListNode = skipListLinkedListNode.owner;
					}
					else
					{
						SkipListLinkedListNode prevLink = skipListNode.linkedListLevels[i];
						for (; skipListLinkedListNode != null && skipListLinkedListNode.owner.GetWeight() == weight; skipListLinkedListNode = skipListLinkedListNode.next)
						{
							if (skipListLinkedListNode.owner.weightedObj == searchObj)
							{
								prevLink.next = skipListLinkedListNode.next;
								if (i == 0)
								{
									// The count drops only on level 0, where every queued item
									// appears, and Add raises it again, so an update leaves Count
									// unchanged.
									m_count--;
								}
								break;
							}
							prevLink = skipListLinkedListNode;
						}
						break;
					}
				}
			}
			// The new weight is set only after unlinking, because the search above finds the item
			// by its old weight.
			searchObj.SetWeight(newWeight);
			Add(searchObj);
		}
	}
	/// <summary>
	/// Static delegate slots. When one is assigned, its method passes the call here; the
	/// constructors run their own body first and then call theirs.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_Add;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Clear;
	private static XLua.__Gen_Hotfix_Delegate26 __Hitfix0_Contains;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_Count;
	private static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_DebugInfo;
	private static XLua.__Gen_Hotfix_Delegate389 __Hitfix0_GetOne;
	private static XLua.__Gen_Hotfix_Delegate386 __Hitfix0_PeekBest;
	private static XLua.__Gen_Hotfix_Delegate386 __Hitfix0_PopBest;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_PutOneBack;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_ShowDebugCounts;
	private static XLua.__Gen_Hotfix_Delegate26 __Hitfix0_TryRemove;
	private static XLua.__Gen_Hotfix_Delegate53 __Hitfix0_UpdateOrAdd;
}

/// <summary>
/// Minimal IWeightedObject whose weight is a plain field, with its own static pool of instances.
/// </summary>
public class TestWeightedNode : IWeightedObject
{
	public int weight;

	public TestWeightedNode(int weight)
	{
		this.weight = weight;
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor(this, weight);
		}
	}
	public static System.Collections.Generic.Stack<TestWeightedNode> m_pool = new System.Collections.Generic.Stack<TestWeightedNode>();
	/// <summary>
	/// Pops a pooled instance and overwrites its weight, or builds a new one when the pool is
	/// empty.
	/// </summary>
	public static TestWeightedNode GetOne(int weight)
	{
		if (__Hitfix0_GetOne != null) {
			return __Hitfix0_GetOne(weight);
		}
		if (m_pool.Count == 0)
		{
			return new TestWeightedNode(weight);
		}
		TestWeightedNode testWeightedNode = m_pool.Pop();
		testWeightedNode.SetWeight(weight);
		return testWeightedNode;
	}
	public override int GetWeight()
	{
		if (__Hitfix0_GetWeight != null) {
			return __Hitfix0_GetWeight(this);
		}
		return weight;
	}
	/// <summary>
	/// Preloads 5000 instances of weight 0. Each call adds another 5000, because the pool is not
	/// checked first.
	/// </summary>
	public static void InitPool()
	{
		if (__Hitfix0_InitPool != null) {
			__Hitfix0_InitPool();
		}
		else {
			for (int i = 0; i < 5000; i++)
			{
				m_pool.Push(new TestWeightedNode(0));
			}
		}
	}
	public override void SetWeight(int weight)
	{
		if (__Hitfix0_SetWeight != null) {
			__Hitfix0_SetWeight(this, weight);
		}
		else {
			this.weight = weight;
		}
	}
	private static XLua.__Gen_Hotfix_Delegate27 _c__Hitfix0_ctor;
	private static XLua.__Gen_Hotfix_Delegate390 __Hitfix0_GetOne;
	private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetWeight;
	private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_InitPool;
	private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_SetWeight;
}

/// <summary>
/// Singleton registry that maps each entity tag to its UnitSpriteConfig.
/// </summary>
public class SpriteConfigMgr : Singleton<SpriteConfigMgr>
{
	private Dictionary<TagEnum, UnitSpriteConfig> unitSpriteConfigs = new Dictionary<TagEnum, UnitSpriteConfig>();

	public SpriteConfigMgr()
	{
	}
	/// <summary>
	/// Each unit element can list several entity ids. A separate UnitSpriteConfig is built from the
	/// same element for each id not yet registered, so the first definition of an id wins and later
	/// ones are skipped. A null iterator is only logged.
	/// </summary>
	public void GetManyByXml(BXmlNodeIterator nodes)
	{
		if (nodes.IsNull)
		{
			UnityEngine.Debug.Log("Unit sprite config is null, please comfirm");
		}
		foreach (BXmlNode listUnit in nodes)
		{
			var entityids = Util.XmlTagEnumList(listUnit, "entityid");
			for (int i = 0; i < entityids.Count; ++i)
			{
				var entity = entityids[i];
			    if (unitSpriteConfigs.ContainsKey(entity))
			    {
			        continue;
			    }
                
                var unitSpriteConfig = new UnitSpriteConfig(listUnit);
				unitSpriteConfigs.Add(entity, unitSpriteConfig);
			}
		}

	}

	/// <summary>
	/// Reads the entity id, current facing direction, level and artset from the controller. The
	/// artset is passed as the nation argument.
	/// </summary>
	public SpriteConfig getEntitySpriteConfig(EntityController ec, TagEnum action)
	{
		return getEntitySpriteConfig(ec.entityId, action, ec.display.GetCurrentDirectionName(), ec.GetLevel(), ec.GetArtset());
	}
	
	/// <summary>
	/// Logs and returns null when the entity has no config. Null can also come back from
	/// UnitSpriteConfig when no bundle covers the level.
	/// </summary>
	public SpriteConfig getEntitySpriteConfig(TagEnum entity, TagEnum action, TagEnum direction, int level = 1, TagEnum nation = TagEnum.DEFAULT)
	{
		if (unitSpriteConfigs.ContainsKey(entity))
		{
			return unitSpriteConfigs[entity].getSpriteConfig(nation, level, action, direction);
		}

		UnityEngine.Debug.Log(string.Format("Could not found {0}'s sprite config, please check xmlConfig file.", entity));
		return null;
	}
}

public class UnitSpriteConfig
{
	private UnitAnimConfig animConfig;
	private List<UnitBundleConfig> bundleConfigs;
	/// <summary>
	/// Keyed by nation, then level, then action, then direction. Inner dictionaries are created on
	/// first lookup, and only found results are stored.
	/// </summary>
	private Dictionary<TagEnum, Dictionary<int, Dictionary<TagEnum, Dictionary<TagEnum, SpriteConfig>>>> cache;

	public UnitSpriteConfig()
	{
		cache = new Dictionary<TagEnum, Dictionary<int, Dictionary<TagEnum, Dictionary<TagEnum, SpriteConfig>>>>();
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor(this);
		}
	}
	/// <summary>
	/// Reads each bundle_config under bundle_configs in document order, which sets the search order
	/// in getSpriteConfig, then builds the animation rules from anim_configs.
	/// </summary>
	public UnitSpriteConfig(BXmlNode node)
	{
		cache = new Dictionary<TagEnum, Dictionary<int, Dictionary<TagEnum, Dictionary<TagEnum, SpriteConfig>>>>();

		bundleConfigs = new List<UnitBundleConfig>();
		var itr = node.FindChild("bundle_configs").FindChildren("bundle_config").GetEnumerator();
		while (itr.MoveNext())
		{
			var board = new UnitBundleConfig(itr.Current);
			bundleConfigs.Add(board);
		}
		animConfig = new UnitAnimConfig(node.FindChild("anim_configs"));
		if (_c__Hitfix1_ctor != null) {
			_c__Hitfix1_ctor(this, node);
		}
	}
	public SpriteConfig getSpriteConfig(TagEnum nation, int level, TagEnum action, TagEnum direction)
	{
		if (__Hitfix0_getSpriteConfig != null) {
			return __Hitfix0_getSpriteConfig(this, nation, level, action, direction);
		}
		if (!cache.ContainsKey (nation)) {
			cache.Add (nation, new Dictionary<int, Dictionary<TagEnum, Dictionary<TagEnum, SpriteConfig>>> ());
		}
		if (!cache [nation].ContainsKey (level)) {
			cache [nation].Add (level, new Dictionary<TagEnum, Dictionary<TagEnum, SpriteConfig>> ());
		}
		if (!cache [nation] [level].ContainsKey (action)) {
			cache [nation] [level].Add (action, new Dictionary<TagEnum, SpriteConfig> ());
		}
		if (cache [nation] [level] [action].ContainsKey (direction))
			return cache [nation] [level] [action] [direction];
		// The first bundle in list order whose range covers the level wins. A bundle covers its
		// own level and, when reuselevel is non-zero, every level above it up to reuselevel. Level
		// 3 with reuselevel 5 serves levels 3, 4 and 5; with reuselevel 0 it serves only 3.
		for (int i = 0; i < bundleConfigs.Count; ++i)
		{
			if (level == bundleConfigs[i].level || (bundleConfigs[i].reuselevel != 0 && level > bundleConfigs[i].level && level <= bundleConfigs[i].reuselevel))
			{
				
				var result = new SpriteConfig();
				result.Type = SpriteType.Animated;
				// A nation listed in this bundle's overrides gets its own path instead of the
				// default bundle.
				result.Path = bundleConfigs[i].nationOverride.ContainsKey(nation) ? bundleConfigs[i].nationOverride[nation] : bundleConfigs[i].bundle;
				animConfig.setSpriteAnim(result, action, direction);
				cache [nation] [level] [action].Add (direction, result);
				return result;
			}
		}
		// Misses are not cached, so a level with no bundle repeats this scan on every call.
		return null;
	}
	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
	private static XLua.__Gen_Hotfix_Delegate84 _c__Hitfix1_ctor;
	private static XLua.__Gen_Hotfix_Delegate391 __Hitfix0_getSpriteConfig;
}

public class UnitBundleConfig
{
	public int level;
	public string bundle;
	public int reuselevel;
	public Dictionary<TagEnum, string> nationOverride;

	public UnitBundleConfig()
	{
	}

	public UnitBundleConfig(BXmlNode node)
	{
		level = Util.XmlInt(node, "level");
		bundle = Util.XmlString(node, "bundle");
		reuselevel = Util.XmlInt(node, "reuselevel");
		nationOverride = new Dictionary<TagEnum, string>();

		// Each nation element maps a list of nations to one bundle path. Add throws if a nation
		// appears twice within the same bundle_config.
		var itr = node.FindChildren("nation").GetEnumerator();
		while (itr.MoveNext())
		{
			var nations = Util.XmlTagEnumList(itr.Current, "nations");
			// This local holds the override path and is separate from the bundle field read above.
			var bundle = Util.XmlString(itr.Current, "bundle");
			for (int i = 0; i < nations.Count; ++i)
			{
				nationOverride.Add(nations[i], bundle);
			}
		}
	}
}

public class UnitAnimConfig
{
	private Dictionary<TagEnum, TagEnum> changeActionMaps;
	private List<TagEnum> noDirectionActions;
	private Dictionary<TagEnum, Dictionary<TagEnum, TagEnum>> changeDirectionActions;
	private List<TagEnum> showFlipHorizontalDirections;
	private string animPrefix;

	public UnitAnimConfig()
	{

	}

	public UnitAnimConfig(BXmlNode root)
	{
		changeActionMaps = new Dictionary<TagEnum, TagEnum>();
		noDirectionActions = new List<TagEnum>();
		changeDirectionActions = new Dictionary<TagEnum, Dictionary<TagEnum, TagEnum>>();
		showFlipHorizontalDirections = new List<TagEnum>();

		// With no anim_configs node, the collections stay empty and animPrefix stays null, so
		// setSpriteAnim only applies the direction mapping.
		if (root.IsNull)
		{
			return;
		}
		animPrefix = Util.XmlString(root, "anim_prefix");
		var itr = root.FindChildren("anim_config").GetEnumerator();
		while (itr.MoveNext())
		{
			var type = Util.XmlString(itr.Current, "type");
			// Entries of any other type are ignored. For the map entries and the direction-action
			// entries, the first value seen for a key is kept.
			if (type == "change_action_maps")
			{
				var maps = Util.XmlTagEnumDic(itr.Current, "maps");
				foreach (var skv in maps)
				{
					if (!changeActionMaps.ContainsKey(skv.Key))
					{
						changeActionMaps.Add(skv.Key, skv.Value);
					}
				}
			}
			else if (type == "no_direction_actions")
			{
				var actions = Util.XmlTagEnumList(itr.Current, "actions");
				for (int i = 0; i < actions.Count; ++i)
				{
					if (!noDirectionActions.Contains(actions[i]))
					{
						noDirectionActions.Add(actions[i]);
					}
				}
			}
			else if (type == "change_direction_actions")
			{
				var actions = Util.XmlTagEnumList(itr.Current, "actions");
				var maps = Util.XmlTagEnumDic(itr.Current, "maps");
				for (int i = 0; i < actions.Count; ++i)
				{
					if (!changeDirectionActions.ContainsKey(actions[i]))
					{
						// Every action listed in one entry shares the same maps dictionary
						// instance.
						changeDirectionActions.Add(actions[i], maps);
					}
				}
			}
			else if (type == "should_flip_horizontal")
			{
				var directions = Util.XmlTagEnumList(itr.Current, "directions");
				for (int i = 0; i < directions.Count; ++i)
				{
					// Duplicates are kept here; only membership matters later.
					showFlipHorizontalDirections.Add(directions[i]);
				}
				
			}
		}

	}
	
	/// <summary>
	/// Builds the name in steps. It remaps the action, then uses either the bare action name for
	/// direction-free actions or action_direction after any per-action direction remap, and finally
	/// prepends animPrefix. Example: a directional action facing w with prefix p gives
	/// p_&lt;action&gt;_e, and GetDirection turns flip on.
	/// </summary>
	public void setSpriteAnim(SpriteConfig config, TagEnum action, TagEnum direction)
	{
		if (changeActionMaps.ContainsKey(action)) {
			action = changeActionMaps[action];
		}

		if (noDirectionActions.Contains(action))
		{
			config.Animation = action.ToString();
			
		}
		else
		{
			if (changeDirectionActions.ContainsKey(action) && changeDirectionActions[action].ContainsKey(direction)) {
				direction = changeDirectionActions[action][direction];
			}
			var d = GetDirection(direction, config);
			config.Animation = string.Format("{0}_{1}", action, d);
		}
		
		if (!string.IsNullOrEmpty(animPrefix)) {
			config.Animation = string.Format("{0}_{1}", animPrefix, config.Animation);
		}
		
		// Checked against the possibly remapped direction, and can only turn flip on. For
		// direction-free actions this is the only place flip is set; otherwise flip keeps whatever
		// value config already had.
		if (showFlipHorizontalDirections.Contains(direction))
		{
			config.ShouldFlipHorizontal = true;
		}
	}
    
	/// <summary>
	/// West-side directions share the east-side name: for example, w maps to e, and s_sw gives the
	/// same string as se_s. GetDirection flips those sprites so the shared art faces the other way.
	/// </summary>
	static Dictionary<TagEnum, string> dirMap;
     
	static UnitAnimConfig()
	{
		dirMap = new Dictionary<TagEnum, string>() {
			{TagEnum.n, "n"},
			{TagEnum.s, "s"},
			{TagEnum.e, "e"},
			{TagEnum.w, "e"},
			{TagEnum.ne, "ne"},
			{TagEnum.nw, "ne"},
			{TagEnum.se, "se"},
			{TagEnum.sw, "se"},
			{TagEnum.n_ne, "2"},
			{TagEnum.ne_e, "4"},
			{TagEnum.e_se, "6"},
			{TagEnum.se_s, "8"},
			{TagEnum.s_sw, "8"},
			{TagEnum.w_sw, "6"},
			{TagEnum.w_nw, "4"},
			{TagEnum.nw_n, "2"}
		};
	}

	/// <summary>
	/// Sets ShouldFlipHorizontal to true for the seven west-leaning directions and to false for
	/// every other direction, overwriting any earlier value. It then returns the mapped name, or
	/// the enum name when the direction is not in dirMap.
	/// </summary>
	public static string GetDirection(TagEnum direction, SpriteConfig spriteConfig)
	{
		if (direction == TagEnum.w
		    || direction == TagEnum.nw
		    || direction == TagEnum.sw
		    || direction == TagEnum.s_sw
		    || direction == TagEnum.w_sw
		    || direction == TagEnum.w_nw
		    || direction == TagEnum.nw_n)
		{
            spriteConfig.ShouldFlipHorizontal = true;
        }
		else
		{
			spriteConfig.ShouldFlipHorizontal = false;
		}
		if (dirMap.ContainsKey(direction))
		{
			return dirMap[direction];
		}
		return direction.ToString();
	}
}
