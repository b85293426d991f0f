


/// <summary>
/// Reports steps of a payment funnel as om_funnel_payment events. EnterFunnel, EnterPayment,
/// ProductStep and Step send without ending the event, so one instance can report several steps in
/// turn. PurchasingAvailable and PurchasingNotAvailable blank funnel and object, send, and then end
/// the event.
/// </summary>
public class PaymentEvent : AnalyticsEvent
{
    public PaymentEvent()
        : base()
    {
    }

    /// <summary>
    /// When obj is omitted, the object field is sent as an empty string.
    /// </summary>
    public void EnterFunnel(string funnel, string action, string obj="")
    {
        Call["funnel"] = funnel;
        Call["object"] = obj;
        Call["action"] = action;

        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);
    }

    /// <summary>
    /// Unlike EnterFunnel, this writes no funnel value.
    /// </summary>
    public void EnterPayment(string obj, string action)
    {
        Call["object"] = obj;
        Call["action"] = action;

        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);
    }

    public void ProductStep(string obj, string action)
    {
        Call["object"] = obj;
        Call["action"] = action;

        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Call["object"] = string.Empty;    // Reset after every action step here
    }

    public void PurchasingAvailable()
    {
        Call["funnel"] = string.Empty;
        Call["object"] = string.Empty;
        Call["action"] = "purchasing_available";

        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);
    }

    public void PurchasingNotAvailable()
    {
        Call["funnel"] = string.Empty;
        Call["object"] = string.Empty;
        Call["action"] = "purchasing_not_available";

        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);
    }

    /// <summary>
    /// Only action is written here; funnel and object are not touched.
    /// </summary>
    public void Step(string action)
    {
        Call["action"] = action;

        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);
    }

    protected override string CallType
    {
        get { return "om_funnel_payment"; }
    }
}
