using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  This class is used to manage AudioClips.
///  
///  The general usage is to convert audio configs into different models, and keep references to them.
///  These models will give you the proper information when it's trying to actually play a clip.
///  
///  Example:
///  1. "Initialize()" is called once to store the information for the models
///  2. Right before playing a clip, "GetAudioClipModel()" should be called to get a model
///  3. Most importantly, "AddReference()" should be called, to make sure the clip won't get auto-unloaded
///  4. When the clip is finished playing, "RemoveReference()" should be called, or it will lead to a memory leak.  The clip may never be unloaded in the latter case.
/// </summary>
public class AudioClipModel : AudioModel {
	private static bool s_initialized = false;

	private static Dictionary<AudioClip, int> s_references = null;                          // Keeps track of clips that are currently in use and the number of times they are being used.
	private static Dictionary<string, AudioClip> s_mapping = null;                          // Memory cache, maps audio clip file paths to the actual Audioclip object	
	private static Dictionary<int, AudioClipModel> s_models = null;                         // Maps a formatted key [AudioClip tag, level, and AudioClipAction] to the specific AudioModel
    private readonly string[] m_files = null;
    private readonly float m_randomPitchInterval;
    private readonly float m_randomVolumeInterval;

	/// <summary>
	///  AudioClipAction type.
	/// </summary>
	public AudioClipAction Action { get; private set; }

	/// <summary>
	///  Reference to the actual clip played.
	/// </summary>
	public override AudioClip AudioClip {
		// Each read may choose a different file, so callers should read it once per play and pass
		// that same clip to AddReference and RemoveReference.
		get
		{
            AudioClip clip;

            int numSounds = m_files.Length;
            var _mp = Main.GetInstance().pm;
            if (_mp != null && _mp.IsInFTUE())
            {
                // In FTUE it is OK to use less variations
                numSounds = (int)Mathf.Ceil((float)numSounds / 2.0f);
            }

            // Range with int bounds excludes the maximum, so the index stays in range.
            string fileName = m_files[UnityEngine.Random.Range(0, numSounds)].Replace(".wav", string.Empty);
			string assetPath = AudioMgr.GetBundledAssetPath(fileName);
            if (assetPath == null)
            {
                assetPath = "Audio/" + fileName;
            }

			s_mapping.TryGetValue(assetPath, out clip);

			if (clip == null)
			{
				clip = Util.LoadResource<AudioClip>(assetPath, ".wav", false);
                
				if (clip != null)
				{
					// Cache access to the AudioClip for faster lookups in the future
					s_mapping[assetPath] = clip;
				}
			}

			return clip;
		}
	}

    /// <summary>
    ///  Delay to use before playing.
    /// </summary>
    public float Delay { get; private set; }
    
	/// <summary>
	///  Interval to use before playing.
	/// </summary>
	public float Interval { get; private set; }

	/// <summary>
	///  List of levels to match when returning an AudioModel back.
	/// </summary>
	public int[] Levels { get; private set; }

	/// <summary>
	///  The current limit.
	/// </summary>
	public int Limit { get; private set; }

	/// <summary>
	///  A random pitch with a tolerance of m_randomPitchInterval.
	/// </summary>
    public override float Pitch
    {
        get
        {
            // The sign is random, so the offset is spread within plus or minus
            // m_randomPitchInterval of the base pitch.
            float pitchSign = UnityEngine.Mathf.Sign(UnityEngine.Random.Range(-1.0f, 1.0f));
            return base.Pitch + pitchSign * UnityEngine.Random.Range(0.0f, m_randomPitchInterval);
        }
    }

	/// <summary>
	///  A random volume with a tolerance of m_randomVolumeInterval.
	/// </summary>
    public override float Volume
    {
        get
        {
            float volumeSign = UnityEngine.Mathf.Sign(UnityEngine.Random.Range(-1.0f, 1.0f));
            return base.Volume + volumeSign * UnityEngine.Random.Range(0.0f, m_randomVolumeInterval);
        }
    }

    private AudioClipModel(AudioClipConfig node) : base(node.tag, node.volume, node.loop) 
    {
		this.Action = (string.IsNullOrEmpty(node.action)) ? AudioClipAction.Null : AudioClipActionHelper.GetAudioClipActionFromString(node.action);
		this.m_files = node.files;
		this.Limit = node.limit;
		this.Delay = node.delay;
		this.Levels = node.levels;
		this.Interval = node.interval;
        this.m_randomPitchInterval = node.randomPitch;
        this.m_randomVolumeInterval = node.randomVolume;
    }

	/// <summary>
	///  Increases reference count for this AudioClip.
	/// </summary>
	public override void AddReference (AudioClip clip)
	{
		if (clip != null)
		{
			if (!s_references.ContainsKey(clip))
            {
                s_references[clip] = 0;
            }

			s_references[clip] = s_references[clip] + 1;
		}
	}

	/// <summary>
	///  Using a tag and a level, returns the AudioModel associated with it.
    ///  Action refers to the AudioClipAction the audio mgr will play:
    ///  ie when Attack1 is triggered in a unit, AudioMgr will look to see if there is an audio model with tag: combat and action: attack1
    ///  if not found, it will look for an audiomodel with tag: combat and action: attack
	/// </summary>
	public static AudioClipModel GetAudioClipModel (TagEnum tag, int level, AudioClipAction action)
	{
		if (!s_initialized)
        {
            return null;
        }

        AudioClipModel audioClipModel = null;

        int formattedKey = GetFormattedKey(tag, level, action);

        if (!s_models.TryGetValue(formattedKey, out audioClipModel))
        {
            return null;
        }

        return audioClipModel;
	}

    private static int GetFormattedKey(TagEnum tag, int level, AudioClipAction action)
    {
        // Key packing: tag in bits 16 and up, level in bits 8-15, action in bits 0-7. A level or
        // action at 256 or more overlaps its neighbour's bits and can collide with another key.
        return (((int)tag << 16) | (level << 8) | (int)action);
    }

	/// <summary>
	///  Load in all configs through a static game config.
	/// </summary>
	public static void Initialize ()
	{
		// Calling this again discards all reference counts and cached clips.
		s_references = new Dictionary<AudioClip, int>();
		s_mapping = new Dictionary<string, AudioClip>();
		s_models = new Dictionary<int, AudioClipModel>();

		if (Main.gameConfig != null)
		{
			List<AudioClipConfig> configs = Main.gameConfig.audio.audioClips;
			if (configs != null)
			{
				foreach (AudioClipConfig config in configs)
				{
					AudioClipModel model = new AudioClipModel(config);
					foreach (int level in model.Levels)
					{
						int key = GetFormattedKey(model.Tag, level, model.Action);
						// A later config for the same tag, level and action replaces the earlier
						// one.
						s_models[key] = model;
					}
				}
				
				// Stays false when gameConfig or its clip list is null, so lookups return null.
				s_initialized = true;
			}
		}
    }

	/// <summary>
	///  Decreases reference count for this AudioClip.
	/// </summary>
	public override void RemoveReference (AudioClip clip)
	{
		if (clip != null)
		{
			// Indexes directly, so removing a reference to a clip that was never added throws.
			// Unloading happens exactly when the count reaches zero, and the count entry is kept
			// at 0.
			s_references[clip] = s_references[clip] - 1;
			if (s_references[clip] == 0)
			{
				Unload(clip);
			}
		}
	}
}
