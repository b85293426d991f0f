/// <summary>
/// Receives the transport data of one finished server request.
/// </summary>
public delegate void DataTransferCallback(ServerTransportData data);
