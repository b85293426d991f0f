using SelriRex;
using UnityEngine;

namespace LTGame
{
    /// <summary>
    /// Holds the game's socket connector and pumps it every frame.
    /// </summary>
    public class NetworkManager : MonoBehaviour
    {
        public static SocketConnector Connector { get; private set; }

        void Awake()
        {
            if (Connector == null)
            {
                Connector = new SocketConnector();
            }
        }

        void Update()
        {
            Connector.Update();
        }
    }
}
