using UnityEngine;

public class Display : MonoBehaviour
{
}
