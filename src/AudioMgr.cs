/*
 * Static manager that plays short clips on a fixed pool of AudioSources and music on one stream
 * AudioSource, all parented to a root object that follows the main camera. Initialize must run
 * before anything else: it hooks OnUpdate to the fixed update once, rebuilds both model tables,
 * the pool and the stream source, and resets all playback state. Play binds a model chosen by tag,
 * level and action to a free pool source, and OnUpdate later starts delayed sources and releases
 * finished ones. Stream, FadeInMusic, FadeOutMusic and ToggleMusic only set flags, which OnUpdate
 * turns into per-update volume fades.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AudioMgr
{
    public enum SoundType
    {
        FX
    }

    #region Vars
    /// <summary>
    /// Parent of the pool object and the stream object; OnUpdate moves it to the main camera each
    /// update, so both sit at the listener's position.
    /// </summary>
    private static GameObject root;

    //Audio Stream
    private static AudioSource streamSource;
    /// <summary>
    /// The stream model that was bound before the latest Stream call; while it is set,
    /// SwtichStreams fades out using its fade settings, and it is cleared once the volume reaches
    /// 0.
    /// </summary>
    private static AudioStreamModel previousStreamModel = null;

    //Audio Clip
    private static Dictionary<AudioClipModel, double> recentlyPlayedClips;
    /// <summary>
    /// Maps a source whose model has a Delay to the seconds elapsed since Play bound it;
    /// recentlyPlayedClips above holds the unwarped time each model last started, for Interval
    /// throttling.
    /// </summary>
    private static Dictionary<AudioSource, double> delayedSources;
    /// <summary>
    /// A pool source counts as free when its clip is null; Play fills a free one and OnUpdate
    /// empties it again.
    /// </summary>
    private static AudioSource[] clipSources;
    #endregion
    
    #region Getters/Setters
    /// <summary>
    /// Reads false whenever the Main instance or its player is missing, so audio stays off until
    /// both exist.
    /// </summary>
    private static bool MusicEnabled
    {
        get { return Main.GetInstance() != null && Main.GetInstance().player != null && Main.GetInstance().player.IsMusicEnabled(); }
    }

    private static bool SoundEnabled
    {
        get { return Main.GetInstance() != null && Main.GetInstance().player != null && Main.GetInstance().player.IsSoundEnabled(); }
    }
    #endregion

    #region Flow Control

    /// <summary>
    /// Keeps repeated Initialize calls from subscribing OnUpdate twice, and gates every Play and
    /// Stop overload.
    /// </summary>
    private static bool initialized = false;
    
    public static void Initialize()
    {
        if (!initialized)
        {
            UpdateDelegate.FixedUpdated += OnUpdate;
        }

        AudioClipModel.Initialize();
        AudioStreamModel.Initialize();
        
        // All pool sources were added to one GameObject, so destroying the first source's object
        // removes the whole old pool.
        if (clipSources != null && clipSources.Length > 0)
        {
            GameObject clipSource = clipSources[0].gameObject;
            if (clipSource != null)
                UnityEngine.Object.Destroy(clipSource);
        }
        // Low CPU or low memory devices get the smaller pool size.
        int sources = GlobalVars.AUDIO_MAX_CONCURRENT_CLIPS;
        if (ScalabilityMgr.IsLowCPU() || ScalabilityMgr.IsLowMem()) {
            sources = GlobalVars.AUDIO_MAX_CONCURRENT_CLIPS_SD;
        }
        clipSources = new AudioSource[sources];

        GameObject clipObject = new GameObject("AudioClips");
        clipObject.transform.position = Vector3.zero;
        for (int i = 0; i < clipSources.Length; i++) {
            clipSources[i] = clipObject.AddComponent<AudioSource>();
        }
      
        // The new stream source starts at volume 0, so the first stream bound to it fades in
        // rather than starting at full volume.
        if (streamSource != null)
            UnityEngine.Object.Destroy(streamSource.gameObject);
        streamSource = new GameObject("AudioStream").AddComponent<AudioSource>();
        streamSource.volume = 0;
        streamSource.gameObject.transform.position = Vector3.zero;
        
        if(root != null)
            UnityEngine.Object.Destroy(root);
        // The new pool and stream objects are reparented under the new root with zero local
        // offset, so they share its position.
        root = new GameObject ("AudioRoot");
        clipObject.transform.parent = root.transform;
        clipObject.transform.localPosition = new Vector3 (0, 0, 0);
        streamSource.transform.parent = root.transform;
        streamSource.transform.localPosition = new Vector3 (0, 0, 0);
        
        // Fresh tables mean delays and interval timers from a previous Initialize do not carry
        // over to the new sources.
        recentlyPlayedClips = new Dictionary<AudioClipModel, double>();
        delayedSources = new Dictionary<AudioSource, double>();
        
        previousStreamModel = null;
        switchStreams = false;
        forceFadeIn = false;
        forceFadeOut = false;    
        initialized = true;
    }

    /// <summary>
    /// Runs on every fixed update with that step's deltaTime; the delay timer below adds
    /// Time.deltaTime instead, while the stream fades use the deltaTime parameter.
    /// </summary>
    private static void OnUpdate(double deltaTime)
    {
        if (initialized)
        {
            // BattleMirror: Position of audioListener worked fine in vanilla, the listener
            // derived its position off the camera, but with the new BattleMirror cameraRig,
            // the position of the main camera doesn't matter as much as the cameras pivot.  
            if (Camera.main != null)
            {
                root.transform.position = Camera.main.transform.position;
            }
            
            // A bound source that is not playing is either still waiting out its Delay or has
            // finished (or was stopped); presence in delayedSources tells the two apart.
            foreach (AudioSource source in clipSources)
            {
                if (source != null)
                {
                    if (source.GetModel() != null)
                    {
                        AudioClipModel audioClipModel = source.GetModel() as AudioClipModel;
                        if (audioClipModel != null)
                        {
                            if (!source.isPlaying)
                            {
                                // Handle delayed clips to start after delay time
                                double elapsedTime = 0;
                                // A finished source is released here: its reference is dropped,
                                // its model unbound, and clip and loop are reset so Play can reuse
                                // it.
                                if (delayedSources.Count == 0 ||
                                    !delayedSources.TryGetValue(source, out elapsedTime))
                                {
                                    //This source isn't waiting on a delayed clip so destroy the model and set the audio clip on the sources to null.
                                    audioClipModel.RemoveReference(source.clip);
                                    source.RemoveModel();
                                    source.clip = null;
                                    source.loop = false;
                                }
                                else
                                {
                                    //Timer not done so keep updating time until its done so Play can be called to trigger the clip.
                                    elapsedTime += Time.deltaTime;
                                    // Example: Delay 0.5 with steps of 0.2 gives 0.2, 0.4, then
                                    // 0.6, so playback starts on the third update.
                                    if (elapsedTime >= audioClipModel.Delay)
                                    {
                                        source.Play();
                                        delayedSources.Remove(source);
                                    }
                                    else
                                    {
                                        delayedSources[source] = elapsedTime;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            //Sparse memory mode means audio is not played by default. Only when triggered specifically will audio be played.
            if (!GlobalVars.SparseMemoryMode)
            {
                // When a model is bound but no clip is set, the model's clip is loaded and played;
                // after SwtichStreams clears the clip at volume 0, this is what starts the new
                // track.
                if (streamSource != null && !streamSource.isPlaying)
                {
                    if (streamSource.GetModel() != null)
                    {
                        if (streamSource.clip == null)
                        {
                            streamSource.loop = streamSource.GetModel().Loop;
                            streamSource.clip = streamSource.GetModel().AudioClip;
                            streamSource.Play();
                        }
                    }
                }

                // Only one fade runs per update: a pending stream switch takes priority over the
                // forced fade out, which takes priority over the forced fade in.
                if (switchStreams)
                {
                    SwtichStreams(deltaTime);
                }
                else if (forceFadeOut)
                {
                    // FadeOut returns true once the volume hits 0, which clears the flag; the flag
                    // also clears at once when no stream model is bound.
                    forceFadeOut = !streamSource.FadeOut(streamSource.GetModel() as AudioStreamModel, (float)deltaTime);
                }
                else if (forceFadeIn)
                {
                    forceFadeIn = !streamSource.FadeIn((float)deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// Overloads without a level or action fall back to level 0 and AudioClipAction.Null; each
    /// returns false while sound is disabled or before Initialize.
    /// </summary>
    public static bool Play(TagEnum tag)
    {
        return SoundEnabled && initialized ? Play(tag, 0, AudioClipAction.Null, null) : false;
    }
    
    /// <summary>
    /// Looks up the clip by the entity's id and current level.
    /// </summary>
    public static bool Play(EntityController entityController, AudioClipAction action)
    {
        if (!SoundEnabled || !initialized)
            return false;

        TagEnum tag = entityController.entityId;
        int level = entityController.GetLevel();
        return Play(tag, level, action, null);
    }

    public static bool Play(TagEnum tag, AudioClipAction action)
    {
        return SoundEnabled && initialized ? Play(tag, 0, action, null) : false;
    }

    public static bool Play(TagEnum tag, Action OnComplete)
    {
        return SoundEnabled && initialized ? Play(tag, 0, AudioClipAction.Null, OnComplete) : false;
    }
    
    /// <summary>
    /// Returns true only when a pool source was bound to a model; an unknown tag, level and action
    /// combination, a reached limit, a blocked interval or a full pool all return false.
    /// </summary>
    public static bool Play(TagEnum tag, int level, AudioClipAction action, Action OnComplete)
    {
        if (SoundEnabled && initialized)
        {
            AudioClipModel model = AudioClipModel.GetAudioClipModel(tag, level, action);

            if (model == null)
            {
                return false;
            }
            
            if (model != null)
            {
                //Get the number of instances of the same tag enum playing currently
                if (model.Limit > 0)
                {
                    int numOfClipsActive = 0;
                    if (clipSources != null)
                    {
                    foreach (var clipSource in clipSources)
                    {
                        if (clipSource.clip != null && clipSource.GetModel() == (System.Object)model)
                        {
                            AudioClipModel existingClip = clipSource.GetModel() as AudioClipModel;

                            numOfClipsActive += 1;
                            if (numOfClipsActive >= existingClip.Limit)
                            {
                                return false;
                            }
                        }
                    }
                }
                }

                if (clipSources != null)
                {
                // The first free source wins; when none is free the method returns false without
                // touching recentlyPlayedClips.
                foreach (var source in clipSources)
                {
                    if (source.clip == null)
                    {
                        double clipTime;
                        double currentTime = Main.getUnwarpedTime();
                        // Example: Interval 0.3, last start at 10.0, now 10.2 gives 0.2 < 0.3, so
                        // the call is rejected; the time is stored only when a call passes, so
                        // rejected calls do not extend the window.
                        if (recentlyPlayedClips.TryGetValue(model, out clipTime) && model.Interval > 0 && currentTime - clipTime < model.Interval)
                        {
                            return false;
                        }
                        recentlyPlayedClips[model] = currentTime;

                        // The model is bound before playback so OnUpdate recognises the source as
                        // owned and later releases it.
                        source.SetModel(model);
                        source.volume = model.Volume;
                        source.pitch = model.Pitch;
                        source.clip = model.AudioClip;

                        // A delayed clip is registered with 0 elapsed, and OnUpdate calls Play
                        // once the delay has passed.
                        if (model.Delay > 0)
                        {
                            delayedSources[source] = 0;
                        }
                        else
                        {
                            source.Play();
                        }

                        // Loop is only ever set to true here; OnUpdate resets it to false when it
                        // releases the source.
                        if (model.Loop)
                        {
                            source.loop = true;
                        }
                        
                        source.panLevel = 0.0f; //BattleMirror: levels horizontal panning. 
                        source.dopplerLevel = 0.0f; //BattleMirror: levels 3d Doppler effect. 
                        // Paired with the RemoveReference call that OnUpdate makes when it
                        // releases this source.
                        model.AddReference(source.clip);

                        // The wait covers only the clip's length from this call, not the model's
                        // Delay, and runs as a coroutine on the Main instance.
                        if (OnComplete != null)
                        {
                            Main.GetInstance().StartCoroutine(_WaitSeconds(source.clip.length, OnComplete));
                        }
                        return true;
                    }
                }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// WaitForSeconds uses scaled game time, so the callback timing follows Time.timeScale.
    /// </summary>
    private static IEnumerator _WaitSeconds(float time, Action OnComplete)
    {
        yield return new WaitForSeconds(time);
        OnComplete();
    }

    /// <summary>
    /// Stop overloads use the same defaults as Play: level 0 and AudioClipAction.Null when not
    /// given.
    /// </summary>
    public static void Stop(TagEnum tag)
    {
        if (SoundEnabled && initialized) 
            Stop(tag, 0, AudioClipAction.Null);
    }

    public static void Stop(EntityController entityController, AudioClipAction action)
    {
        if (SoundEnabled && initialized)
        {
            TagEnum tag = entityController.entityId;
            int level = entityController.GetLevel();
            Stop(tag, level, action);
        }
    }

    public static void Stop(TagEnum tag, AudioClipAction action)
    {
        if (SoundEnabled && initialized) 
            Stop(tag, 0, action);
    }

    /// <summary>
    /// Stops only the first playing source whose model matches the tag and action and lists this
    /// level; other instances keep playing. Sources still waiting on a delay are not playing, so
    /// they are not matched. OnUpdate releases the stopped source on its next update.
    /// </summary>
    public static void Stop(TagEnum tag, int level, AudioClipAction action)
    {
        if (SoundEnabled && initialized)
        {
            foreach (AudioSource source in clipSources)
            {
                AudioClipModel model = source.GetModel() as AudioClipModel;

                if (model != null && source.isPlaying)
                {
                    if (model.Tag == tag && model.Action == action)
                    {
                        foreach (int l in model.Levels)
                        {
                            if (l == level)
                            {
                                source.Stop();

                                return;
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region Audio Streams

    /// <summary>
    /// Set by Stream, FadeInMusic, FadeOutMusic and ToggleMusic, and consumed one step per update
    /// by OnUpdate.
    /// </summary>
    private static bool switchStreams = false;
    private static bool forceFadeIn = false;
    private static bool forceFadeOut = false;
    
    /// <summary>
    /// Removes only the stream AudioSource component and clears the field, then unloads the cached
    /// stream clips; OnUpdate skips all stream work while SparseMemoryMode is set.
    /// </summary>
    public static void EnterSparseMemoryMode()
    {
        //Turn off any audio streams
        if(streamSource.isPlaying)
            streamSource.Stop();

        streamSource.clip = null;
        UnityEngine.Object.Destroy(streamSource);
        streamSource = null;

        AudioStreamModel.EnterSparseMemoryMode();
    }
    
    /// <summary>
    /// Acts only for a found model that differs from the one already bound. The old clip keeps
    /// playing, and SwtichStreams fades it out before the new clip is loaded.
    /// </summary>
    public static void Stream(TagEnum tag)
    {
        if (initialized)
        {
            AudioStreamModel model = AudioStreamModel.GetAudioStreamModel(tag);

            if (model != null && streamSource.GetModel() != model && streamSource != null)
            {
                switchStreams = true;
                previousStreamModel = streamSource.GetModel() as AudioStreamModel;
                streamSource.SetModel(model);
            }
        }
    }
    
    /// <summary>
    /// Fades out while a previous model is pending or the volume is at or above the new model's
    /// volume, using the previous model's fade settings. At volume 0 it clears the clip and the
    /// previous model so OnUpdate loads the new track, then later calls fade in with the new
    /// model's settings. Example: previous model Linear, FadeOutTime 2, Volume 1 drops 0.5 per
    /// second, so 0.01 per 0.02 step.
    /// </summary>
    private static void SwtichStreams(double deltaTime)
    {
        bool fadeOut = previousStreamModel != null || streamSource.volume >= streamSource.GetModel().Volume;
        bool fadeIn = !fadeOut && streamSource.GetModel() != null && streamSource.volume < streamSource.GetModel().Volume;

        // With music disabled it always fades out using the current model and never clears the
        // clip.
        if (!MusicEnabled)
        {
            fadeOut = true;
            fadeIn = false;
        }

        if (fadeOut)
        {
            // start by adjusting volumes down

            if (MusicEnabled)
            {
                streamSource.FadeOut(previousStreamModel, (float)deltaTime);
                if (streamSource.volume <= 0.0f)
                {
                    streamSource.clip = null;
                    previousStreamModel = null;
                }
            }
            else
            {
                streamSource.FadeOut(streamSource.GetModel() as AudioStreamModel, (float)deltaTime);
            }
        }

        if (fadeIn)
        {
            // and then mix up for the new track
            streamSource.FadeIn((float)deltaTime);
        }

        // Switching continues until the volume equals the bound model's volume exactly; with music
        // disabled the volume stays at 0, so the flag stays raised unless that model's volume is
        // 0.
        switchStreams = streamSource.volume != streamSource.GetModel().Volume;
    }
    #endregion
    /// <summary>
    /// Both force flags are set only while music is enabled; ToggleMusic sets them regardless.
    /// </summary>
    public static void FadeInMusic() {
        if (MusicEnabled) {
            forceFadeIn = true;
        }
    }

    public static void FadeOutMusic() {
        if (MusicEnabled) {
            forceFadeOut = true;
        }
    }

    /// <summary>
    /// Lowercases the name and asks the loader for its path in the Audio group; AudioStreamModel
    /// falls back to a Resources path when this returns null.
    /// </summary>
    public static string GetBundledAssetPath(string assetName) {
        string groupName = assetName.ToLower();
        return AssetBundleLoader.InferAssetPath("Audio", groupName);
    }

    /// <summary>
    /// Each direction raises one force flag and clears the other flag along with any pending stream
    /// switch, so OnUpdate runs only the requested fade.
    /// </summary>
    public static void ToggleMusic(bool onOff)
    {
        if (onOff)
        {
            forceFadeIn = true;
            forceFadeOut = false;
            switchStreams = false;
        }
        else
        {
            forceFadeOut = true;
            forceFadeIn = false;
            switchStreams = false;
        } 
    }
}
