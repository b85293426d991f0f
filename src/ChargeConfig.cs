/*
 * Reads payment-code and channel-id pairs from XML nodes into a list. It also finds the payment
 * code for a channel id by scanning the charge id list held on Main's game config.
 */
using System.Collections.Generic;

//支付配置
public class ChargeConfig
{
    public string paid;
    //支付渠道id
    public string sdkId;

    /// <summary>
    /// Get Many objects From xml
    /// </summary>
    public static List<ChargeConfig> GetManyByXml(BXmlNodeIterator xmlNodeList)
    {
        List<ChargeConfig> allConfigs = new List<ChargeConfig>();
        foreach (BXmlNode xmlNode in xmlNodeList)
        {
            ChargeConfig config = new ChargeConfig();
            // Missing attributes become empty strings rather than null.
            config.paid = Util.XmlString(xmlNode, "paid", string.Empty);
            config.sdkId = Util.XmlString(xmlNode, "sdkId", string.Empty);

            allConfigs.Add(config);
        }
        return allConfigs;
    }

    /// <summary>
    /// 通过id得到对应渠道的支付码
    /// </summary>
    public static string GetChargeConfigPaid(string sdkId)
    {
        for (int i = 0; i < Main.gameConfig.chargeIdConfig.Count; i++)
        {
            if (sdkId == Main.gameConfig.chargeIdConfig[i].sdkId)
            {
                // When several entries share an sdkId, the first one in list order wins.
                return Main.gameConfig.chargeIdConfig[i].paid;
            }
        }

        // An unknown sdkId gives an empty string.
        return string.Empty;
    }
}
