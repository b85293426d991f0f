/// <summary>
/// The argument type of ServerTransportHelper's OnTimeout callback: a request URL, elapsed time and
/// open-request count, filled by Get.
/// </summary>
public class TimeoutRequestModel
{
    public int elapsedTime;
    public string url;
    public int numOpenRequests;

    public static TimeoutRequestModel Get(string url, int elapsedTime, int numOpenRequests)
    {
        return new TimeoutRequestModel(){ elapsedTime = elapsedTime, url = url, numOpenRequests = numOpenRequests};
    }
}
