/*
 * Holds small per-entity data records and a request model. EntityLocation.Get and
 * EntityPosition.Create each snapshot an EntityController's uniqueId and isobody position into the
 * same four values under different field names. EntityPlacementConfig pairs a tag with an x/y/z
 * offset. EntitySpeedUpFulfillmentModel carries requester and fulfiller data and hands itself to
 * the server object from Main for Save and Update. Each constructor, factory and method first
 * checks a static delegate field and, when it is set, forwards to it instead of running its own
 * body.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using time_t=System.Double;

public class EntityLocation
{
	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

	private static XLua.__Gen_Hotfix_Delegate181 __Hitfix0_Get;

	public EntityLocation()
	{
		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor.Invoke(this);
		}
	}

	public static EntityLocation Get(EntityController ec)
	{
		if (__Hitfix0_Get != null)
		{
			return __Hitfix0_Get.Invoke(ec);
		}
		// The object initializer runs after the constructor, so a constructor delegate sees
		// uniqueId and the coordinates still at zero.
		return new EntityLocation
		{
			uniqueId = ec.uniqueId,
			posX = ec.isobody.position.x,
			posY = ec.isobody.position.y,
			posZ = ec.isobody.position.z
		};
	}

	public int uniqueId;

	public float posX;

	public float posY;

	public float posZ;
}

public class EntityPlacementConfig
{
	private static XLua.__Gen_Hotfix_Delegate182 _c__Hitfix0_ctor;

	public EntityPlacementConfig(TagEnum type, float x, float y, float z)
	{
		this.type = type;
		this.xOffset = x;
		this.yOffset = y;
		this.zOffset = z;
		// Fields are assigned before the delegate check, so a delegate here receives an instance
		// that already holds the arguments.
		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor.Invoke(this, type, x, y, z);
		}
	}

	public TagEnum type;

	public float xOffset;

	public float yOffset;

	public float zOffset;
}

public class EntityPosition
{
	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

	private static XLua.__Gen_Hotfix_Delegate183 __Hitfix0_Create;

	public EntityPosition()
	{
		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor.Invoke(this);
		}
	}

	public static EntityPosition Create(EntityController ec)
	{
		if (__Hitfix0_Create != null)
		{
			return __Hitfix0_Create.Invoke(ec);
		}
		return new EntityPosition
		{
			uniqueId = ec.uniqueId,
			x = ec.isobody.position.x,
			y = ec.isobody.position.y,
			z = ec.isobody.position.z
		};
	}

	public int uniqueId;

	public float x;

	public float y;

	public float z;
}
public class EntitySpeedUpFulfillmentModel
{
	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

	private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_Save;

	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_Update;

	public EntitySpeedUpFulfillmentModel()
	{
		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor.Invoke(this);
		}
	}

	public void Save(PlayerModel pm, Action<Dictionary<string, object>> OnComplete)
	{
		if (__Hitfix0_Save != null)
		{
			__Hitfix0_Save.Invoke(this, pm, OnComplete);
			return;
		}
		// Save and Update both pass this instance and the caller's callback to the server object
		// from Main, so when OnComplete runs depends on that call.
		Main.GetInstance().GetServer().EntitySpeedUpFulfillmentSave(this, pm, OnComplete);
	}

	public void Update(Action OnComplete)
	{
		if (__Hitfix0_Update != null)
		{
			__Hitfix0_Update.Invoke(this, OnComplete);
			return;
		}
		Main.GetInstance().GetServer().EntitySpeedUpFulfillmentUpdate(this, OnComplete);
	}

	public string requestModelId;

	public int requesterId;

	public time_t requesterTime;

	public int entity;

	public int fulfillerId;

	public time_t time;

	public int processed;

	public string fulfillerName;
}
