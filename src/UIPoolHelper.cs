/*
 * Keeps pools of inactive GameObjects keyed by the prefab they came from. Returning an object
 * deactivates it, moves it under this helper's transform and appends it to the list for its key,
 * either at once or after a delay run as a coroutine on this helper.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UIPoolHelper:MonoBehaviour
{
    /// <summary>
    /// Static, so every helper instance and UIPoolMgr share the same pools.
    /// </summary>
    public static Dictionary<GameObject, List<GameObject>> s_dictPoor = new Dictionary<GameObject, List<GameObject>>();

    public void DestroyObject(GameObject obj, GameObject key, float duration)
    {
        StartCoroutine(DestroyObjectDelay(obj, key, duration));
    }
    IEnumerator DestroyObjectDelay(GameObject obj, GameObject key, float duration)
    {
        yield return new WaitForSeconds(duration);
        DestroyObject(obj, key);
    }
    public void DestroyObject(GameObject obj,GameObject key)
    {
        if (obj != null)
        {
            obj.SetActive(false);
            obj.transform.SetParent(this.transform);
            getListPoor(key).Add(obj);
        }
        
    }
    public static List<GameObject> getListPoor(GameObject key)
    {
        if(!s_dictPoor.ContainsKey(key))
        {
            s_dictPoor.Add(key, new List<GameObject>());
        }
        return s_dictPoor[key];
    }
}
