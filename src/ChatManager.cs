/*
 * Keeps the client's chat state in static fields and sends chat requests to the server.
 * StartChatConnect sets up or restarts the socket. On its first call it also fills privateChatDict
 * from the per-user .dat files under PrivateChatDataPath. SaveChatData writes the dictionary back
 * in the same layout, and DeletaChatData removes one of those files. Each file holds an Int64
 * count followed by that many ChatMessage records, read and written through DataStream. The send
 * methods go through AlnoLor.LiteRequest.Send, whose format string has one letter per argument
 * that follows it, or through a ChatChannelRequest.
 */
using UnityEngine;

using System.Collections.Generic;

using SelriRex;
using System;
using System.IO;
using System.Security;

public class ChatManager
{
    /// <summary>
    /// Each value is cast to a byte and sent as the content_type field of a chat request.
    /// </summary>
    public enum Content_Type
    {
        NORMAL,
        SOUND,
        PIC
    }

    /// <summary>
    /// The explicit values matter because each one is cast to a byte and sent as channel_id.
    /// </summary>
    public enum Channel_Id    //频道类型
    {
        NONE = 0,
        SYSTEM = 1,   //系统
        WORLD = 2,    //世界
        UNION = 3,    //家族
        PRIVATE = 4,  //密友私聊

        OTHER = 5
    }

    /// <summary>
    /// Sent as a byte message_type; SendAddFriend is the one sender here that uses REQUEST.
    /// </summary>
    public enum Message_Type
    {
        NONE,
        NORMAL, //普通消息
        REQUEST, //请求消息
        APPROVE,
    };

    public const string DefaultInputText = "请输入...";

    public static long destId = 1308005090; //聊天目标
    public static AlnoLor.UserInfo destUser = new AlnoLor.UserInfo();

    public static Dictionary<byte, List<ChatMessage>> channelChatDict = new Dictionary<byte, List<ChatMessage>>();    //频道聊天
    /// <summary>
    /// Keyed by the other user's id as a string, which is also the file name of that history on
    /// disk. LoadChatData appends to these lists and SaveChatData writes every entry.
    /// </summary>
    public static Dictionary<string, List<ChatMessage>> privateChatDict = new Dictionary<string, List<ChatMessage>>();   //私聊
    public static List<ChatMessage> requestMessageList = new List<ChatMessage>();   //请求消息
    public static List<byte> Joined_Channels = new List<byte>();    //世界聊天是否加入过了
    /// <summary>
    /// This is set to true before LoadChatData runs, so history is read at most once per run, even
    /// if the load throws.
    /// </summary>
    private static bool chatDataLoaded = false;

    /// <summary>
    /// A static initializer evaluates this once, when ChatManager is first used, so
    /// Main.GetInstance().player must already be set by then. Using one subfolder per player id
    /// keeps each player's histories apart.
    /// </summary>
    static string PrivateChatDataPath = UnityEngine.Application.persistentDataPath + "/chat/" + Main.GetInstance().player.id.id;

    /// <summary>
    /// The first call adds both network components to the main object. Later calls reconnect the
    /// existing socket instead. Saved private history is loaded only once, on the first call.
    /// </summary>
    public static void StartChatConnect()
    {
        if (SocketManager.Instance == null)
        {
            Main.GetInstance().gameObject.AddComponent<LTGame.NetworkManager>();
            Main.GetInstance().gameObject.AddComponent<SocketManager>();
        }
        else
        {
            SocketManager.Instance.Disconnect();
            SocketManager.Instance.Connect();
        }

        if (!chatDataLoaded)
        {
            chatDataLoaded = true;
            LoadChatData();
        }
    }

    /// <summary>
    /// Messages are appended to any list already in privateChatDict, so a second call adds the same
    /// messages again. A missing folder leaves the dictionary untouched.
    /// </summary>
    public static void LoadChatData()
    {
        if (!Directory.Exists(PrivateChatDataPath))
        {
            return;
        }

        DirectoryInfo direction = new DirectoryInfo(PrivateChatDataPath);
        FileInfo[] files = direction.GetFiles();

        if (files.Length > 0)
        {
            foreach (FileInfo file in files)    //加载私聊消息
            {
                if (file.Name.EndsWith(".dat"))
                {
                    FileStream sm = new FileStream(file.FullName, FileMode.OpenOrCreate);

                    if (sm != null)
                    {
                        // This strips the 4-character ".dat" suffix, so "12345.dat" gives the uid
                        // "12345".
                        string uid = file.Name.Substring(0, file.Name.Length - 4);

                        List<ChatMessage> messageList;
                        if (privateChatDict.ContainsKey(uid))
                        {
                            messageList = privateChatDict[uid];
                        }
                        else
                        {
                            messageList = new List<ChatMessage>();
                            privateChatDict.Add(uid, messageList);
                        }

                        // The whole file is read into memory before any record is parsed.
                        int size = (int)sm.Length;
                        byte[] buffer = new byte[size];
                        sm.Read(buffer, 0, size);
                        DataStream hintReader = new DataStream(buffer, true);

                        // This is the layout SaveChatData writes: the count comes first, then the
                        // records in list order.
                        long chatCount = hintReader.ReadInt64();
                        for (int i = 0; i < chatCount; ++i)
                        {
                            ChatMessage record = new ChatMessage();
                            record.ReadData(hintReader);
                            messageList.Add(record);
                        }
                        hintReader.Close();
                    }

                    sm.Close();
                }
            }
        }
    }

    /// <summary>
    /// Writes one file per dictionary entry. FileMode.Create truncates an existing file, so each
    /// file matches the list in memory. When the dictionary is empty, nothing is written and no
    /// folder is created.
    /// </summary>
    public static void SaveChatData()
    {
        if (privateChatDict.Count > 0)
        {
            if (!Directory.Exists(PrivateChatDataPath))
            {
                Directory.CreateDirectory(PrivateChatDataPath);
            }

            foreach (var dict in privateChatDict)
            {
                string filePath = PrivateChatDataPath + "/" + dict.Key + ".dat";

                FileStream saveSM = new FileStream(filePath, FileMode.Create);
                DataStream saveHint = new DataStream(true);

                // The count must come first because LoadChatData reads it before looping over the
                // records.
                saveHint.WriteInt64(dict.Value.Count);
                foreach (var message in dict.Value)
                {
                    message.WriteData(saveHint);
                }

                byte[] buf = saveHint.ToByteArray();
                saveHint.Close();

                saveSM.Write(buf, 0, buf.Length);
                saveSM.Close();
            }
        }
    }

    /// <summary>
    /// Removes only the saved file for uid; the in-memory list in privateChatDict stays as it is.
    /// </summary>
    public static void DeletaChatData(string uid)
    {
        string filePath = PrivateChatDataPath + "/" + uid + ".dat";
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    /// <summary>
    /// The format letters "bbwbl" line up in order with the five arguments after them, and each
    /// enum goes out as a byte.
    /// </summary>
    public static void SendChatMessage(Channel_Id channel, Message_Type type, string content, Content_Type content_type, long destuid)
    {
        AlnoLor.LiteRequest.Send(0x100A0504, /* cmd*/
             "bbwbl",
             (byte)channel,          //channel_id
             (byte)type,             //message_type
             content,		         //content
             (byte)content_type,     //content_type
             destuid);

        Debug.LogError("SendChatMessage>>>" + channel + "," + type + "," + content + "," + content_type + "," + destuid);
    }

    /// <summary>
    /// Uses the same command and argument layout as SendChatMessage, fixed to a PRIVATE-channel
    /// REQUEST with generated text and NORMAL content.
    /// </summary>
    public static void SendAddFriend(long destuid)
    {
        AlnoLor.LiteRequest.Send(0x100A0504, /* cmd*/
             "bbwbl",
             (byte)Channel_Id.PRIVATE,			        //channel_id
             (byte)Message_Type.REQUEST,				//message_type
             ("向" + destuid + "发送好友申请"),		//content
             (byte)Content_Type.NORMAL,					//content_type
             destuid);

        Debug.LogError("SendAddFriend>>>" + destuid);
    }

    /// <summary>
    /// Sends to dstUserId 0 with fixed sender fields, and the player's id is embedded in the text.
    /// </summary>
    public static void SendChannelChat()
    {
        //发送频道信息
        ChatMsg msg = new ChatMsg();
        msg.dstUserId = 0;
        msg.srcLevel = 1;
        msg.srcIcon = string.Empty;
        msg.srcName = "zzzzzzzzzzzzzzz";
        msg.srcFace = 1;
        msg.vip = 0;
        msg.msg = "(" + Main.GetInstance().player.id.id + ")发送了世界频道聊天！";
        new AlnoLor.ChatChannelRequest(0, 0, msg).Send();
    }

    /// <summary>
    /// Sends a single long, the uid, under its own command.
    /// </summary>
    public static void SendGetUserInfo(long uid)
    {
        AlnoLor.LiteRequest.Send(0xA0610, /* cmd*/
             "l",
             uid);
    }

    /// <summary>
    /// Sends the channel as a single byte.
    /// </summary>
    public static void GetChatRecord(byte _channel)
    {
        AlnoLor.LiteRequest.Send(0xA0609, //cmd
            "b",
            _channel);

        Debug.LogError("GetChatRecord>>>" + _channel);
    }
}
