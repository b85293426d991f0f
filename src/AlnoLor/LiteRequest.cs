/*
 * Sends a socket command whose arguments are described by a format string. The static Send checks
 * the connection and builds the request. Serialize writes the base header and then walks the
 * format, writing argument i as letter i says.
 */
using System;
using SelriRex;

namespace AlnoLor
{
    /// <summary>
    /// A socket command with its arguments written after the header by format letters: b a byte,
    /// w a string, l a 64-bit integer.
    /// </summary>
    public class LiteRequest : RequestStless
    {
        private readonly uint mCmd;
        private readonly string mFormat;
        private readonly object[] mArgs;

        private LiteRequest(uint cmd, string format, object[] args)
        {
            mCmd = cmd;
            // A null format becomes empty, so only the header is written and no argument is read.
            mFormat = format ?? string.Empty;
            mArgs = args;
        }

        /// <summary>
        /// Dropped with a log line while the connector is not connected.
        /// </summary>
        public static void Send(uint cmd, string format = null, params object[] args)
        {
            SocketConnector connector = LTGame.NetworkManager.Connector;
            if (connector == null || !connector.IsConnected())
            {
                UnityEngine.Debug.Log(string.Format("net>>offline, command 0x{0:X} not sent", cmd));
                return;
            }
            // The request is built only once the connection is known to be up.
            new LiteRequest(cmd, format, args).Send(connector);
        }

        protected override void SetProtocol()
        {
            mProtocol = 1;
        }

        protected override void SetServerInstance()
        {
            mModId = sModId;
        }

        protected override void SetMessageId()
        {
            // The command number passed to Send is used directly as the message id.
            mMessageId = mCmd;
        }

        public override void Serialize(DataStream writer)
        {
            base.Serialize(writer);
            // Letters and arguments pair by index. For example, format "bw" with args (3, "hero")
            // writes byte 3 and then the string. Arguments past the end of the format are never
            // written, and fewer arguments than letters throw IndexOutOfRangeException.
            for (int i = 0; i < mFormat.Length; i++)
            {
                switch (mFormat[i])
                {
                    case 'b':
                        // Convert.ToByte throws OverflowException outside 0 to 255, so an argument
                        // of 300 fails here.
                        writer.WriteByte(Convert.ToByte(mArgs[i]));
                        break;
                    case 'w':
                        // The argument must be a string; any other type throws
                        // InvalidCastException.
                        writer.WriteString16((string)mArgs[i]);
                        break;
                    case 'l':
                        writer.WriteInt64(Convert.ToInt64(mArgs[i]));
                        break;
                    default:
                        // Throws partway through, after the arguments before the unknown letter
                        // have already gone into the writer.
                        throw new FormatException("Unknown argument format '" + mFormat[i] + "'");
                }
            }
        }
    }
}
