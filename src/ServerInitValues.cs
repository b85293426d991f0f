/// <summary>
/// Receives the URL, the transport data and the post bytes, and returns a string.
/// </summary>
public delegate string PostAuthFunc(string URLtoUse, ServerTransportData data, byte[] postData);

public struct ServerInitValues
{
	public int apiVersion;
	public string appVersion;
	public string configVersion; //the local client's configuration version, passed for server validation
	public string buildHash;
	public string appURLPrefix;
	public string baseURL;
	public string chatURL;
	public string noticeURL;
	public string s3URL; //S3 storage bucket location
	public string wwURL;
	/// <summary>
	/// Set for tool builds; the other fields hold endpoints and version values checked by the
	/// server.
	/// </summary>
	public bool isToolServer;
	public PostAuthFunc auth_func;
}
