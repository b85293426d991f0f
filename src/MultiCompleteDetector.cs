/*
 * Tracks a total of expected tasks and a count of finished ones, and calls the callback when the
 * two match once Start has run.
 */
using System;
using XLua;

[Hotfix]
public class MultiCompleteDetector
{
    private int m_totalCount;
    private int m_currentCount;
    private Action m_OnComplete;
    private bool m_started;

    public void IncrementCompleteCount()
    {
        this.m_currentCount++;
        if (this.m_started && this.m_currentCount == this.m_totalCount)
        {
            this.m_OnComplete();
        }
    }

    public void IncrementTotalCount()
    {
        this.m_totalCount++;
    }

    public void Start(Action OnComplete)
    {
        this.m_OnComplete = OnComplete;
        this.m_started = true;
        // Covers tasks that all finished, or none registered, before Start.
        if (this.m_totalCount == this.m_currentCount)
        {
            this.m_OnComplete();
        }
    }
}
