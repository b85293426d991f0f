using UnityEngine;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using Cyletix.NTS.Event;

public partial class ServerNXMREST : MonoBehaviour
{
}
