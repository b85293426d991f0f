/// <summary>
/// A parameterless callback.
/// </summary>
public delegate void Calll_Back_Void();
