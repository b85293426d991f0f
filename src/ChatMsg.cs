/*
 * Holds one chat message and converts it in two ways: to and from a "|"-separated text line, and
 * to and from a binary DataStream. Both forms write srcFace before srcIcon, and familyRedpackId
 * takes part in neither.
 */
using System;

using SelriRex;

public class ChatMsg : IData
{
    public int type;
    public long srcUserId;
    public long dstUserId;
    public int srcLevel;
    public string srcIcon;
    public string srcName;
    public string msg;
    public int srcFace;
    public int vip;
    public int familyRedpackId;

    /// <summary>
    /// Parse splits on this character, so a "|" inside srcIcon, srcName or msg moves every later
    /// field.
    /// </summary>
    const string SPLIT_CH = "|";

    /// <summary>
    /// Joins nine fields in the order Parse reads them back. For example, type 1, ids 10 and 20,
    /// level 5, face 2, icon "i", name "n", msg "hi" and vip 0 give "1|10|20|5|2|i|n|hi|0".
    /// </summary>
    public string ToString()
    {
        return type + SPLIT_CH +
              srcUserId + SPLIT_CH +
              dstUserId + SPLIT_CH +
              srcLevel + SPLIT_CH +
              srcFace + SPLIT_CH +
              srcIcon + SPLIT_CH +
              srcName + SPLIT_CH +
              msg + SPLIT_CH +
              vip;
    }

    /// <summary>
    /// Returns null as soon as a numeric token fails to parse; for example, "x|10|..." stops at
    /// type. The three string fields are taken as they are.
    /// </summary>
    public static ChatMsg Parse(string str) 
    {
        ChatMsg item = new ChatMsg();
        string[] tokNum = str.Split(new char[]{SPLIT_CH[0]});

        int index = 0;
        if (!int.TryParse(tokNum[index++], out item.type))
        {
            return null;
        }
        if (!long.TryParse(tokNum[index++], out item.srcUserId))
        {
            return null;
        }
        if (!long.TryParse(tokNum[index++], out item.dstUserId))
        {
            return null;
        }
        if (!int.TryParse(tokNum[index++], out item.srcLevel))
        {
            return null;
        }
        if (!int.TryParse(tokNum[index++], out item.srcFace))
        {
            return null;
        }
        item.srcIcon = tokNum[index++];
        item.srcName = tokNum[index++];
        item.msg = tokNum[index++];
        if (!int.TryParse(tokNum[index++], out item.vip))
        {
            return null;
        }

        return item;
    }

	/// <summary>
	/// The field order here must match Deserialize exactly, since neither side writes any field
	/// tags.
	/// </summary>
	public void Serialize(DataStream writer) {
		writer.WriteInt32(type);
		writer.WriteInt64(srcUserId);
		writer.WriteInt64(dstUserId);
		writer.WriteInt32(srcLevel);		//等级        
		writer.WriteInt32(srcFace);
		writer.WriteString16(srcIcon);
		writer.WriteString16(srcName);
		writer.WriteString16(msg);
		writer.WriteInt32(vip);
	}
	public void Deserialize(DataStream reader) {
		type = reader.ReadInt32();
		srcUserId = reader.ReadInt64();
		dstUserId = reader.ReadInt64();
		srcLevel = reader.ReadInt32();		//等级	
		srcFace = reader.ReadInt32();
		srcIcon = reader.ReadString16();
		srcName = reader.ReadString16();
		msg = reader.ReadString16();
        // vip is read only when at least 4 bytes remain, so data that ends after msg still loads,
        // with vip set to 0.
        if (reader.Position + 4 <= reader.Length)
        {
            vip = reader.ReadInt32();
        }
        else
        {
            vip = 0;
        }
	}
}
