using System;
using UnityEngine;

/// <summary>
///  This helper is used to convert string values in AudioConfigs to AudioClipAction
///  enum values.
///  
///  As an example, you can convert the string "RandomAttack" to an AudioClipAction type
///  by calling the following expression:
///  
///  AudioClipActionHelper.GetAudioClipActionFromString("RandomAttack") 
/// </summary>
public static class AudioClipActionHelper {

	/// <summary>
	///  Returns AudioClipAction enum value matching the given string.
	///  Returns AudioClipAction.Null if it could not be found.
	/// </summary>
    public static AudioClipAction GetAudioClipActionFromString (string action)
    {
        // Matching ignores case. Unknown names, and blank strings (which Enum.Parse also rejects
        // with ArgumentException), map to Null with a warning.
        try
        {
            return (AudioClipAction)Enum.Parse(typeof(AudioClipAction), action, true);
        }
        catch (ArgumentException)
        {
            Debug.LogWarning(String.Format("\"{0}\" has no associated AudioClipAction.", action));
            return AudioClipAction.Null;
        }
    }
}
