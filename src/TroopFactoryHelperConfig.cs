/*
 * Builds a troop factory config from an XML node: capStat via Util.XmlTagEnum with TagEnum.NULL
 * passed in, and troopTypes from the child named troopTypes.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using XLua;

public class TroopFactoryHelperConfig
{
    public TagEnum capStat;
    public List<TagEnum> troopTypes;

    public TroopFactoryHelperConfig(BXmlNode config)
    {
        capStat = Util.XmlTagEnum(config, "capStat", TagEnum.NULL);
        troopTypes = Util.Xml2StatList(config.FindChild("troopTypes"));
    }
}
