/*
 * Unity component whose Start and Update callbacks hold no code.
 */
using UnityEngine;
using System.Timers;

public class BattleCoroutines : MonoBehaviour
{

	private void Start()
	{
    }
	private void Update()
	{
    }

}
