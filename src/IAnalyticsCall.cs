/// <summary>
/// One analytics event: its parameters, and sending it.
/// </summary>
public interface IAnalyticsCall
{
    string this[string parameter] { get; set; }

    void SetOverride(string key, string value);

    void Send(bool immediate = false);

    string ToURLString(AnalyticsEventType type);
}
