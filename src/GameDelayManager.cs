/// <summary>
/// Stores the gap between a sync message's send and receive times in seconds, and reports it as
/// whole milliseconds.
/// </summary>
public class GameDelayManager : Singleton<GameDelayManager> {

    double currentDelay;


    public void SetSyncProtocolTime(double sendTime, double receiveTime) {
        currentDelay = receiveTime - sendTime;
    }


    public int GetDelayTime() {
        return(int)(currentDelay * 1000);
    }

    public override string ToString() {
        return string.Format("{0}ms", GetDelayTime());
    }


}
