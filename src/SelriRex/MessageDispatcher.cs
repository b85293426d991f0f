/*
 * A lazily created singleton that keeps one multicast MessageHandler delegate. Dispatch calls
 * every registered handler, in registration order, for each Message it is given.
 */
namespace SelriRex {
    public class MessageDispatcher {

        private static MessageDispatcher mInstance = null;
        public static MessageDispatcher Instance {
            get {
                if(mInstance == null) {
                    mInstance = new MessageDispatcher();
                }
                return mInstance;
            }
        }

        public MessageDispatcher() {
        }

        /// <summary>
        /// Registering the same handler twice makes it run twice for each message.
        /// </summary>
        public void RegisterHandler(MessageHandler handler) {
            if(mHandler == null) {
                mHandler = handler;
            }
            else {
                mHandler += handler;
            }
        }

        /// <summary>
        /// Removes the most recently added copy of the handler. Once every handler is removed,
        /// mHandler becomes null and Dispatch does nothing.
        /// </summary>
        public void UnregisterHandler(MessageHandler handler) {
            if(mHandler != null) {
                mHandler -= handler;
            }
        }

        public void Dispatch(Message msg) {
            if(mHandler != null) {
                mHandler(msg);
            }
        }

        private MessageHandler mHandler;
    }
}
