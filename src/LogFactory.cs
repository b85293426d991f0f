/// <summary>
/// Delegate type for any method that takes a single log message string.
/// </summary>
public delegate void LoggerFunction(string message);
