using UnityEngine;
using System;
using WELTEREN.Common.Singleton;

public class PurchaseCallback
{
	public Action<string> onSuccess;
    public Action<bool> onFail;
}
