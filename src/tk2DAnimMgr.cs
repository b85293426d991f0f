/*
 * Advances sprite animations each LateUpdate and keeps a cache of built meshes, keyed by material
 * hash and then sprite id, plus a pool of reusable meshes. Sprites take an id slot from GetNewId
 * and return it through ReleaseId, and UpdateAllAnimations moves each valid, playing sprite to its
 * current frame. A mesh from GetNewMesh starts with a refcount of 1. Caching it adds one count,
 * each cache hit adds one, and ReleaseMesh returns it to the pool when the count reaches zero.
 * Each material has an age that LateUpdate raises and a hit resets, and eviction takes from the
 * oldest one. Start creates every collection, so it must run before any other member is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tk2DAnimMgr : MonoBehaviour
{
	/// <summary>
	/// One slot per registered sprite; valid is false while its id waits in m_availableIds for
	/// reuse.
	/// </summary>
	class AnimData
	{
		public tk2dAnimatedSprite sprite;
		public bool valid = false;
	}
	
	Queue<int> m_availableIds;
	List<AnimData> m_animData;

	/// <summary>
	/// At the limit, one entry is evicted instead of counting up, so the count stays at
	/// m_maxCacheFrames. With a limit of 100 and 100 entries, one entry goes and the count stays
	/// 100. bucketCheckingFor is the material about to receive an entry, and its bucket is kept
	/// even if eviction empties it.
	/// </summary>
	public void CheckCacheSize (int bucketCheckingFor)
	{
        if(m_numCacheEntries == m_maxCacheFrames)
        {
            RemoveCacheEntry(bucketCheckingFor);
        }
		
		else
		{
			m_numCacheEntries++;
		}
	}
	
	// Maps from material hashcode to a list of cache structures
	Dictionary<int, Dictionary<int, tk2dBaseSprite.CachedMesh>> m_cachedMeshes;
	/// <summary>
	/// Maps a material hash to its slot in m_materialLRUTimes; a slot holding -1 is free.
	/// </summary>
	Dictionary<int, int> m_materialLRUIndex;
	List<int> m_materialLRUTimes;

	/// <summary>
	/// Number of cached entries, capped at m_maxCacheFrames by CheckCacheSize.
	/// </summary>
	int m_numCacheEntries;
	int m_maxCacheFrames;

	public tk2dBaseSprite.CachedMesh GetCachedMesh (Material material, int spriteId)
	{
		int materialHash = material.GetHashCode ();
		
		if (m_cachedMeshes.ContainsKey (materialHash) &&
		    m_cachedMeshes[materialHash].ContainsKey (spriteId))
		{
			// A hit resets the material's age to 0 and adds a refcount, so the caller holds one
			// reference that it must give back through ReleaseMesh.
			++m_cacheHits [m_curframe];
			m_materialLRUTimes[ m_materialLRUIndex[materialHash] ] = 0;
			
			// update refcount
			tk2dBaseSprite.CachedMesh cm = m_cachedMeshes[materialHash][spriteId];
			m_refcountedMeshes[cm.mesh.GetHashCode ()] = m_refcountedMeshes[cm.mesh.GetHashCode ()]+1;
			return cm;
		}
		
		++m_cacheMisses [m_curframe];
		return null;
	}

	/// <summary>
	/// Keyed by mesh hash code; the value counts how many holders still use the mesh.
	/// </summary>
	Dictionary<int, int> m_refcountedMeshes;
	Queue<Mesh> m_availableMeshes;

	/// <summary>
	/// Two slots per counter: m_curframe fills during this frame, and m_lastframe holds the
	/// finished previous frame that GetCacheHits and GetCacheMisses report.
	/// </summary>
	static int[] m_cacheHits = new int[2];
	static int[] m_cacheMisses = new int[2];
	static int m_curframe = 0;
	static int m_lastframe = 0;

	public static int GetCacheHits ()
	{
		return m_cacheHits [m_lastframe];
	}

	public static int GetCacheMisses ()
	{
		return m_cacheMisses [m_lastframe];
	}

	public int GetNewId (tk2dAnimatedSprite sprite)
	{
		// Freed ids are reused before the list grows.
		if (m_availableIds.Count > 0)
		{
			int id = m_availableIds.Dequeue ();
			m_animData [id].valid = true;
			m_animData [id].sprite = sprite;
			return id;
		}
		
		else
		{
			// The new id equals the count before Add, so it indexes the added slot.
			int newId = m_animData.Count;
			m_animData.Add(new AnimData());
			m_animData [newId].valid = true;
			m_animData [newId].sprite = sprite;
			return newId;
		}
	}

	public Mesh GetNewMesh ()
	{
        Mesh meshToReturn = null;
        
		if (m_availableMeshes.Count > 0)
        {
            meshToReturn = m_availableMeshes.Dequeue();
        }
		
		else
        {
            meshToReturn = new Mesh();
        }
		
		// ReleaseMesh removes the refcount entry when it pools a mesh, so a pooled mesh comes back
		// here with a count of 1 again.
		int meshHash = meshToReturn.GetHashCode();
        
		if (!m_refcountedMeshes.ContainsKey (meshHash))
        {
			m_refcountedMeshes.Add (meshHash, 1);
		}
		
		return meshToReturn;
	}

	/// <summary>
	/// Evicts as many entries as the counter holds, then makes every live sprite rebuild so none
	/// keeps a mesh from the dropped cache. RemoveCacheEntry does not decrement m_numCacheEntries,
	/// so the counter is reset afterwards.
	/// </summary>
	public void InvalidateCache ()
	{
		for (int i=0; i<m_numCacheEntries; ++i)
        {
			RemoveCacheEntry (-1);
		}
		m_numCacheEntries = 0;
		
		// Only slots that are in use are rebuilt; released slots are skipped.
		foreach (AnimData ad in m_animData)
		{
			if (ad.valid)
            {
                ad.sprite.RebuildForCacheChange ();
            }
		}
	}
	
	void LateUpdate ()
	{
		// Toggles between 0 and 1: if m_curframe was 0 it becomes 1, and m_lastframe becomes 0.
		// Only the slot now being filled is cleared.
		m_curframe = (m_curframe + 1) & 0x01;
		m_lastframe = (m_curframe + 1) & 0x01;
		m_cacheHits [m_curframe] = 0;
		m_cacheMisses [m_curframe] = 0;

		// Animation and material aging run only in play mode.
		if (Application.isPlaying)
		{
			UpdateAllAnimations (Time.deltaTime);

			int materialCount = m_materialLRUTimes.Count;
			
			for (int i=0; i<materialCount; ++i)
			{
				// Free slots (-1) are not aged.
				if (m_materialLRUTimes[i] != -1)
                {
                    m_materialLRUTimes[i]++;
                }
			}
		}
	}

	public void PrintCacheData ()
	{
		Debug.Log ("Available meshes = " + m_availableMeshes.Count);
		
		int totalSize = 0;
		int maxSize = 0;
		
		foreach (Mesh m in m_availableMeshes)
		{
			totalSize += m.vertices.Length;
			
			if (m.vertices.Length > maxSize)
            {
                maxSize = m.vertices.Length;
            }
		}
		
		Debug.Log ("Total size = " + totalSize);
		Debug.Log ("Max Size = " + maxSize);
		
		if (m_availableMeshes.Count > 0)
        {
            Debug.Log ("Average size = " + (totalSize/m_availableMeshes.Count));
        }
		
		Debug.Log ("Active mesh materials = " + m_cachedMeshes.Count);
		
		int overallTotal = 0;
		
		foreach (KeyValuePair<int, Dictionary<int, tk2dBaseSprite.CachedMesh>> kvp in m_cachedMeshes)
		{
			totalSize = 0;
			maxSize = 0;
			
			foreach (KeyValuePair<int, tk2dBaseSprite.CachedMesh> kvp2 in kvp.Value)
			{
				totalSize += kvp2.Value.mesh.vertices.Length;
				
				if (kvp2.Value.mesh.vertices.Length > maxSize)
                {
                    maxSize = kvp2.Value.mesh.vertices.Length;
                }
				
				overallTotal += totalSize;
			}
		}
		
		Debug.Log ("Overall total = " + overallTotal);
		Debug.Log ("Num cache entries = " + m_numCacheEntries);
	}

	/// <summary>
	/// Out-of-range ids are ignored; a valid id is marked free and queued for reuse.
	/// </summary>
	public void ReleaseId (int id)
	{
		if (id >= 0 && id < m_animData.Count)
        {
            m_availableIds.Enqueue(id);
            m_animData[id].valid = false;
        }
	}

    private static int cacheCount = 0;
	/// <summary>
	/// At zero the mesh goes back to the pool and loses its refcount entry. Otherwise cacheCount
	/// records a release that left the mesh still referenced.
	/// </summary>
	public void ReleaseMesh (Mesh meshToRelease)
	{
		if (meshToRelease != null)
		{
			int hashCode = meshToRelease.GetHashCode ();
            
			m_refcountedMeshes[hashCode] = m_refcountedMeshes[hashCode] - 1;
            
			if (m_refcountedMeshes[hashCode] == 0)
			{
				m_availableMeshes.Enqueue (meshToRelease);
                
				m_refcountedMeshes.Remove (hashCode);
			}
			else
            {
                cacheCount++;
            }
		}
	}

	/// <summary>
	/// Picks the material with the greatest age. Because the test is &gt;=, an age of 0 still
	/// qualifies, and ties go to the later entry in enumeration order. From that bucket it drops
	/// the first entry in enumeration order and releases the cache's reference to its mesh.
	/// </summary>
	void RemoveCacheEntry (int bucketCheckingFor)
	{
		int oldestAge = 0;
		int matHash = -1;
		bool found = false;
		
		foreach (KeyValuePair<int, int> kvp2 in m_materialLRUIndex)
		{
			if (m_materialLRUTimes [kvp2.Value] >= oldestAge)
			{
				oldestAge = m_materialLRUTimes [kvp2.Value];
				matHash = kvp2.Key;
				
				found = true;
			}
		}
		
		if (found)
		{
			Dictionary<int, tk2dBaseSprite.CachedMesh> bucket = m_cachedMeshes [matHash];
			
			int spriteId = 0;
			tk2dBaseSprite.CachedMesh mesh = null;
			
			// Get first element
			foreach (KeyValuePair<int, tk2dBaseSprite.CachedMesh> kvp in bucket)
			{
				spriteId = kvp.Key;
				mesh = kvp.Value;
				break;
			}

			bucket.Remove (spriteId);
			ReleaseMesh (mesh.mesh);
			
			if (bucket.Count == 0)
			{
				// An emptied bucket is dropped and its age slot set to -1 for reuse, unless it
				// belongs to the material the caller is about to fill.
				if (matHash != bucketCheckingFor)
				{
					m_cachedMeshes.Remove (matHash);
					m_materialLRUTimes[ m_materialLRUIndex[matHash] ] = -1;
					m_materialLRUIndex.Remove (matHash);
				}
			}
		}
	}

	void SetFrameInternal (AnimData data, int currFrame)
	{
		// The sprite is switched only when the frame actually changes.
		if (data.sprite.previousFrame != currFrame)
        {
            data.sprite.SwitchCollectionAndSprite(data.sprite.currentClip.frames[ currFrame ].spriteCollection,
            data.sprite.currentClip.frames[ currFrame ].spriteId);
    		
            data.sprite.previousFrame = currFrame;
        }
	}

	void Start()
	{
		m_availableIds = new Queue<int> ();
		m_animData = new List<AnimData> ();

		m_cachedMeshes = new Dictionary<int, Dictionary<int, tk2dBaseSprite.CachedMesh>> ();
		m_materialLRUIndex = new Dictionary<int, int> ();
		m_materialLRUTimes = new List<int> ();

		m_availableMeshes = new Queue<Mesh> ();
		m_refcountedMeshes = new Dictionary<int, int> ();

		m_cacheHits = new int[2];
		m_cacheMisses = new int[2];

		m_maxCacheFrames = GlobalVars.AnimMgrMaxCachedFrames;

        // Low-memory devices use an eighth of the limit; for example, 800 becomes 100.
        if (ScalabilityMgr.IsLowMem())
        {
            m_maxCacheFrames /= 8;
        }
	}

	public void SubmitMeshForCaching (tk2dBaseSprite.CachedMesh cachemesh, Material material, int spriteId)
	{
		int materialHash = material.GetHashCode ();
        
		int meshHash = cachemesh.mesh.GetHashCode ();
		
		// For a known material, the age is reset and the sprite is added only if it is not already
		// there. CheckCacheSize runs before Add, so eviction cannot remove the entry being added.
		if (m_cachedMeshes.ContainsKey (materialHash))
		{
			m_materialLRUTimes[ m_materialLRUIndex[materialHash] ] = 0;
			
			if (!m_cachedMeshes[materialHash].ContainsKey (spriteId))
			{
				CheckCacheSize (materialHash);
				
				m_cachedMeshes[materialHash].Add (spriteId, cachemesh);
				// Increase refcount once for linking it to material
				// Since refcount is 1 when created, you shouldn't call increase refcount
				// It is automatically incremented
				m_refcountedMeshes[meshHash] = m_refcountedMeshes[meshHash]+1;
			}
		}
		else
		{
			// The bucket is created only after CheckCacheSize, so this eviction takes from other
			// materials.
			CheckCacheSize (materialHash);

			m_cachedMeshes.Add (materialHash, new Dictionary<int, tk2dBaseSprite.CachedMesh> ());
			m_cachedMeshes[materialHash].Add (spriteId, cachemesh);

			// Check if a free slot is available in m_materialLRUTimes
			int foundIndex = -1;
			
			// The first free age slot is reused; if there is none, a new slot is appended with age
			// 0.
			for (int i=0; i<m_materialLRUTimes.Count; ++i)
			{
				if (m_materialLRUTimes[i] == -1)
				{
					foundIndex = i;
					break;
				}
			}

			if (foundIndex == -1)
            {
                m_materialLRUTimes.Add (0);
                foundIndex = m_materialLRUTimes.Count - 1;
            }
			
			m_materialLRUIndex.Add (materialHash, foundIndex);
			
			// Adds the cache's own reference. The mesh must already have a refcount entry from
			// GetNewMesh, because reading a missing key through the indexer throws.
			m_refcountedMeshes[meshHash] = m_refcountedMeshes[meshHash] + 1;
		}
	}

	void UpdateAllAnimations (float deltaTime)
	{
		tk2dAnimatedSprite.State state = tk2dAnimatedSprite.globalState;
		
		foreach (AnimData data in m_animData)
		{
			// The sprite's state ORed with the global state must equal exactly Playing, so any
			// other flag on either one skips the sprite.
			if (data.valid && (data.sprite.state | state) == tk2dAnimatedSprite.State.Playing)
			{
				// Update global time
				data.sprite.clipTime += deltaTime * data.sprite.ClipFps;
				
				// clipTime counts frames, since it grows by seconds times frames per second.
				switch (data.sprite.currentClip.wrapMode)
				{
					case tk2dSpriteAnimationClip.WrapMode.Loop:
					case tk2dSpriteAnimationClip.WrapMode.RandomLoop:
						// With 5 frames and a clipTime of 7.3, the frame is 7 % 5 = 2.
						int loopFrame = (int)data.sprite.clipTime % data.sprite.currentClip.frames.Length;
						SetFrameInternal (data, loopFrame);
						break;
					
					case tk2dSpriteAnimationClip.WrapMode.LoopSection:
						int cti = (int)data.sprite.clipTime;
						// Frames before loopStart play once, then the rest repeat. With 6 frames,
						// loopStart 2 and cti 7, the frame is 2 + (5 % 4) = 3.
						int currFrame = data.sprite.currentClip.loopStart + (cti - data.sprite.currentClip.loopStart) % (data.sprite.currentClip.frames.Length - data.sprite.currentClip.loopStart);
						if (cti >= data.sprite.currentClip.loopStart)
						{
							SetFrameInternal(data, currFrame);
							break;
						}
						
						SetFrameInternal(data, cti);
						break;
					
					case tk2dSpriteAnimationClip.WrapMode.Once:
						int onceFrame = (int)data.sprite.clipTime;
						// Past the end, the clip holds its last frame and clears Playing.
						// previousFrame is set to -1 so that the next play applies its first
						// frame.
						if (onceFrame >= data.sprite.currentClip.frames.Length)
						{
							SetFrameInternal (data, data.sprite.currentClip.frames.Length - 1);
							data.sprite.state &= ~tk2dAnimatedSprite.State.Playing;
							data.sprite.previousFrame = -1;
						}
						else
						{
							SetFrameInternal (data, onceFrame);
						}
						break;
					
					case tk2dSpriteAnimationClip.WrapMode.PingPong:
						// Period is 2n-2, so the end frames are not shown twice. Example: n=4 has
						// period 6, and t=4 maps to 6-4=2. A single-frame clip always shows
						// frame 0.
						int pingPongFrame = data.sprite.currentClip.frames.Length > 1 ? (int)data.sprite.clipTime % (data.sprite.currentClip.frames.Length + data.sprite.currentClip.frames.Length - 2) : 0;
						
						if (pingPongFrame >= data.sprite.currentClip.frames.Length)
                        {
                            pingPongFrame = 2 * data.sprite.currentClip.frames.Length - 2 - pingPongFrame;
                        }
						
						SetFrameInternal (data, pingPongFrame);
						break;
				}
			}
		}
	}
}
