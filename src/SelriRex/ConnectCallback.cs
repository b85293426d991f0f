/*
 * Pairs an Action with a user object, so Invoke can pass that object along with the connector
 * supplied at call time.
 */
using System;

namespace SelriRex {
    public sealed class ConnectCallback {
        public ConnectCallback(Action<SocketConnector, object> callback, object userdata) {
            mCallback = callback;
            mUserdata = userdata;
        }

        public void Invoke(SocketConnector connector) {
            mCallback.Invoke(connector, mUserdata);
        }

        public Action<SocketConnector, object> mCallback;
        public object mUserdata;
    }
}
