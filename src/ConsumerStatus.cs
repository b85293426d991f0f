/// <summary>
/// Claim status of one consumer activity reward, by reward index.
/// </summary>
public struct ConsumerStatus
{
    public int idex;
    public int status;
}
