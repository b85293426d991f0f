/*
 * Sends an om_quest event when a quest is started, completed or failed, and ends the event after
 * each send. Each of the three public methods sets the action and then calls SetQuestInfo. That
 * adds the quest name, and for timed quests only, the difficulty, available time and remaining
 * time.
 */
using System.Diagnostics.CodeAnalysis;

public class QuestEvent : AnalyticsEvent
{
    public QuestEvent() : base()
    {
    }

    public void Completed(Quest quest)
    {
        Call["action"] = "completed";
        SetQuestInfo(quest);
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);
    }

    public void Failed(Quest quest)
    {
        Call["action"] = "failed";
        SetQuestInfo(quest);
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);        
    }

    /// <summary>
    /// quest must not be null, because its config is read at once.
    /// </summary>
    private void SetQuestInfo(Quest quest)
    {
        Call["name"] = quest.config.name.ToString();

        if (quest.IsTimedQuest())
        {
            Call["type"] = "timed_quest";
            Call["difficulty"] = Tag.GetStringFromTag(quest.GetQuestDifficulty());
            Call["duration"] = quest.config.availableTime.ToString();
            Call["time_remaining"] = quest.GetTimeRemaining().ToString();
        }
        else
        {
            // Plain quests send only name and type.
            Call["type"] = "quest";
        }
    }

    public void Started(Quest quest)
    {
        Call["action"] = "started";
        SetQuestInfo(quest);
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);        
    }

    protected override string CallType
    {
        get { return "om_quest"; }
    }
}
