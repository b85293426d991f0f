using System;

/// <summary>
///  This is a data holder class - it holds information for a single AudioClipConfig.
///  It is used by AudioConfig in initializing the AudioMgr.
/// </summary>
public class AudioClipConfig {
	public TagEnum tag;
	public string action;
	public int[] levels;	
	public string[] files;
	public float volume;
	public float randomPitch;
	public float randomVolume;
	public float delay;
	public int limit;
	public float interval;	
	public bool loop;

	/// <summary>
	///  Create an config object out of its XML representation.
	/// </summary>
	public static AudioClipConfig GetByXml (BXmlNode xml)
	{
		AudioClipConfig config = new AudioClipConfig();
		// Attribute defaults: no levels means level 0 only, volume 1, limit 3, and an interval
		// taken from the stacking threshold converted from ms to seconds.
		config.tag = Util.XmlTagEnumNoEdit(xml, "tag");
        config.action = Util.XmlString(xml, "action", string.Empty);
        
		char[] levelDelimiters = { ',' };
		// Spaces are stripped and empty items dropped, so "1, ,3" gives {1,3}. A non-numeric item
		// makes Convert.ToInt32 throw.
		string[] levels = Util.XmlString(xml, "levels", string.Empty).Replace(" ", string.Empty).Split(levelDelimiters, StringSplitOptions.RemoveEmptyEntries);
		if (levels.Length > 0) 
		{
			config.levels = new int[ levels.Length ];
			for ( int i = 0; i < levels.Length; i++ ) {
				config.levels[ i ] = Convert.ToInt32(levels[ i ]);			
			}
		}
		else
		{
			config.levels = new int[ 1 ];
			config.levels[ 0 ] = 0;
		}
		
		char[] fileDelimiters = { ',' };
		// Empty items are kept here, so a missing "files" attribute gives one empty file name.
		config.files = Util.XmlString(xml, "files", string.Empty).Replace(" ", string.Empty).Split(fileDelimiters);
        
		config.volume = Util.XmlFloat(xml, "volume", 1.0f);		
		config.randomPitch = Util.XmlFloat(xml, "randomPitch", 0.0f);
		config.randomVolume = Util.XmlFloat(xml, "randomVolume", 0.0f);
		config.limit = Util.XmlInt(xml, "limit", 3);
		config.delay = Util.XmlFloat(xml, "delay", 0.0f);
		config.interval = Util.XmlFloat(xml, "interval", (GlobalVars.AUDIO_STACKING_THRESHOLD_MS * 0.001f));
		config.loop = Util.XmlBool(xml, "loop", false);

		return config;
	}
}
