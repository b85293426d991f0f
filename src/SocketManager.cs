/*
 * A singleton MonoBehaviour that owns the game socket. It waits for the network connector, then
 * connects to a fixed host and port. It tracks handshake progress in connectResult and overall
 * state in the static socketState, and sends a heartbeat every five seconds while online. Results
 * arrive through SetConnectResult, which calls the stored callback. CON_SUCCESS_LOGIN instead
 * sends a game-begin request and starts a 30-second timeout. Heartbeats are counted until
 * HeartBeatResp resets the count, and more than three unanswered sends disconnects. IsOnline also
 * drops to offline whenever the connector reports no live link.
 */
using UnityEngine;
using System.Collections;
using SelriRex;
using LitJson;
using System.Collections.Generic;
using LTConst.MessageID;
using AlnoLor;

public class SocketManager : MonoBehaviour {

    /// <summary>
    /// These are progress codes held in connectResult. Connect(cb) starts a new attempt only from
    /// CON_FREE.
    /// </summary>
    public const int CON_FREE = -2;
    public const int CON_CONNECTING = -1;
    public const int CON_SUCCESS = 0;
    public const int CON_FAIL_GATE = 3;
    public const int CON_FAIL_LOGIN = 4;
    public const int CON_SUCCESS_LOGIN = 5;
    /// <summary>
    /// Seconds between heartbeat sends.
    /// </summary>
    const float HEART_BEAT_TIME = 5f;
    static readonly string ESB_SERVER_ADDR = "esb.example:60000";

    static SocketManager instance;
    System.Action<int> connectCB;
    int connectResult = CON_FREE;
    float heartBeatTime = HEART_BEAT_TIME;
    /// <summary>
    /// Static so HeartBeatResp can reset it without an instance. It counts the sends made since the
    /// last reply or the last successful connect.
    /// </summary>
    static int heartBeatCount;
    public const int SOCKET_OFFLINE = 0;
    public const int SOCKET_CONNECTING = 1;
    public const int SOCKET_ONLINE = 2;
    public const int SOCKET_ERROR = 3;
    /// <summary>
    /// Coarse link state read by IsOnline. It is kept apart from connectResult, which follows the
    /// login handshake.
    /// </summary>
    public static int socketState = SOCKET_OFFLINE;
    /// <summary>
    /// 当前在线
    /// </summary>
    public static bool IsOnline()
    {
        bool isOnline = socketState == SOCKET_ONLINE;
        if (isOnline)
        {
            // The connector is rechecked on every call. When the link is gone, both states are
            // reset so that a later Connect is allowed.
            if (!LTGame.NetworkManager.Connector.IsConnected())
            {
                LTGame.NetworkManager.Connector.Disconnect();
                Instance.connectResult = CON_FREE;
                socketState = SOCKET_OFFLINE;
                Debug.Log("net>>socket connection is broken");
                return false;
            }
        }
        return isOnline;
    }

    public static SocketManager Instance
    {
        get
        {
            return instance;
        }
    }

    //项目逻辑不会在这个方法里执行
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Saves chat and sends the exit request before Disconnect, so the request is issued while
    /// still connected.
    /// </summary>
    void OnDestroy()
    {
        ChatManager.SaveChatData();
        LiteRequest.Send( (uint)MsgIDDef.eMsgID_Lo2C_UserExit );//退出游戏
        Disconnect();
    }

    static System.Action<object> fsh;
    /// <summary>
    /// 项目逻辑不会在这个方法里执行
    /// </summary>
    /// <returns></returns>
    public IEnumerator Start()
    {
        // Polls once per frame until the connector exists, since every connect call below
        // dereferences it.
        while (LTGame.NetworkManager.Connector == null)
        {
            yield return null;
        }
        //绑定和连接
        Connect();
    }

    public void Disconnect()
    {
        socketState = SOCKET_OFFLINE;
        // Setting connectResult back to CON_FREE is what lets the next Connect(cb) proceed.
        connectResult = CON_FREE;
        LTGame.NetworkManager.Connector.Disconnect();
    }

    public void Connect()
    {
        socketState = SOCKET_CONNECTING;
        Debug.Log("net>>SocketManager To Connect");
        // On failure the state goes back to offline, which stops the heartbeat. On success the
        // heartbeat count is zeroed, so sends from before the connect do not count toward the drop
        // limit.
        Connect((int result) =>
        {
            Debug.Log("net>>SocketManager Connect: result=" + result);
            if (result != CON_SUCCESS)
            {
                LTGame.NetworkManager.Connector.Disconnect();
                connectResult = CON_FREE;
                socketState = SOCKET_OFFLINE;
            }
            else
            {
                heartBeatCount = 0;
                socketState = SOCKET_ONLINE;
            }
        });
    }

    /// <summary>
    /// 连接登录
    /// </summary>
    /// <param name="cb"></param>
    public void Connect( System.Action<int> cb)
    {
        // While an attempt or session is active the call returns at once, and the callback passed
        // in is discarded.
        if (connectResult != CON_FREE)
        {
            return;
        }
        connectResult = CON_CONNECTING;
        connectCB = cb;

        // The text after the colon must parse as an int port.
        string[] serverAddr = ESB_SERVER_ADDR.Split(':');
        LTGame.NetworkManager.Connector.BindSocket(new SelriRex.NetSocket(serverAddr[0], int.Parse(serverAddr[1])));
        LTGame.NetworkManager.Connector.UsingAsync = true;
        LTGame.NetworkManager.Connector.UnRegisterAllConnectCallback();
        LTGame.NetworkManager.Connector.Connect((System.Object res) =>
        {

            string resultDesc = res as string;
            // On success this only logs, and connectResult stays CON_CONNECTING until
            // SetConnectResult is called. On failure it reports CON_FAIL_GATE through
            // SetConnectResult, which passes it to the stored callback.
            if (LTGame.NetworkManager.Connector.IsConnected())
            {
                Debug.Log("net>>Connection successfully");
            }
            else
            {
                Instance.SetConnectResult(CON_FAIL_GATE);

                Debug.Log("net>>Connection failed: " + resultDesc);
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        HeartBeat();
    }

    void HeartBeat()
    {
        if (!IsOnline())
        {
            return;
        }
        // The countdown only runs while online, because of the early return above.
        heartBeatTime -= Time.deltaTime;
        if (heartBeatTime <= 0)
        {
            heartBeatTime = HEART_BEAT_TIME;
            LiteRequest.Send((uint)MsgIDDef.eMsgID_C2Lo_HeartBeat);//同步时间
            heartBeatCount++;
            Debug.Log("HeartBeat");
            // Without any reply, the fourth send disconnects, about 20 seconds after the count was
            // last reset.
            if (heartBeatCount > 3)
            {
                Disconnect();
            }
        }
    }

    public static void HeartBeatResp()
    {
        heartBeatCount = 0;
    }

    /// <summary>
    /// If connectResult is still CON_SUCCESS_LOGIN after 30 seconds, no later result has replaced
    /// it. The attempt is then reported as CON_FAIL_LOGIN and reset to CON_FREE.
    /// </summary>
    IEnumerator LoginGameLogicServerTimeOut()
    {
        yield return new WaitForSeconds(30f);
        if (connectResult == CON_SUCCESS_LOGIN)
        {
            if (connectCB != null) {
                connectCB(CON_FAIL_LOGIN);
            }
            connectResult = CON_FREE;
            LTGame.NetworkManager.Connector.Disconnect();
        }
    }

    public void SetConnectResult(int result)
    {
        // When no attempt is active, the result is ignored and the connector is disconnected
        // instead. A repeat of the current value is also ignored.
        if (connectResult == CON_FREE)
        {
            LTGame.NetworkManager.Connector.Disconnect();
            return;
        }
        if (connectResult == result)
        {
            return;
        }
        // Login success is an intermediate step, so the callback is not called yet. The game-begin
        // request is sent and the timeout waits for the next result.
        if (result == CON_SUCCESS_LOGIN)
        {
            connectResult = result;
            LiteRequest.Send((uint)MsgIDDef.eMsgID_C2Lo_GameBeginReq);
            StartCoroutine(LoginGameLogicServerTimeOut());
        }
        else
        {
            // Any other result is passed to the callback as final. Anything other than CON_SUCCESS
            // also disconnects.
            connectResult = result;
            if (connectCB != null)
            {
                connectCB(connectResult);
            }
            if (connectResult == CON_SUCCESS)
            {
                Debug.Log("net>>socket connect to game logic server success");
            }
            else
            {
                LTGame.NetworkManager.Connector.Disconnect();
                Debug.Log("net>>socket connect to game logic server failed, result=" + connectResult);
            }
        }
    }

    /// <summary>
    /// 接收消息的接口
    /// </summary>
    /// <param name="srcId">0：Account→GameLogic; 1：Alliance→GameLogic; 0xFF：gamemaster客户端 </param>
    /// <param name="dstId">0：玩家Id; 1：玩家AccountId </param>
    /// <param name="type">0：合服等GM操作; 1：离线邮件; 2：请求回复; 3：联盟互动; 4：跨服战 </param>
    /// <param name="content"></param>
    public void Receive(ulong srcId, ulong dstId, byte type, string content)
    {
        // The incoming message is only logged at error level; none of the parameters are used in
        // any other way.
        Debug.LogError("Receive>>>type:" + type + ", content:" + content);

    }

}
