/*
 * Connect opens a TcpClient either blocking or with BeginConnect, and both paths end in
 * OnConnected. On success it marks the link open and starts a background reader thread; on failure
 * it closes the client. Either way it then calls onDone. The reader parses length-prefixed frames
 * and enqueues their bodies under a lock on the queue, and TryReceive dequeues under the same lock
 * from the caller's thread. Send writes frames on the calling thread, and Close drops the client,
 * which makes a pending read fail inside the reader's catch clauses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace SelriRex {
    /// <summary>
    /// A TCP link to one host and port. Each message travels as a 4-byte big-endian length
    /// followed by that many bytes; received messages wait in a queue until taken.
    /// </summary>
    public class NetSocket {
        private readonly string mHost;
        private readonly int mPort;
        private readonly Queue<byte[]> mReceived = new Queue<byte[]>();
        private TcpClient mClient;
        private bool mConnecting;
        /// <summary>
        /// Marked volatile because the reader thread clears it while other threads read it through
        /// IsConnected.
        /// </summary>
        private volatile bool mOpen;

        public NetSocket(string host, int port) {
            mHost = host;
            mPort = port;
        }

        public bool IsConnected {
            get { return mOpen; }
        }

        /// <summary>
        /// onDone gets null on success or the error text. An asynchronous connect reports from a
        /// socket thread.
        /// </summary>
        public void Connect(bool async, Action<string> onDone) {
            // mConnecting is cleared only in OnConnected, so a second Connect made before the
            // first one reports throws.
            if (mConnecting) {
                throw new SocketConnectionException(SocketConnectionException.CONNECTING);
            }
            if (IsConnected) {
                throw new SocketConnectionException(SocketConnectionException.ALREADY_CONNECTED);
            }
            mConnecting = true;
            TcpClient client = new TcpClient();
            client.NoDelay = true;
            mClient = client;
            if (!async) {
                string error = null;
                try {
                    client.Connect(mHost, mPort);
                }
                catch (Exception e) {
                    error = e.Message;
                }
                OnConnected(client, error, onDone);
                return;
            }
            try {
                // The client and the callback travel in the async state, so ConnectDone can finish
                // the same client on the thread that completes the connect.
                client.BeginConnect(mHost, mPort, ConnectDone, new SocketAsyncState(client, onDone));
            }
            catch (Exception e) {
                OnConnected(client, e.Message, onDone);
            }
        }

        private void ConnectDone(IAsyncResult result) {
            SocketAsyncState state = (SocketAsyncState)result.AsyncState;
            string error = null;
            try {
                state.mTcpClient.EndConnect(result);
            }
            catch (Exception e) {
                error = e.Message;
            }
            OnConnected(state.mTcpClient, error, (Action<string>)state.mUserdata);
        }

        private void OnConnected(TcpClient client, string error, Action<string> onDone) {
            mConnecting = false;
            if (error == null) {
                mOpen = true;
                // The reader is handed this client instead of reading mClient, so it stays on its
                // own connection even if mClient changes.
                Thread reader = new Thread(() => ReceiveLoop(client));
                reader.IsBackground = true;
                reader.Start();
            }
            else {
                client.Close();
            }
            onDone(error);
        }

        public void Send(byte[] body) {
            byte[] frame = new byte[4 + body.Length];
            // The length is written big-endian by hand: a 300-byte body gives the header bytes 00
            // 00 01 2C.
            frame[0] = (byte)(body.Length >> 24);
            frame[1] = (byte)(body.Length >> 16);
            frame[2] = (byte)(body.Length >> 8);
            frame[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            mClient.GetStream().Write(frame, 0, frame.Length);
        }

        public bool TryReceive(out byte[] body) {
            lock (mReceived) {
                body = mReceived.Count > 0 ? mReceived.Dequeue() : null;
            }
            return body != null;
        }

        public void Close() {
            mOpen = false;
            TcpClient client = mClient;
            mClient = null;
            if (client != null) {
                client.Close();
            }
        }

        private void ReceiveLoop(TcpClient client) {
            try {
                NetworkStream stream = client.GetStream();
                byte[] header = new byte[4];
                while (ReadFully(stream, header)) {
                    // Rebuilds the length from the header in the same big-endian order that Send
                    // uses.
                    int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    byte[] body = new byte[length];
                    if (!ReadFully(stream, body)) {
                        break;
                    }
                    lock (mReceived) {
                        mReceived.Enqueue(body);
                    }
                }
            }
            catch (IOException) {
            }
            catch (ObjectDisposedException) {
            }
            // Only the reader of the current client clears mOpen, so a reader left from a replaced
            // client does not mark the newer link closed.
            if (client == mClient) {
                mOpen = false;
            }
            client.Close();
        }

        private static bool ReadFully(NetworkStream stream, byte[] buffer) {
            int read = 0;
            while (read < buffer.Length) {
                int n = stream.Read(buffer, read, buffer.Length - read);
                // A read of 0 means the peer closed the connection, and returning false ends the
                // loop without an exception.
                if (n <= 0) {
                    return false;
                }
                read += n;
            }
            return true;
        }
    }
}
