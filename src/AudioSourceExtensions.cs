/*
 * Links an AudioModel to each AudioSource through one static dictionary keyed by the source, and
 * fades a source's volume toward a stream model's volume or down to 0. AudioMgr binds models with
 * SetModel, reads them each update with GetModel and unbinds them with RemoveModel; FadeIn and
 * FadeOut are called once per update and report when their fade is done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AudioSourceExtensions
{
    /// <summary>
    /// GetModel returns null for a source that has no entry.
    /// </summary>
    private static readonly Dictionary<AudioSource, AudioModel> s_audioModels = new Dictionary<AudioSource, AudioModel>();

    public static AudioModel GetModel(this AudioSource source)
    {
        AudioModel model;
        s_audioModels.TryGetValue(source, out model);
        return model;
    }

    public static void SetModel(this AudioSource source, AudioModel model)
    {
        s_audioModels[source] = model;
    }

    public static void RemoveModel(this AudioSource source)
    {
        s_audioModels.Remove(source);
    }
    
    /// <summary>
    /// Returns true when no stream model is bound, so callers clear their flags. Example: Linear,
    /// Volume 0.8, FadeInTime 2, deltaTime 0.02 adds 0.008 per call, and the clamp makes the last
    /// step land exactly on 0.8 so the equality check succeeds.
    /// </summary>
    public static bool FadeIn(this AudioSource source, float deltaTime)
    {
        AudioStreamModel model = source.GetModel() as AudioStreamModel;
        if(model == null)
            return true;

        switch (model.FadeInCurve)
        {
            case AudioCurve.None:
                source.volume = model.Volume;
                break;
            case AudioCurve.Linear:
                if (model.FadeInTime > 0)
                    source.volume += (model.Volume / model.FadeInTime) * deltaTime;
                else
                    source.volume = model.Volume;
                break;
            case AudioCurve.Exponential:
                DBG.Log("AudioCurve.Exponential is currently unsupported for fading in volume.");
                source.volume = model.Volume;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        source.volume = Mathf.Clamp(source.volume, 0, model.Volume);
        return source.volume == model.Volume;
    }

    /// <summary>
    /// Uses the passed model's curve, time and volume, not necessarily the source's bound model;
    /// because the clamp's upper bound is that model's volume, a source louder than it is pulled
    /// down to it at once.
    /// </summary>
    public static bool FadeOut(this AudioSource source, AudioStreamModel model, float deltaTime)
    {
        if(model == null)
            return true;

        switch (model.FadeOutCurve)
        {
            case AudioCurve.None:
                source.volume = 0;
                break;
            case AudioCurve.Linear:
                if (model.FadeOutTime > 0)
                    source.volume -= (model.Volume / model.FadeOutTime) * deltaTime;
                else
                    source.volume = 0;
                break;
            case AudioCurve.Exponential:
                DBG.Log("AudioCurve.Exponential is currently unsupported for fading out volume.");
                source.volume = 0;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        source.volume = Mathf.Clamp(source.volume, 0, model.Volume);
        return source.volume == 0;
    }
}
