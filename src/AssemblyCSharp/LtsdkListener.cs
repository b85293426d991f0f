/*
 * Holds the action codes 1 to 21 that the publisher SDK reports. They are grouped by operation:
 * init, login, logout, pay, quit, extension calls and platform account switch, mostly in success,
 * fail and cancel runs.
 */
namespace AssemblyCSharp
{
    /// <summary>
    /// The result codes the publisher SDK reports; SDK maps each to its Deal_Code_ method by name.
    /// </summary>
    public class LtsdkListener
    {
        public const int ACTION_INIT_SUCCESS = 1;
        public const int ACTION_INIT_FAIL = 2;
        public const int ACTION_LOGIN_SUCCESS = 3;
        public const int ACTION_LOGIN_FAIL = 4;
        public const int ACTION_LOGIN_CANCEL = 5;
        /// <summary>
        /// Logout has only success and fail; it has no cancel code.
        /// </summary>
        public const int ACTION_LOGOUT_SUCCESS = 6;
        public const int ACTION_LOGOUT_FAIL = 7;
        public const int ACTION_PAY_SUCCESS = 8;
        public const int ACTION_PAY_FAIL = 9;
        public const int ACTION_PAY_CANCEL = 10;
        /// <summary>
        /// Pay has a fourth code after success, fail and cancel.
        /// </summary>
        public const int ACTION_PAY_NOW = 11;
        public const int ACTION_QUIT_SUCCESS = 12;
        public const int ACTION_QUIT_FAIL = 13;
        public const int ACTION_QUIT_CANCEL = 14;
        /// <summary>
        /// Quit also has a fourth code, after its cancel.
        /// </summary>
        public const int ACTION_QUIT_CUSTOM = 15;
        public const int ACTION_EXT_SUCCESS = 16;
        public const int ACTION_EXT_FAIL = 17;
        public const int ACTION_EXT_CANCEL = 18;
        public const int ACTION_PLATFORMACCOUNTSWITCH_SUCCESS = 19;
        public const int ACTION_PLATFORMACCOUNTSWITCH_FAIL = 20;
        /// <summary>
        /// The highest code.
        /// </summary>
        public const int ACTION_PLATFORMACCOUNTSWITCH_CANCEL = 21;
    }
}
