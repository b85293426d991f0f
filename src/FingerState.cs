/// <summary>
/// Where a finger is in its touch: just placed, moving, held still, or lifted.
/// </summary>
public enum FingerState
{
    Placed,
    Moved,
    Stationary,
    Lifted
}
