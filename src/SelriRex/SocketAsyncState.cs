/*
 * A small holder for the TcpClient and a user object. The constructor sets both public fields, and
 * whoever later receives the state object can read or replace them.
 */
using System.Net.Sockets;

namespace SelriRex {
    /// <summary>
    /// Socket异步事件的附属数据包裹类。通过Connect，Send和Receive异步方法传入给异步事件
    /// <br></br>该类和event的函数共同组成异步调用的实际内容。
    /// </summary>
    public sealed class SocketAsyncState {
        public SocketAsyncState(TcpClient client, object data) {
            mTcpClient = client;
            mUserdata = data;
        }

        /// <summary>
        /// 客户端套接字
        /// </summary>
        public TcpClient mTcpClient;

        /// <summary>
        /// 附属数据
        /// </summary>
        public object mUserdata;
    }
}
