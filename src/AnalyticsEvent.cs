/// <summary>
/// Base for every analytics event: it builds one call of the subclass's CallType in its constructor
/// and lets subclasses fill fields, add player info and send it.
/// </summary>
public abstract class AnalyticsEvent {
    protected readonly IAnalyticsCall Call;
    protected abstract string CallType { get; }
    
    public AnalyticsEvent() {
        // CallType is read here, before a subclass constructor body runs, so overrides must not
        // depend on subclass fields.
        Call=new OmniataCall(CallType); 
    }

    protected void AddStandardPlayerInfo(PlayerModel pm) {
        if(pm!=null) {
            Call["age"]=pm.GetAge().ToString();
            Call["level"]=pm.GetLevel().ToString();
        } 
    }

    public void Send(bool immediate=false) {
        Call.Send(immediate);
    }
}
