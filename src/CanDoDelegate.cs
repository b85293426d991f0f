/// <summary>
/// Answers whether an action can be done now.
/// </summary>
public delegate bool CanDoDelegate();
