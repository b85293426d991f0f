/// <summary>
/// The CALLALIOStopWatch slots used for profiling, by slot number.
/// </summary>
public enum StopDebugOne
{
    Profile_1 = 1
}
