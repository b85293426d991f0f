using UnityEngine;

namespace AssemblyCSharp
{
    /// <summary>
    /// Gives the game the publisher SDK component that SDK added.
    /// </summary>
    public class OnlineSDKManager : MonoBehaviour
    {
        public static OnlineSDKManager instance;

        public OnlineSDK onlineSDK;

        void Awake()
        {
            instance = this;
        }
    }
}
