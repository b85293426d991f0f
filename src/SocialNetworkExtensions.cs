/*
 * Marks GAMECENTER and GOOGLEPLAY as recovery networks; FACEBOOK and every other value return
 * false.
 */
using UnityEngine;
using JsonFx.Json;

public static class SocialNetworkExtensions
{
	public static bool IsUsedForRecovery(this SocialNetwork network)
	{
		switch (network)
		{
			case SocialNetwork.FACEBOOK: return false;
			case SocialNetwork.GAMECENTER: return true;
			case SocialNetwork.GOOGLEPLAY: return true;
			default: return false;
		}
	}
}
