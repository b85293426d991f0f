/// <summary>
/// Identifies a mouse button; Simulated follows the three physical buttons as value 3.
/// </summary>
public enum MouseButton {
	Left,
	Right,
	Middle,
	Simulated
}
