/*
 * String name-value store filled from XML config or from saved data and written back as a
 * dictionary of objects for saving. Each loader adds to or overwrites keys in attribs and never
 * clears it.
 */
using System.Collections.Generic;
using System.Xml;

public class SimpleAttribs
{
    public Dictionary<string, string> attribs { get; private set; }

    public SimpleAttribs() 
    {
        attribs = new Dictionary<string, string>();
    }

   
    /// <summary>
    /// Copies into a new dictionary, so changes to the result do not touch attribs.
    /// </summary>
    public object GetSaveData()
    {
        Dictionary<string, object> saveData = new Dictionary<string, object>();

        foreach (KeyValuePair<string, string> val in attribs)
        {
            saveData[val.Key] = val.Value;
        }

        return saveData;
    }

    public void LoadData( object objData )
    {
        Dictionary<string, object> saveData = objData as Dictionary<string, object>;
        if (saveData != null)
        {
            foreach (KeyValuePair<string, object> val in saveData)
            {
                // The cast expects every saved value to be a string.
                attribs[val.Key] = (string) val.Value;
            }
        }
    }



    public void StaticXmlConfig( XmlNode config )
    {
        if (config != null)
        {
            // Only direct attrib children count; an element lacking a name or value attribute is
            // skipped, and a repeated name keeps the last value.
            XmlNodeList nodeList = config.SelectNodes("attrib");
            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    if (node.Attributes != null)
                    {
                        XmlAttribute name = node.Attributes["name"];
                        if (name != null)
                        {
							if(name.Value == "TALKING_HEAD_TEXT")
								continue;

                            XmlAttribute value = node.Attributes["value"];
                            if (value != null)
                            {
                                attribs[name.Value] = value.Value;
                            }

                        }
                    }
                  
                }
            }
        }
    }

}
