/// <summary>
/// The masks and the running salt shared by every FuzzedInt, FuzzedLong and FuzzedStat of one owner;
/// passed by ref so that each encode advances random.
/// </summary>
public struct FuzzingCoefficients
{
    public int random;
    public uint xor1;
    public uint xor2;
}
