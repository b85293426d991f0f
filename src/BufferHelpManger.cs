using System.Collections.Generic;

/// <summary>
/// Activity buffers: while an activity of the config is running, each buffer it names cuts an
/// entity's resource cost or time, or raises its production, by the buffer's percent.
/// </summary>
public class BufferHelpManger : Singleton<BufferHelpManger>
{
    private BufferConfig GetActiveBuffer(TagEnum entityId, BufferType type)
    {
        GameConfig gc = Main.gameConfig;
        if (gc == null || gc.bufferConfig == null || gc.activityConfig == null)
        {
            return null;
        }

        List<ActivityConfig> running = null;
        foreach (BufferConfig buffer in gc.bufferConfig)
        {
            if (buffer.entityId != entityId || buffer.type != type)
            {
                continue;
            }
            if (running == null)
            {
                running = ActivityConfig.PassCondition(gc.activityConfig);
            }
            if (running.Exists(act => act.activityId == buffer.activityId))
            {
                return buffer;
            }
        }
        return null;
    }

    public bool isNeed(TagEnum entityId, BufferType type)
    {
        return GetActiveBuffer(entityId, type) != null;
    }

    /// <summary>
    /// The buffer as a percent of the plain value: 50 gives 50 for a cost or time and 150 for
    /// production; 100 without a running buffer.
    /// </summary>
    private int GetFactor(TagEnum entityId, BufferType type)
    {
        BufferConfig buffer = GetActiveBuffer(entityId, type);
        if (buffer == null)
        {
            return 100;
        }
        return buffer.type == BufferType.production ? 100 + buffer.percent : 100 - buffer.percent;
    }

    public float GetBufferPercent(TagEnum entityId, BufferType type)
    {
        return GetFactor(entityId, type) / 100f;
    }

    public string GetBufferPercentStr(TagEnum entityId, BufferType type)
    {
        BufferConfig buffer = GetActiveBuffer(entityId, type);
        return buffer == null ? string.Empty : buffer.percent + "%";
    }

    public int GetBufferValue(int amount, TagEnum entityId, BufferType type)
    {
        return (int)((long)amount * GetFactor(entityId, type) / 100);
    }

    public float GetBufferValue(float amount, TagEnum entityId, BufferType type)
    {
        return amount * GetFactor(entityId, type) / 100f;
    }
}
