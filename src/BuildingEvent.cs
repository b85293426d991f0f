/// <summary>
/// Reports crowns spent on building work: resources bought with crowns and build time finished
/// with crowns. Each public method sends once and then ends the event.
/// </summary>
public class BuildingEvent : AnalyticsEvent
{
    protected override string CallType
    {
        get { return "om_building"; }
    }

    public void ConvertResourceToCrowns(string resource, int amount, int crowns)
    {
        Call["action"] = "convert_resource";
        Call["resource"] = resource;
        Call["resource_amount"] = amount.ToString();
        Call["crowns"] = crowns.ToString();
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);
    }

    public void CompleteBuildTimeWithCrowns(string category, string objectName, int objectLevel, int crowns, int secondsSkipped, bool isFree, int quantity = 0, string targetId = "-1", int amountSent = 0)
    {
        Call["action"] = "complete_with_crowns";
        Call["category"] = category;
        Call["object"] = objectName;
        Call["object_level"] = objectLevel.ToString();
        Call["crowns"] = crowns.ToString();
        Call["seconds_skipped"] = secondsSkipped.ToString();
        Call["free"] = isFree ? "1" : "0";
        Call["quantity"] = quantity.ToString();
        Call["target"] = targetId;
        Call["amount_sent"] = amountSent.ToString();
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);
    }
}
