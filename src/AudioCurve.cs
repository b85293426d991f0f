/// <summary>
/// Volume curve of an audio stream fade, parsed by name from the audio config.
/// </summary>
public enum AudioCurve
{
	None,
	Linear,
	Exponential,
}
