/*
 * Keeps one stream model per tag, built from the audio configuration, and loads each model's clip
 * the first time AudioClip is read, caching it until sparse memory mode unloads all cached clips
 * and empties the table. Initialize must run before any lookup; GetAudioStreamModel returns null
 * before that, in sparse memory mode, or for an unknown tag, logging an error only for the unknown
 * tag. Reference counting is empty here, so a stream clip stays loaded once it has been read.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioStreamModel : AudioModel
{
	private static Dictionary<TagEnum, AudioStreamModel> s_models;
	private static bool s_initialized;
	private readonly string m_file;
	private AudioClip m_audioClip;


    public static void Initialize()
    {
        // When two config entries share a tag, the later one replaces the earlier one.
        s_models = new Dictionary<TagEnum, AudioStreamModel>(TagEnumComparer.Instance);
        foreach (AudioStreamConfig streamConfig in Main.gameConfig.audio.audioStreams)
        {
            AudioStreamModel model = new AudioStreamModel(streamConfig);
            s_models[model.Tag] = model;
        }
        s_initialized = true;
    }

	private AudioStreamModel(AudioStreamConfig node) : base(node.tag, node.volume, node.loop)
	{
		m_file = node.file;
		FadeInTime = node.fadeInTime;
        FadeInCurve = node.fadeInCurve;
        FadeOutTime = node.fadeOutTime;
        FadeOutCurve = node.fadeOutCurve;
	}

    public static AudioStreamModel GetAudioStreamModel(TagEnum tag)
	{
		if (!s_initialized)
		{
			return null;
		}

        if (GlobalVars.SparseMemoryMode)
        {
            return null;
        }

		AudioStreamModel model;
		if ( !s_models.TryGetValue(tag, out model) ) {
			DBG.Log(string.Format("No audio stream exists for {0}.", tag.ToString()), DBG.LogSeverity.ERROR);
			return null;
		}
		return model;
	}

    public static void EnterSparseMemoryMode()
    {
        foreach (KeyValuePair<TagEnum, AudioStreamModel> kvp in s_models)
        {
            if (kvp.Value.m_audioClip != null)
                Resources.UnloadAsset(kvp.Value.m_audioClip);
        }
        s_models.Clear();
    }

    /// <summary>
    /// Strips every ".wav" from the file name, then tries the bundled path and falls back to a
    /// Resources path. Example: "Battle.wav" looks up "battle" in the bundle group, else loads
    /// "Audio/Battle".
    /// </summary>
    public override AudioClip AudioClip
    {
        get
        {
            if (m_audioClip == null)
            {
                string name = m_file.Replace(".wav", string.Empty);
                string assetName = AudioMgr.GetBundledAssetPath(name);
                if (assetName == null) {
                    assetName = "Audio/" + name;
                }
                m_audioClip = Util.LoadResource<AudioClip>(assetName, ".wav", false);
            }
            return m_audioClip;
        }
    }

    public AudioCurve FadeInCurve { get; private set; }

    public float FadeInTime { get; private set; }

	public AudioCurve FadeOutCurve { get; private set; }

	public float FadeOutTime { get; private set; }

    /// <summary>
    /// Both reference methods do nothing, so AudioMgr's AddReference and RemoveReference calls have
    /// no effect on stream clips.
    /// </summary>
    public override void AddReference(AudioClip clip)
	{
		
	}

    public override void RemoveReference(AudioClip clip)
	{
	    
	}
}
