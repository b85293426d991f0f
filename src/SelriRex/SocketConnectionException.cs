/*
 * Exception for connection-state errors. Its two static strings provide the messages for an
 * already-connected socket and for a connection attempt still in progress.
 */
using System;

namespace SelriRex {
    /// <summary>
    /// It has no access modifier, so it is internal to its assembly.
    /// </summary>
    class SocketConnectionException : ApplicationException {
        public static readonly string ALREADY_CONNECTED = "Socket is already connected to remote";
        public static readonly string CONNECTING = "Socket is currently trying to connect to remote";

        public SocketConnectionException(string message)
            : base(message) {
        }

        /// <summary>
        /// The override just returns the base text passed to the constructor.
        /// </summary>
        public override string Message {
            get {
                return base.Message;
            }
        }
    }
}
