/*
 * Holds a tileset name for save and load. GetSaveObject writes the name under the key m_tileset,
 * and LoadObject reads it back and applies it at once through Main.ChangeTileset. SetTileset only
 * records the name and does not apply it.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;
public class TilesetHelper : IHelper
{
	private string m_tileset;

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor = null;
	public TilesetHelper(EntityController ec)
	{

		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor(this, ec);
			return;
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate138 __Hitfix0_GetSaveObject = null;
	public object GetSaveObject()
	{
		if (__Hitfix0_GetSaveObject != null)
		{
			return __Hitfix0_GetSaveObject(this);
		}

		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["m_tileset"] = m_tileset;
			return dictionary;
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_LoadObject = null;
	public void LoadObject(object obj)
	{
		if (__Hitfix0_LoadObject != null)
		{
			__Hitfix0_LoadObject(this, obj);
			return;
		}

		// Expects the dictionary shape that GetSaveObject writes.
		Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
		m_tileset = (string)dictionary["m_tileset"];
		Main.GetInstance().ChangeTileset(m_tileset);
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_SetTileset = null;
	public void SetTileset(string tileset)
	{
		if (__Hitfix0_SetTileset != null)
		{
			__Hitfix0_SetTileset(this, tileset);
			return;
		}

		m_tileset = tileset;
	}
}
