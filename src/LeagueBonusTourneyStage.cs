/// <summary>
/// League bonus tournament stage; the experiment payload is what the league bonus window reports
/// while the experiment is on.
/// </summary>
public class LeagueBonusTourneyStage
{
    public static bool useExperiment;

    public class ExperimentPayload
    {
        public string league_bonus_message;
        public int stage_number_completed;
        public int tournament_number_completed;
    }
}
