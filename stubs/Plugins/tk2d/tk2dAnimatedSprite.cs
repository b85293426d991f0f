// Stands in for 2D Toolkit's tk2dAnimatedSprite (as this game's tk2DAnimMgr drives it): plays a named clip from a frame; the manager advances clipTime and sets the frames.
using System;
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
    [Flags]
    public enum State
    {
        Init = 0,
        Playing = 1,
        Paused = 2,
    }

    /// <summary>Combined with each sprite's state; Paused here pauses every sprite.</summary>
    public static State globalState = State.Init;

    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
    public State state = State.Init;
    public tk2dSpriteAnimationClip currentClip;
    /// <summary>Time into the clip, in frames.</summary>
    public float clipTime;
    public int previousFrame = -1;

    private tk2DAnimMgr mMgr;
    private int mId = -1;
    private bool mJoined;
    private bool mFlipped;
    private float mFlipScale = 1f;

    public float ClipFps
    {
        get { return currentClip != null ? currentClip.fps : 0f; }
    }

    /// <summary>Joins the scene's animation manager (if there is one) on the first frame.</summary>
    private void Update()
    {
        if (!mJoined)
        {
            mJoined = true;
            mMgr = (tk2DAnimMgr)UnityEngine.Object.FindObjectOfType(typeof(tk2DAnimMgr));
            if (mMgr != null)
            {
                mId = mMgr.GetNewId(this);
            }
        }
    }

    private void OnDestroy()
    {
        if (mMgr != null && mId >= 0)
        {
            mMgr.ReleaseId(mId);
        }
    }

    public void PlayFromFrame(int frame)
    {
        if (currentClip == null || currentClip.frames.Length == 0)
        {
            return;
        }
        frame = Mathf.Clamp(frame, 0, currentClip.frames.Length - 1);
        clipTime = frame;
        previousFrame = frame;
        state |= State.Playing;
        tk2dSpriteAnimationFrame f = currentClip.frames[frame];
        SwitchCollectionAndSprite(f.spriteCollection, f.spriteId);
    }

    /// <summary>Plays the named clip from the frame; an unknown name keeps the current clip.</summary>
    public void PlayFromFrame(string name, int frame)
    {
        tk2dSpriteAnimationClip clip = Array.Find(clips, c => c != null && c.name == name);
        if (clip != null)
        {
            currentClip = clip;
        }
        PlayFromFrame(frame);
    }

    public void SwitchCollectionAndSprite(tk2dSpriteCollectionData collection, int spriteId)
    {
        if (collection != null)
        {
            Collection = collection;
        }
        SetSprite(spriteId);
    }

    /// <summary>Nothing to rebuild: no mesh is cached here.</summary>
    public void RebuildForCacheChange()
    {
    }

    /// <summary>Mirrors the sprite horizontally (or not) at the given size.</summary>
    public void SetMeshFlipped(bool flipped, float flipScale)
    {
        mFlipped = flipped;
        mFlipScale = flipScale;
        SetFlipScaleState();
    }

    /// <summary>Applies the flip last set again.</summary>
    public void SetFlipScaleState()
    {
        Vector3 s = scale;
        scale = new Vector3(mFlipped ? -mFlipScale : mFlipScale, s.y, s.z);
    }
}
