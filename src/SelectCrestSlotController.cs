/*
 * Holds a sprite reference and an ID; Update, Init and Close do nothing.
 */
using UnityEngine;

public class SelectCrestSlotController : MonoBehaviour
{
	public UISprite frontSprite;
	public string spriteID;

	public void Update()
	{
	}

	public void Init()
	{
	}

	public void Close()
	{
	}
}
