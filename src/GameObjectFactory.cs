/*
 * Keeps static pools of reusable Unity objects (entities, progress bars, sprites, prefab instances
 * and effects) so that callers take a pooled object before anything is instantiated. Each pool is
 * a dictionary from a key (entity tag, progress bar type, image id or collection, prefab reference
 * or prefab name) to a stack or queue of inactive objects. The Create and Get methods take from
 * the matching pool and build a new object only when it is empty. The Add and Push methods
 * deactivate an object and put it back, and the Allocate and HintOnUse methods fill pools ahead of
 * time. Pools are emptied or flushed by destroying every object they hold.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using XLua;
using System;

[Hotfix]
public class GameObjectFactory
{
	/// <summary>
	/// Template GameObject for every entity, built on the first CreateNewEntity call and kept
	/// inactive so that its clones also start inactive.
	/// </summary>
	public static EntityController m_entityPrototype;
	/// <summary>
	/// Counts each entity built by CreateNewEntity, whether for a pool or for direct use; it is
	/// never reset here.
	/// </summary>
	public static int createNewEntityCount = 0;

	/// <summary>
	/// One FIFO queue of inactive progress bars per progress bar type.
	/// </summary>
	private static Dictionary<TagEnum, Queue<GameObject>> m_availableProgressBarPool = new Dictionary<TagEnum, Queue<GameObject>>(TagEnumComparer.Instance);
	/// <summary>
	/// One LIFO stack of inactive entities per entity tag, so the entity returned most recently is
	/// reused first.
	/// </summary>
	private static Dictionary<TagEnum, Stack<EntityController>> m_availableEntityPool = new Dictionary<TagEnum, Stack<EntityController>>(TagEnumComparer.Instance);
	/// <summary>
	/// Keyed by image id, or by collection name for static images taken through
	/// createSpriteByConfig.
	/// </summary>
	private static Dictionary<string, Queue<GameObject>> m_availableSpritePool = new Dictionary<string, Queue<GameObject>>();

	//preloaded prefabs for Eventobjects
	private static Dictionary<GameObject, Stack<GameObject>> m_prefabPool = new Dictionary<GameObject, Stack<GameObject>>();

	//preloaded effect prefabs, keyed by prefab name
	private static Dictionary<string, Stack<GameObject>> m_EffectPool = new Dictionary<string, Stack<GameObject>>();

	//static sprite prefabs that only get loaded once per session
	private static Dictionary<string, GameObject> m_spriteCache = new Dictionary<string, GameObject>();

	/// <summary>
	/// Detaches the entity from any group before pooling. An entity already on its stack is logged
	/// and not pushed twice, yet it is still deactivated.
	/// </summary>
	public static void AddToEntityPool(TagEnum entityId, EntityController go)
	{
	    go.GetGroupChild().isChild = false;
	    go.ReleaseGroupChildren();
	    if(!m_availableEntityPool.ContainsKey(entityId))
	    {
	        m_availableEntityPool[entityId] = new Stack<EntityController>();
	        m_availableEntityPool[entityId].Push(go);
	    }
	    else if(m_availableEntityPool[entityId].Contains(go))
	    {
	        Debug.LogWarning(string.Format("Logic Mistake: GameObjectFactory tried re-pooling {0}.", go.name));
	    }
	    else
	    {
	        m_availableEntityPool[entityId].Push(go);
	    }
	    go.gameObject.SetActive(false);
	}

	public static void AddToProgressBarPool(TagEnum type, GameObject progressBar)
	{
	    // The queue for this type must already exist. GetFromProgressBarPool and
	    // AllocateProgressBarPool create it, and CreateProgressBar always calls the former first.
	    m_availableProgressBarPool[type].Enqueue(progressBar);
	    progressBar.SetActive(false);
	}

	public static void AddToSpritePool(string imageId, GameObject go)
	{
	    if (!m_availableSpritePool.ContainsKey(imageId))
	    {
	        m_availableSpritePool[imageId] = new Queue<GameObject>();
	    }
	    m_availableSpritePool[imageId].Enqueue(go);
	    go.SetActive(false);
	}

	/// <summary>
	/// Tops the pool up to the wanted count: with 2 pooled and 5 wanted, 3 are made; with 7 pooled,
	/// the amount is negative and nothing happens.
	/// </summary>
	public static void AllocateEntityPool(TagEnum goType, int desiredAmountToAllocate)
	{
	    int amountToAllocate;
	    if (!m_availableEntityPool.ContainsKey(goType))
	    {
	        amountToAllocate = desiredAmountToAllocate;
	    } else
	    {
	        amountToAllocate = desiredAmountToAllocate - m_availableEntityPool[goType].Count;
	    }
	    for (int i = 0; i < amountToAllocate; i++)
	    {
	        // One entity per call, so a failure while making one entity does not stop the rest;
	        // the pool may end up short.
	        AllocateNewEntitiesToPool(1, goType);
	    }
	}

	public static void AllocateNewEntitiesToPool(int amount, TagEnum entityId)
	{
	    // Runs amount times; a failed entity is logged and skipped rather than thrown to the
	    // caller.
	    for (int i = amount, c = 0; c < i; c++)
	    {
	        try
	        {
	            AddToEntityPool(entityId, CreateNewEntity(entityId));
	        }
	        catch (Exception e)
	        {
	            DBG.Log("Unable to create entity " + entityId + " " + e.Message, DBG.LogSeverity.ERROR);
	        }
	    }
	}

	/// <summary>
	/// Unlike the other Allocate methods, this one creates the queue itself, so
	/// AddToProgressBarPool can rely on it existing.
	/// </summary>
	public static void AllocateProgressBarPool(TagEnum type, int desiredAmountToAllocate)
	{
	    int amountToAllocate;
	    if (!m_availableProgressBarPool.ContainsKey(type))
	    {
	        m_availableProgressBarPool[type] = new Queue<GameObject>();
	        amountToAllocate = desiredAmountToAllocate;
	    } else
	    {
	        amountToAllocate = desiredAmountToAllocate - m_availableProgressBarPool[type].Count;
	    }
	    for (var i = 0; i < amountToAllocate; i++)
	    {
	        GameObject pb;
	        // Types with no case of their own get the generic progress bar prefab, but are still
	        // pooled under their own type.
	        switch (type)
	        {
	            case TagEnum.progress_bar_troop:
	                pb = UnityEngine.Object.Instantiate(WinMgr.uiPrefabFactory.progressBarTroops) as GameObject;
	                break;
	            case TagEnum.progress_bar_defender:
	                pb = UnityEngine.Object.Instantiate(WinMgr.uiPrefabFactory.progressBarDefenders) as GameObject;
	                break;
	            case TagEnum.progress_bar_research:
	                pb = UnityEngine.Object.Instantiate(WinMgr.uiPrefabFactory.progressBarResearch) as GameObject;
	                break;
	            case TagEnum.progress_bar_cooldown:
	                pb = UnityEngine.Object.Instantiate(WinMgr.uiPrefabFactory.progressBarCooldown) as GameObject;
	                break;
	            case TagEnum.progress_bar_wonder:
	                pb = UnityEngine.Object.Instantiate(WinMgr.uiPrefabFactory.progressBarWonder) as GameObject;
	                break;
	            case TagEnum.progress_bar_hire:
	                pb = UnityEngine.Object.Instantiate(WinMgr.uiPrefabFactory.progressBarHire) as GameObject;
	                break;
	            default:
	                pb = UnityEngine.Object.Instantiate(WinMgr.uiPrefabFactory.progressBar) as GameObject;
	                break;
	        }
	        // Stores the pool key on the bar's controller.
	        pb.GetComponent<ProgressBarController>().type = type;
	        AddToProgressBarPool(type, pb);
	    }
	}

	/// <summary>
	/// Pools under the config's Path, which CreateSpriteByImageConfig uses as its lookup key.
	/// </summary>
	public static void AllocateSpritePool(SpriteConfig spriteConfig, int desiredAmountToAllocate)
	{
	    int amountToAllocate;
	    if (!m_availableSpritePool.ContainsKey(spriteConfig.Path))
	    {
	        amountToAllocate = desiredAmountToAllocate;
	    }
	    else
	    {
	        amountToAllocate = desiredAmountToAllocate - m_availableSpritePool[spriteConfig.Path].Count;
	    }
	    for (int i = 0; i < amountToAllocate; i++)
	    {
	        GameObject sprite = CreateNewSpriteByImageConfig(spriteConfig);
	        sprite.name = spriteConfig.Path;
	        AddToSpritePool(sprite.name, sprite);
	    }
	}

	public static void AllocateSpritePool(string imageId, int desiredAmountToAllocate)
	{
	    int amountToAllocate;
	    if (!m_availableSpritePool.ContainsKey(imageId))
	    {
	        amountToAllocate = desiredAmountToAllocate;
	    }
	    else
	    {
	        amountToAllocate = desiredAmountToAllocate - m_availableSpritePool[imageId].Count;
	    }
	    for (int i = 0; i < amountToAllocate; i++)
	    {
	        GameObject sprite = CreateNewSprite(imageId);
	        // A missing image config or prefab gives no sprite; it is logged by CreateNewSprite.
	        if (sprite == null)
	        {
	            return;
	        }
	        sprite.name = imageId;
	        AddToSpritePool(imageId, sprite);
	    }
	}

	/// <summary>
	/// Built inactive through Util.DisableGameObject; it is not pooled.
	/// </summary>
	public static GameObject createEmpty()
	{
	    GameObject go = new GameObject("empty");
	    Util.DisableGameObject(go);
	    return go;
	}

	/// <summary>
	/// Overloads default jsonEntity to null and initializeAssets to true.
	/// </summary>
	public static EntityController CreateEntityByConfig(TagEnum entityId, PlayerModel pm)
	{
	    return CreateEntityByConfig(entityId, pm, null, true);
	}

	public static EntityController CreateEntityByConfig(TagEnum entityId, PlayerModel pm, bool initializeAssets)
	{
	    return CreateEntityByConfig(entityId, pm, null, initializeAssets);
	}

	public static EntityController CreateEntityByConfig(TagEnum entityId, PlayerModel pm, object jsonEntity)
	{
	    return CreateEntityByConfig(entityId, pm, jsonEntity, true);
	}

	/// <summary>
	/// The entity may be a reused pooled one, so Reset runs on every call before persistence data
	/// is loaded and FinalFactoryCall completes setup. A null player model skips registration.
	/// </summary>
	public static EntityController CreateEntityByConfig(TagEnum entityId, PlayerModel pm, object jsonEntity, bool initializeAssets)
	{
	    EntityController go = GetOrCreateFromEntityPool(entityId);
	    if (pm != null)
	    {
	        pm.RegisterObject(go);
	    }
	    go.Reset(initializeAssets);
	    go.LoadPersistenceData(jsonEntity);
	    go.FinalFactoryCall();
	    return go;
	}

	/// <summary>
	/// Clones the shared prototype and runs one-time setup for the tag; a fresh entity is expected
	/// to have initialOwnerId 0, and any other value is logged as an error.
	/// </summary>
	private static EntityController CreateNewEntity(TagEnum entityId)
	{
	    createNewEntityCount++;
	    EntityController ec = null;
	    if(m_entityPrototype == null) {
	        GameObject proto = new GameObject();
	        ec = proto.AddComponent<EntityController>();
	        proto.AddComponent<Display>();
	        proto.AddComponent<IsoBody>();
	        proto.AddComponent<TweenHandles>();
	        proto.AddComponent<Overlay>();
	        m_entityPrototype = ec;
	        proto.SetActive(false);
	    }
	    // Instantiate returns an Object; the clone keeps the prototype's components and inactive
	    // state.
	    ec = ((GameObject) UnityEngine.Object.Instantiate(m_entityPrototype.gameObject)).GetComponent<EntityController>();
	    ec.InitOnceOnCreateNew(entityId);
	    if (ec.initialOwnerId != 0) {
	        DBG.Log("Initial owner ID error", DBG.LogSeverity.ERROR);
	        Debug.LogError("Initial owner problem");
	    }
	    return ec;
	}

	/// <summary>
	/// Only static_prefab images go into m_spriteCache; animated and static images are built anew
	/// on every call.
	/// </summary>
	public static GameObject CreateNewSprite(string imageId)
	{
	    GameObject sprite = null;
	    if (m_spriteCache.ContainsKey(imageId))
	    {
	        sprite = UnityEngine.Object.Instantiate(m_spriteCache[imageId]) as GameObject;
	    }
	    else
	    {
	        ImageConfig imageConfig = ImageConfig.Get(imageId);
	        if (imageConfig == null)
	        {
	            DBG.Log(string.Format("COULD NOT FIND {0} in config/images/image", imageId), DBG.LogSeverity.SEVERE);
	            return null;
	        }
	        switch (imageConfig.type)
	        {
	            case TagEnum.animation:
	                sprite = Util.CreateAnimatedSprite(imageConfig.collection, imageConfig.collectionId, null);
	                break;
	            case TagEnum.static_image:
	                sprite = Util.CreateSprite(imageConfig.collection, imageConfig.collectionId, null);
	                break;
	            case TagEnum.static_prefab:
	                // For example, collection "ui" and collectionId "button" give the path
	                // "ui/button", loaded with the ".prefab" extension.
	                string path = imageConfig.collection + "/" + imageConfig.collectionId;
	                GameObject prefab = Util.LoadResource<GameObject>(path, ".prefab", false);
	                if (prefab == null)
	                {
	                    DBG.Log("Failed to load prefab " + path + ".prefab", DBG.LogSeverity.ERROR);
	                    return null;
	                }
	                m_spriteCache[imageId] = prefab;
	                sprite = UnityEngine.Object.Instantiate(prefab) as GameObject;
	                break;
	        }
	        var mesh = sprite.GetComponent<MeshCollider>();
	        if (mesh != null)
	        {
	            // The sprite will get this from it's own display script anyway.
	            mesh.sharedMesh = null;
	        }
	    }
	    sprite.name = imageId;
	    // Particle effects on the new sprite are started each time one is created.
	    if (sprite.GetComponent<ParticleSystem>() != null)
	    {
	        sprite.GetComponent<ParticleSystem>().Play();
	    }
	    return sprite;
	}

	/// <summary>
	/// Chooses a static or animated sprite from the config's Type, naming it after Path so it can
	/// go back to the right pool.
	/// </summary>
	private static GameObject CreateNewSpriteByImageConfig(SpriteConfig spriteConfig)
	{
	    GameObject sprite = null;
	    if (spriteConfig.Type == SpriteType.Fixed) 
	    {
	        sprite = Util.CreateSprite(spriteConfig.Path, spriteConfig.Animation, null);
	    }
	    if (spriteConfig.Type == SpriteType.Animated)
	    {
	        sprite = Util.CreateAnimatedSprite(spriteConfig.Path, spriteConfig.Animation, null);
	    }
	    var mesh = sprite.GetComponent<MeshCollider>();
	    if (mesh != null)
	    {
	        // The sprite will get this from it's own display script anyway.
	        mesh.sharedMesh = null;
	    }
	    sprite.name = spriteConfig.Path;
	    return sprite;
	}

	/// <summary>
	/// Creates a new cell every time; the cell component's display object is parented under the
	/// cell.
	/// </summary>
	public static GameObject CreateNoTroopsZoneCell()
	{
	    GameObject cell = new GameObject("no troops zone cell");
	    cell.AddComponent<NoTroopsZoneCell>();
	    Util.Parent(cell.GetComponent<NoTroopsZoneCell>().display, cell);
	    return cell;
	}

	/// <summary>
	/// If the pool is empty, one bar is made and then taken straight back out, so the caller always
	/// receives a bar.
	/// </summary>
	public static GameObject CreateProgressBar(TagEnum type)
	{
	    GameObject progressBar = GetFromProgressBarPool(type);
	    if (progressBar == null)
	    {
	        AllocateProgressBarPool(type, 1);
	        progressBar = GetFromProgressBarPool(type);
	    }
	    return progressBar;
	}

	public static GameObject createSpriteByConfig(string imageId)
	{
	    GameObject sprite;
	    ImageConfig image = ImageConfig.Get(imageId);
	    // Static images share one pool per collection, so a pooled sprite may show another frame
	    // of that collection; SetSprite and Build switch it to this image's frame.
	    if (image.type == TagEnum.static_image)
	    {
	        sprite = GetFromSpritePool(image.collection);
	        if (sprite == null)
	        {
	            sprite = CreateNewSprite(imageId);
	        }
	        tk2dSprite display = sprite.GetComponent<tk2dSprite>();

	        if (display != null)
	        {
	            display.SetSprite(display.GetSpriteIdByName(image.collectionId));
	            display.Build();
	        }
	        sprite.name = image.collection;
	    }
	    else
	    {
	        // Animations and prefabs are pooled per image id.
	        sprite = GetFromSpritePool(imageId);
	        if (sprite == null)
	        {
	            sprite = CreateNewSprite(imageId);
	        }
	        sprite.name = imageId;
	    }
	    // Brightness is reset because pooled sprites may carry a changed value; the sprite is
	    // handed back inactive.
	    Util.ChangeBrightness(sprite, 1f);
	    sprite.SetActive(false);
	    return sprite;
	}

	/// <summary>
	/// Unlike createSpriteByConfig, this returns the sprite without deactivating it.
	/// </summary>
	public static GameObject CreateSpriteByImageConfig(SpriteConfig spriteConfig)
	{
	    GameObject sprite = GetFromSpritePool(spriteConfig.Path);
	    if (sprite == null)
	    {
	        sprite = CreateNewSpriteByImageConfig(spriteConfig);
	    }
	    Util.ChangeBrightness(sprite, 1f);
	    return sprite;
	}

	/// <summary>
	/// Destroys every pooled entity and removes all tag keys.
	/// </summary>
	public static void EmptyEntityPool()
	{
	    foreach (Stack<EntityController> entityPool in m_availableEntityPool.Values)
	    {
	        while (entityPool.Count > 0)
	        {
	            UnityEngine.Object.Destroy(entityPool.Pop().gameObject);
	        }
	    }
	    m_availableEntityPool.Clear();
	}

	/// <summary>
	/// Destroys the sprites but keeps each key with an empty queue.
	/// </summary>
	public static void EmptySpritePool()
	{
	    foreach (Queue<GameObject> pool in m_availableSpritePool.Values)
	    {
	        while (pool.Count > 0)
	        {
	            UnityEngine.Object.Destroy(pool.Dequeue());
	        }
	    }
	}

	/// <summary>
	/// Deactivates each entity before Destroy, since Unity only destroys objects at the end of the
	/// frame; this hides them at once.
	/// </summary>
	public static void FlushEntityPool()
	{
	    foreach (KeyValuePair<TagEnum, Stack<EntityController>> pair in m_availableEntityPool)
	    {
	        while (pair.Value.Count > 0)
	        {
	            EntityController entityController = pair.Value.Pop();
	            entityController.gameObject.SetActive(false);
	            UnityEngine.Object.Destroy(entityController.gameObject);
	        }
	    }
	    m_availableEntityPool.Clear();
	}

	/// <summary>
	/// Same deactivate-then-destroy order as FlushEntityPool, and all type keys are removed
	/// afterwards.
	/// </summary>
	public static void FlushProgressBarPool()
	{
	    foreach (KeyValuePair<TagEnum, Queue<GameObject>> pair in m_availableProgressBarPool)
	    {
	        while (pair.Value.Count > 0)
	        {
	            GameObject progressBar = pair.Value.Dequeue();
	            progressBar.gameObject.SetActive(false);
	            UnityEngine.Object.Destroy(progressBar);
	        }
	    }
	    m_availableProgressBarPool.Clear();
	}

	/// <summary>
	/// Creates an empty stack on first use of a tag and returns null when nothing is pooled;
	/// GetOrCreateFromEntityPool then builds one.
	/// </summary>
	private static EntityController GetFromEntityPool(TagEnum entityId)
	{
	    EntityController go = null;
	    if (!m_availableEntityPool.ContainsKey(entityId))
	    {
	        m_availableEntityPool[entityId] = new Stack<EntityController>();
	    }
	    if (m_availableEntityPool[entityId].Count > 0)
	    {
	        go = m_availableEntityPool[entityId].Pop();
	    }
	    return go;
	}

	private static GameObject GetFromProgressBarPool(TagEnum type)
	{
	    GameObject go = null;
	    if (!m_availableProgressBarPool.ContainsKey(type))
	    {
	        m_availableProgressBarPool[type] = new Queue<GameObject>();
	    }
	    if (m_availableProgressBarPool[type].Count > 0)
	    {
	        go = m_availableProgressBarPool[type].Dequeue();
	    }
	    return go;
	}

	/// <summary>
	/// Returns null for an empty or new key; callers then build a sprite themselves.
	/// </summary>
	private static GameObject GetFromSpritePool(string imageId)
	{
	    GameObject go = null;
	    if (!m_availableSpritePool.ContainsKey(imageId))
	    {
	        m_availableSpritePool[imageId] = new Queue<GameObject>();
	    }
	    if (m_availableSpritePool[imageId].Count > 0)
	    {
	        go = m_availableSpritePool[imageId].Dequeue();
	    }
	    return go;
	}

	/// <summary>
	/// Keyed by the prefab reference. A popped object is returned in whatever state it was pushed
	/// back in, as PutOneBackFromPrefab does not deactivate it.
	/// </summary>
	public static GameObject GetOneFromPrefab(GameObject prefab)
	{
	    if (!m_prefabPool.ContainsKey(prefab))
	    {
	        m_prefabPool[prefab] = new Stack<GameObject>();
	    }
	    var stack = m_prefabPool[prefab];
	    if (stack.Count == 0)
	    {
	        return GameObject.Instantiate(prefab) as GameObject;
	    }
	    else
	    {
	        return stack.Pop();
	    }
	}

	// The pool key is the name of the preloaded prefab, as prefabs can't be looked up by an instance's name
    public static void PushGameObjectToPool(string prefab, GameObject pooledObject)
    {
        if (!m_EffectPool.ContainsKey(prefab))
        {
            m_EffectPool[prefab] = new Stack<GameObject>();
            m_EffectPool[prefab].Push(pooledObject);
        }
        else if (m_EffectPool[prefab].Contains(pooledObject))
        {
            Debug.LogWarning(string.Format("Logic Mistake: GameObjectFactory tried re-pooling {0}.", pooledObject.name));
        }
        else
        {
            m_EffectPool[prefab].Push(pooledObject);
        }
        pooledObject.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Uses prefab.name as the key, so the name passed to PushGameObjectToPool must match it. A
    /// pooled object comes back inactive and the caller must activate it.
    /// </summary>
    public static GameObject GetOneFromEffectPrefab(GameObject prefab)
    {
        if (!m_EffectPool.ContainsKey(prefab.name))
        {
            m_EffectPool[prefab.name] = new Stack<GameObject>();
        }
        var stack = m_EffectPool[prefab.name];
        if (stack.Count == 0)
        {
            return GameObject.Instantiate(prefab) as GameObject;
        }
        else
        {
            return stack.Pop();
        }
    }

	/// <summary>
	/// Pooled entities come back without any reset; CreateEntityByConfig resets them afterwards.
	/// </summary>
	private static EntityController GetOrCreateFromEntityPool(TagEnum entityId)
	{
	    EntityController entityController = GetFromEntityPool(entityId);
	    if (entityController == null)
	    {
	        entityController = CreateNewEntity(entityId);
	    }
	    return entityController;
	}

	/// <summary>
	/// Warms the pool: it builds or takes a sprite, activates it briefly and pools it again under
	/// go.name, which createSpriteByConfig set to the same key it draws from.
	/// </summary>
	public static void HintOnUseSprite(string imageId)
	{
	    GameObject go = createSpriteByConfig(imageId);
	    go.SetActive(true);
	    AddToSpritePool(go.name, go.gameObject);
	}

	/// <summary>
	/// Prepares an entity with the given owner and level, facing down in its idle state, while it
	/// is active, then returns it to the pool inactive.
	/// </summary>
	public static void HintOnUseSprite(TagEnum entityId, PlayerModel pm, int level)
	{
	    EntityController entity = GetOrCreateFromEntityPool(entityId);
	    entity.gameObject.SetActive(true);
	    entity.pm = pm;
	    entity.SetLevel(level);
	    entity.ForceDirection(Vector3.down);
	    entity.ChangeDisplayState(TagEnum.idle, TagEnum.n);
	    AddToEntityPool(entityId, entity);
	}

	private static bool IsPooled(string entityId)
	{
	    return false;
	}

	/// <summary>
	/// The stack for this prefab must already exist, which happens once GetOneFromPrefab has been
	/// called with it.
	/// </summary>
	public static void PutOneBackFromPrefab(GameObject prefab, GameObject pooledObject)
	{
	    m_prefabPool[prefab].Push(pooledObject);
	}

	/// <summary>
	/// Static prefab images are loaded again on their next use, from the configs and assets loaded since.
	/// </summary>
	public static void ReCacheEntityPrefabs()
	{
	    m_spriteCache.Clear();
	}

	/// <summary>
	/// Runs the full config setup for an entity and pools it at once; any exception is logged with
	/// its stack trace instead of being rethrown.
	/// </summary>
	public static void Wakeup(TagEnum entityId, PlayerModel pm)
	{
	    try
	    {
	        EntityController entityController = CreateEntityByConfig(entityId, pm);
	        AddToEntityPool(entityId, entityController);
	    }
	    catch (Exception e)
	    {
	        DBG.Log("Failed creating go: " + entityId + " : " + e.ToString(), DBG.LogSeverity.ERROR);
	    }
	}
}
