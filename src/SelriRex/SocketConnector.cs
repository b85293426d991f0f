/*
 * Connect registers the callback, clears the done flag and asks the bound socket to connect. The
 * socket's completion only stores the result text and sets the flag, so callbacks run from Update
 * on the thread that calls it, or straight away when the connect is blocking. Update also drains
 * every queued frame, parses each one as a Message and dispatches those that carry message data.
 * BindSocket supplies the socket that Connect, SendNetMessage and Update act on.
 */
using System;
using System.Collections.Generic;

namespace SelriRex {
    /// <summary>
    /// Drives one bound NetSocket from the game loop: Update reports a finished connect to the
    /// registered callbacks and hands received messages to the MessageDispatcher, on the main
    /// thread.
    /// </summary>
    public class SocketConnector {
        private readonly List<ConnectCallback> mConnectCallbacks = new List<ConnectCallback>();
        private NetSocket mSocket;
        /// <summary>
        /// Marked volatile because an asynchronous connect sets it from a socket thread while
        /// Update reads it; mConnectResult is written before the flag is set.
        /// </summary>
        private volatile bool mConnectDone;
        private string mConnectResult;

        public bool UsingAsync { get; set; }

        public void BindSocket(NetSocket socket) {
            // Binding a socket closes any socket bound before it.
            Disconnect();
            mSocket = socket;
        }

        public void UnRegisterAllConnectCallback() {
            mConnectCallbacks.Clear();
        }

        /// <summary>
        /// callback gets the result text: "connected" or the error.
        /// </summary>
        public void Connect(Action<object> callback) {
            // Callbacks pile up across calls until UnRegisterAllConnectCallback clears them, so a
            // later connect also reports to every callback registered earlier.
            mConnectCallbacks.Add(new ConnectCallback(OnConnectCallback, callback));
            mConnectDone = false;
            mSocket.Connect(UsingAsync, OnConnected);
            if (!UsingAsync) {
                Update();
            }
        }

        private static void OnConnectCallback(SocketConnector connector, object userdata) {
            ((Action<object>)userdata)(connector.mConnectResult);
        }

        private void OnConnected(string error) {
            mConnectResult = error ?? "connected";
            mConnectDone = true;
        }

        public bool IsConnected() {
            return mSocket != null && mSocket.IsConnected;
        }

        public void Disconnect() {
            if (mSocket != null) {
                mSocket.Close();
            }
        }

        public void SendNetMessage(IMessage msg) {
            if (!IsConnected()) {
                UnityEngine.Debug.Log("net>>not connected, message dropped");
                return;
            }
            try {
                mSocket.Send(msg.Serialize());
            }
            catch (System.IO.IOException e) {
                UnityEngine.Debug.Log("net>>send failed: " + e.Message);
                Disconnect();
            }
        }

        public void Update() {
            if (mConnectDone) {
                mConnectDone = false;
                // Looping over a copy lets a callback add or clear callbacks without breaking the
                // loop.
                foreach (ConnectCallback callback in mConnectCallbacks.ToArray()) {
                    callback.Invoke(this);
                }
            }
            byte[] body;
            while (mSocket != null && mSocket.TryReceive(out body)) {
                Message msg = new Message().Deserialize(body, 0, body.Length);
                if (msg.GetMessageData() != null) {
                    MessageDispatcher.Instance.Dispatch(msg);
                }
            }
        }
    }
}
