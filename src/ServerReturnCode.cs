/// <summary>
/// Some codes share numbers with HTTP status codes, such as 200, 404 and 500, but members are
/// declared out of numeric order.
/// </summary>
public enum ServerReturnCode
{
	//generic return codes
	OK = 200,
	
	//facebook error return codes (local)
	FACEBOOK_COMMUNICATION_ERROR = 100,
	
	//mobage error return codes (local)
	MOBAGE_COMMUNICATION_ERROR = 104,
	
	OAUTH_EXCEPTION = 101,
	PURCHASE_VERIFICATION_ERROR = 102,
	PURCHASE_VERIFICATION_FAILED = 103,
	FACEBOOK_OAUTH_EXCEPTION = 105,
	
	/// <summary>
	/// The numbers alone do not show whether a code came from HTTP or from the game; compare
	/// against the named members.
	/// </summary>
	NOT_FOUND = 404,

	SERVICE_UNAVAILABLE = 500,
	SERVER_ERROR = 502,


	MISSING_AUTH = 400,
	MISSING_USER_ID = 401,
	MISSING_POST_DATA = 402,
	MISSING_GET_PARAMETERS = 403,
	MISSING_SESSION_ID = 405,

	//Server game runtime error codes
	INVALID_SESSION = 300,         //INVALID_SESSION_KEY in Java
	DATA_MISMATCH = 302,
	SESSION_EXPIRED = 301,
	FACEBOOK_ID_ALREADY_SET = 305,
	DEPRECATED_VERSION = 306,
	UNKNOWN_DEVICE = 303,
	CONFIGURATION_ERROR = 309,   //client configuration mismatches server config
	STALE_API_VERSION = 308, //local client version doesnt match that of the server
	MALFORMED_DATA = 307,  //data payload is malformed
	INVALID_MATCHMAKING_PARAMETERS = 304,   // Invalid parameters were sent for use during matching

	// Backend issues
	SERVER_EXCEPTION = 501,
}
