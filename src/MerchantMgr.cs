using UnityEngine;

public class MerchantMgr : MonoBehaviour {

	/// <summary>
	/// singleton instance of the Merchant manager
	/// </summary>
	/// <value>The instance.</value>
	private static MerchantMgr m_instance;
	public static MerchantMgr instance{ get { return m_instance; } set { m_instance = value; } }

	/// <summary>
	/// 18 hours in seconds: 3600 × 18 = 64800.
	/// </summary>
	public static double MERCHANT_RESPAWN_TIME = 3600 * 18;
}
