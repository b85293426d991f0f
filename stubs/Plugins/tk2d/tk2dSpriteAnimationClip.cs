// Stands in for 2D Toolkit's tk2dSpriteAnimationClip and tk2dSpriteAnimationFrame: a named list of frames with a rate and a wrap mode.
public class tk2dSpriteAnimationClip
{
    public enum WrapMode
    {
        Loop,
        LoopSection,
        Once,
        PingPong,
        RandomLoop,
    }

    public string name;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    /// <summary>First frame of the repeated part in LoopSection mode.</summary>
    public int loopStart;
    public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
}
