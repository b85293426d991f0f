/// <summary>
/// Where an analytics call goes: the device end point or the editor one.
/// </summary>
public enum AnalyticsEventType
{
    Device,
    Editor
}
