/*
 * Empty configuration type for gates; it holds no fields or settings.
 */
using UnityEngine;

public class GateHelperConfig{
	public GateHelperConfig ()
	{
	}
}
