/// <summary>
/// A scripted sequence that Main runs: Start once from Main.StartSequence, then Update every
/// fixed update until it calls Main.StopSequence.
/// </summary>
public interface ISequence
{
    void Start();
    void Update();
}
