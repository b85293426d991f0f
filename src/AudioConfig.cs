/*
 * Builds the audio section of the game configuration from an XML node: each AudioClip child under
 * AudioClips becomes an AudioClipConfig and each AudioStream child under AudioStreams becomes an
 * AudioStreamConfig, kept in document order in two lists that AudioStreamModel.Initialize later
 * reads through Main.gameConfig.audio.
 */
using System.Collections.Generic;

public class AudioConfig
{
    public List<AudioClipConfig> audioClips;
    public List<AudioStreamConfig> audioStreams; 

	public static AudioConfig GetByXml(BXmlNode xml)
    {
        AudioConfig config = new AudioConfig();
        config.audioClips = new List<AudioClipConfig>();
        foreach (BXmlNode clipNode in xml.FindChild("AudioClips").FindChildren("AudioClip"))
        {
            AudioClipConfig audioClipConfig = AudioClipConfig.GetByXml(clipNode);
            config.audioClips.Add(audioClipConfig);
        }
        
        config.audioStreams = new List<AudioStreamConfig>();
        foreach (BXmlNode streamNode in xml.FindChild("AudioStreams").FindChildren("AudioStream"))
        {
            AudioStreamConfig audioStreamConfig = AudioStreamConfig.GetByXml(streamNode);
            config.audioStreams.Add(audioStreamConfig);
        }
        
        return config;
    }
}
