/*
 * Holds one chat message and writes or reads it on a DataStream in a fixed field order: channel,
 * type, sender ID, receiver ID, time, content and content type.
 */
using UnityEngine;
using SelriRex;

public class ChatMessage
{
	public byte channel;
	public byte type;
	public long senduid;
	public long destuid;
	public long chattime;
	public string content;
	public byte content_type;

	public ChatMessage() { }

	public ChatMessage(byte _channel, byte _type, long _senduid, long _destuid, long _chattime, string _content, byte _content_type)
	{
		channel = _channel;
		type = _type;
		senduid = _senduid;
		destuid = _destuid;
		chattime = _chattime;
		content = _content;
		content_type = _content_type;

	}


	public void WriteData(DataStream ds)
	{
		ds.WriteByte(channel);
		ds.WriteByte(type);
		ds.WriteInt64(senduid);
		ds.WriteInt64(destuid);
		ds.WriteInt64(chattime);
		ds.WriteString16(content);
		ds.WriteByte(content_type);
	}

	/// <summary>
	/// Must read the fields in exactly the order WriteData writes them, or every later field is
	/// misread.
	/// </summary>
	public void ReadData(DataStream ds)
	{
		channel = ds.ReadByte();
		type = ds.ReadByte();
		senduid = ds.ReadInt64();
		destuid = ds.ReadInt64();
		chattime = ds.ReadInt64();
		content = ds.ReadString16();
		content_type = ds.ReadByte();
	}
}
