using System.Collections.Generic;

public struct ServerReturnData
{
	public ServerReturnCode StatusCode;
	public string RawString;
	/// <summary>
	/// jsonRoot is the whole parsed reply, and dataRoot is its data section.
	/// </summary>
	public Dictionary<string,object> jsonRoot; //for full package parsing
	public Dictionary<string,object> dataRoot;  //for components in the data dictionary
}
