/*
 * Holds no data; its constructor sets nothing for TradeGoodContainerHelper.
 */
using UnityEngine;


public class TradeGoodContainerHelperConfig
{
	
	public TradeGoodContainerHelperConfig()
	{
	}
}
