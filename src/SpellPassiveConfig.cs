/*
 * Holds one passive spell's settings read from an XML node: a delay, a destroy count, a list of
 * tags to destroy, two tag values and a flag. The delay and count are not kept as plain fields but
 * in FuzzedLong and FuzzedInt wrappers, and every read and write passes the one static coefficient
 * set built in the static constructor. GetByXml creates an instance through the public
 * constructor, which creates those wrappers, and then fills the properties through their setters.
 */
using System.Collections.Generic;

public class SpellPassiveConfig
{
    private const int FAKE_RANDOM = 123456789;
    private const uint TIER_XOR1 = 0x35ABC323;
    private const uint TIER_XOR2 = 0xA251F3AF;

    /// <summary>
    /// Shared by every instance and passed by ref to each wrapper call, so all wrappers work with
    /// the same coefficient values.
    /// </summary>
    static public FuzzingCoefficients spellPassiveConfigCoefficients;

    static SpellPassiveConfig()
    {
        FuzzingCoefficients fuzzingCoefficients = new FuzzingCoefficients();
        fuzzingCoefficients.random = FAKE_RANDOM;
        fuzzingCoefficients.xor1 = TIER_XOR1;
        fuzzingCoefficients.xor2 = TIER_XOR2;
        spellPassiveConfigCoefficients = fuzzingCoefficients;
    }

    public SpellPassiveConfig()
    {
        // The wrappers must exist before delay or destroyNum is set; GetByXml's object initializer
        // runs after this constructor, so its property assignments find them ready.
        fuzzedDelay = FuzzedLong.Create(ref spellPassiveConfigCoefficients, 0L);
        fuzzedDestroyNum = FuzzedInt.Create(ref spellPassiveConfigCoefficients, 0);
    }

    FuzzedLong fuzzedDelay;
    public double delay
    {
        get
        {
            // The stored long is the double's raw 64-bit pattern, which the getter turns back into
            // the same double.
            return System.BitConverter.Int64BitsToDouble(fuzzedDelay.Get(ref spellPassiveConfigCoefficients));
        }
        // The double's bits are stored, so a fraction such as 0.5 is kept.
        set
        {
            fuzzedDelay.Set(ref spellPassiveConfigCoefficients, System.BitConverter.DoubleToInt64Bits(value));
        }
    }

    public static SpellPassiveConfig GetByXml(BXmlNode node)
    {
        // Missing attributes fall back to delay 0, destroyNum 0, type and spellName NULL and
        // castFromGeneral false; destroyNum is read from the "num" attribute.
        SpellPassiveConfig config = new SpellPassiveConfig
        {
            delay = Util.XmlDouble(node, "delay", 0),
            destroyNum = Util.XmlInt(node, "num", 0),
            destroyTags = new List<TagEnum>(),
            type = Util.XmlTagEnum(node, "type", TagEnum.NULL),
            spellName = Util.XmlTagEnum(node, "spellName", TagEnum.NULL),
            castFromGeneral = Util.XmlBool(node, "castFromGeneral", false),
        };

        // A missing or empty attribute leaves destroyTags as an empty list rather than null.
        string tagsString = Util.XmlString(node, "destroyTags", string.Empty);
        if (!string.IsNullOrEmpty(tagsString))
        {//"MEN,RESOURCES"
            // Parts are not trimmed, so "MEN, RESOURCES" passes " RESOURCES" with its leading
            // space to GetTagFromString.
            string[] tagNames = tagsString.Split(',');
            for (int i = 0; i < tagNames.Length; i++)
            {
                config.destroyTags.Add(Tag.GetTagFromString(tagNames[i]));
            }
        }

        return config;
    }

    public List<TagEnum> destroyTags;

    public TagEnum type;

    public TagEnum spellName;

    public bool castFromGeneral;

    FuzzedInt fuzzedDestroyNum;
    public int destroyNum
    {
        get
        {
            return fuzzedDestroyNum.Get(ref spellPassiveConfigCoefficients);
        }
        set
        {
            fuzzedDestroyNum.Set(ref spellPassiveConfigCoefficients, value);
        }
    }

}
