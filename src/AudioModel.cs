/*
 * Abstract base for clip and stream models: it stores a tag, volume and loop flag that are set
 * once by the constructor, gives a default pitch of 1, and leaves clip loading and reference
 * counting to subclasses.
 */
using UnityEngine;

public abstract class AudioModel
{
    /// <summary>
    /// Frees the clip through Resources.UnloadAsset.
    /// </summary>
    protected static void Unload(AudioClip clip) {
        Resources.UnloadAsset(clip);
    }

    protected AudioModel(TagEnum tag, float volume, bool loop)
    {
        Tag = tag;
        Volume = volume;
        Loop = loop;
    }

    public TagEnum Tag { get; private set; }

    public abstract AudioClip AudioClip { get; }

    public bool Loop { get; private set; }

    public virtual float Volume { get; private set; }

    public virtual float Pitch
    {
        get { return 1f; }
    }

    public abstract void AddReference(AudioClip clip);

    public abstract void RemoveReference(AudioClip clip);
}
