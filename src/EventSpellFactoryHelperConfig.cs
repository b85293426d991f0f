/*
 * Holds one entity's spell top-up settings read from an XML node: the spell name, the fill amount
 * and the regeneration time. Amount and regenTime live in FuzzedInt and FuzzedLong wrappers. Every
 * read and write passes the single static esfCoefficient, built once in the static constructor, so
 * all instances share it. Each accessor defers to its hotfix delegate when one is set.
 */
using UnityEngine;

using XLua;

[Hotfix]
public class EventSpellFactoryHelperConfig
{
  public string spell;

  /// <summary>
  /// Accessed only through the amount and regenTime properties, which supply the shared
  /// coefficients.
  /// </summary>
  private FuzzedInt fuzzedAmount;
  private FuzzedLong fuzzedRegenTime;

  private const int FAKE_RANDOM = 123456789;
  private const uint XOR1 = 1612427725u;
  private const uint XOR2 = 508831535u;
  /// <summary>
  /// Shared by all instances and passed by ref when wrappers are created, set and read.
  /// </summary>
  public static FuzzingCoefficients esfCoefficient;

  public int amount
  {
    get
    {
            if (__Hitfix0_get_amount != null)
                return __Hitfix0_get_amount.Invoke(this);
            return this.fuzzedAmount.Get(ref EventSpellFactoryHelperConfig.esfCoefficient);
        }
    set
    {
            if (__Hitfix0_set_amount != null)
            {
                __Hitfix0_set_amount.Invoke(this, value);
                return;
            }
            this.fuzzedAmount.Set(ref EventSpellFactoryHelperConfig.esfCoefficient, value);
        }
  }

  public double regenTime
  {
    get
    {
            if (__Hitfix0_get_regenTime != null)
                return __Hitfix0_get_regenTime.Invoke(this);
            return this.fuzzedRegenTime.Get(ref EventSpellFactoryHelperConfig.esfCoefficient);
        }
    set
    {
            if (__Hitfix0_set_regenTime != null)
            {
                __Hitfix0_set_regenTime.Invoke(this, value);
                return;
            }
            // The cast to long drops any fraction, so a configured time of 12.7 is stored and read
            // back as 12.
            this.fuzzedRegenTime.Set(ref EventSpellFactoryHelperConfig.esfCoefficient, (long) value);
        }
  }

    public EventSpellFactoryHelperConfig(BXmlNode node)
    {
        // Wrappers start at zero before the XML values go through the property setters. A missing
        // "amount" or "time" attribute leaves 0, and GetRegenTime in the helper turns a regenTime
        // of 0 into 10.
        this.fuzzedAmount = FuzzedInt.Create(ref EventSpellFactoryHelperConfig.esfCoefficient, 0);
        this.fuzzedRegenTime = FuzzedLong.Create(ref EventSpellFactoryHelperConfig.esfCoefficient, 0L);
        this.spell = Util.XmlString(node, "spell", string.Empty);
        this.amount = Util.XmlInt(node, "amount", 0);
        this.regenTime = Util.XmlDouble(node, "time", 0.0);
        // The hotfix delegate, when set, runs after the XML values have been assigned.
        if (_c__Hitfix0_ctor != null)
            _c__Hitfix0_ctor.Invoke(this, node);
    }

  static EventSpellFactoryHelperConfig()
  {
        FuzzingCoefficients fuzzingCoefficients = new FuzzingCoefficients();
        fuzzingCoefficients.random = FAKE_RANDOM;
        fuzzingCoefficients.xor1 = XOR1;
        fuzzingCoefficients.xor2 = XOR2;
        EventSpellFactoryHelperConfig.esfCoefficient = fuzzingCoefficients;
    }

    private static XLua.__Gen_Hotfix_Delegate84 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_amount;
    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_amount;
    private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_get_regenTime;
    private static XLua.__Gen_Hotfix_Delegate169 __Hitfix0_set_regenTime;
}
