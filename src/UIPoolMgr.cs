/*
 * Static front end over UIPoolHelper's shared pools. It lazily creates one persistent GameObject
 * carrying the helper, which owns the delayed-return coroutines and parents pooled objects.
 * Objects are handed out last-in first-out from a prefab's list, or instantiated when the list is
 * empty, and returned singly, by children, or by name match.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPoolMgr
{
    static UIPoolHelper _poolHelper;

    static Dictionary<GameObject, List<GameObject>> s_dictPoor
    {
        get
        {
            return UIPoolHelper.s_dictPoor;
        }
    }
    public static List<GameObject> getListPoor(GameObject key)
    {
        return UIPoolHelper.getListPoor(key);
    }

    static UIPoolHelper s_poolHelper
    {
        get
        {
            if (null == _poolHelper)
            {
                // Created once and kept across scene loads, so pooled objects parented under it
                // survive as well.
                GameObject gameSecirity = new GameObject("_PoolManger");
                GameObject.DontDestroyOnLoad(gameSecirity);
                _poolHelper = gameSecirity.AddComponent<UIPoolHelper>();
            }
            return _poolHelper;
        }
    }
    public static void DestroyObject(GameObject obj,GameObject key, float duration)
    {
        s_poolHelper.DestroyObject(obj, key, duration);
    }

    public static void DestroyObject(GameObject obj,GameObject key)
    {
        s_poolHelper.DestroyObject(obj, key);
    }

    public static void DestroyChildren(GameObject go ,GameObject key)
    {
        // Iterates from the last child down because each returned child is reparented away from
        // go, which would shift the indices of the ones after it.
        for (int i = go.transform.childCount - 1; i >= 0; i--)
        {
            s_poolHelper.DestroyObject(go.transform.GetChild(i).gameObject, key);
        }
    }
    public static void DestroyTargetChildren(GameObject go ,GameObject key)
    {
        for (int i = go.transform.childCount - 1; i >= 0; i--)
        {
            GameObject tmp = go.transform.GetChild(i).gameObject;

            // Children whose name contains the key's name are pooled (an instantiated copy keeps
            // the prefab name plus a suffix); others are searched recursively for matches further
            // down.
            if (tmp.name.Contains(key.name))

            {
                s_poolHelper.DestroyObject(go.transform.GetChild(i).gameObject, key);
            }
            else
            {
                DestroyTargetChildren(tmp,key);
            }
        }
    }
    public static GameObject InstantiateObject(Transform parent,GameObject obj)
    {
        GameObject go = null;
        List<GameObject> parentList = getListPoor(obj);

        // Drops entries that Unity has since destroyed (they compare equal to null) from the end
        // before taking one.
        while(parentList.Count>0 && parentList[parentList.Count-1]==null)
        {
            parentList.RemoveAt(parentList.Count - 1);
        }

        if (parentList.Count > 0)
        {
            go = parentList[parentList.Count - 1];
            parentList.RemoveAt(parentList.Count - 1);
        }
        else
        {
            go = Object.Instantiate(obj) as GameObject;
        }
        // Rotation and scale are reset but local position is left as it was.
        go.transform.SetParent(parent);
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        return go;
    }
    public static void InitPoor(GameObject obj,int number,bool isClear=false)
    {
        List<GameObject> list = getListPoor(obj);

        // Index only advances when nothing is removed, so consecutive destroyed entries are all
        // dropped.
        for (int i = 0; i < list.Count; )
        {
            if (list[i] == null)
            {
                list.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
        if(isClear)
        {
            while (list.Count > 0)
            {
                GameObject.Destroy(list[list.Count - 1]);
                list.RemoveAt(list.Count - 1);
            }
            return;
        }
        else
        {
            // Only tops the pool up: with 2 objects and number 5 it creates 3; a pool already at
            // or above number is left alone.
            for (int i = list.Count; i < number; i++)
            {
                GameObject go = Object.Instantiate(obj) as GameObject;
                go.SetActive(false);
                go.transform.SetParent(s_poolHelper.transform);
                list.Add(go);
            }
        }
    }
}
