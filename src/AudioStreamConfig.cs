/*
 * Reads one AudioStream XML element into plain fields: volume defaults to 1, fade times to 0, loop
 * to false and file to an empty string, while both fade curve attributes are parsed
 * case-insensitively into AudioCurve values. AudioStreamModel copies these fields in its
 * constructor.
 */
using System;

public class AudioStreamConfig
{
    public TagEnum tag;
    public string file;
    public float fadeInTime;
    public float fadeOutTime;
    public AudioCurve fadeInCurve;
    public AudioCurve fadeOutCurve;
    public float volume;
    public bool loop;

	public static AudioStreamConfig GetByXml(BXmlNode xml)
    {
        return new AudioStreamConfig {
            tag = Util.XmlTagEnumNoEdit(xml, "tag"),
            file = Util.XmlString(xml, "file", String.Empty),
            volume = Util.XmlFloat(xml, "volume", 1),
            fadeInTime = Util.XmlFloat(xml, "fadeIn", 0),
            fadeOutTime = Util.XmlFloat(xml, "fadeOut", 0),
            fadeInCurve = (AudioCurve)Enum.Parse(typeof(AudioCurve),xml.FindAttribute("fadeInCurve").Value, true),
            fadeOutCurve = (AudioCurve)Enum.Parse(typeof(AudioCurve),xml.FindAttribute("fadeOutCurve").Value, true),
            loop = Util.XmlBool(xml, "loop", false)
        };
    }
}
