/*
 * Holds socket options: send and receive timeouts, the no-delay flag and the two buffer sizes. The
 * constructor sets them once, and they are read through public fields.
 */
namespace SelriRex {
    public class NetSocketSetting {
        public NetSocketSetting(int sendTimeOut, int recvTimeOut, bool noDelay, int recvBufSize, int sendBufSize) {
            mSendTimeOut = sendTimeOut;
            mRecvTimeOut = recvTimeOut;
            mIsNoDelay = noDelay;
            mRecvBufSize = recvBufSize;
            mSendBufSize = sendBufSize;
        }

        public int mSendTimeOut;
        public int mRecvTimeOut;
        public bool mIsNoDelay;
        public int mRecvBufSize;
        public int mSendBufSize;
    }
}
