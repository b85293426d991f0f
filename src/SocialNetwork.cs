/// <summary>
/// Identifies which social network a NetworkLoginPlayer call refers to.
/// </summary>
public enum SocialNetwork {
	FACEBOOK,
	GOOGLEPLAY,
	GAMECENTER,
	NXTOY,
}
