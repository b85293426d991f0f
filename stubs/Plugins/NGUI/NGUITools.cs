// Stands in for NGUI's NGUITools: adding, activating, finding and destroying UI objects.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Plain text store; there is no system clipboard here.</summary>
    public static string clipboard = string.Empty;

    /// <summary>Instantiates the prefab under the parent with an identity local transform and the parent's layer.</summary>
    public static GameObject AddChild(this GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        return AddExistingChild(parent, go);
    }

    /// <summary>Moves the object under the parent with an identity local transform and the parent's layer.</summary>
    public static GameObject AddExistingChild(GameObject parent, GameObject go)
    {
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void SetActive(GameObject go, bool state)
    {
        SetActive(go, state, true);
    }

    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>The component on the object or its nearest ancestor.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    /// <summary>The object's widget depth within its panel's depth; without a widget on it, the deepest widget below it.</summary>
    public static int CalculateRaycastDepth(GameObject go)
    {
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null)
        {
            return w.raycastDepth;
        }
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0)
        {
            return 0;
        }
        int depth = int.MinValue;
        foreach (UIWidget child in widgets)
        {
            if (child.enabled)
            {
                depth = Mathf.Max(depth, child.raycastDepth);
            }
        }
        return depth;
    }

    /// <summary>Destroys at the end of the frame like Object.Destroy, but a GameObject leaves its parent at once.</summary>
    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
        }
        Object.Destroy(obj);
    }

    public static void DestroyImmediate(Object obj)
    {
        if (obj != null)
        {
            Object.DestroyImmediate(obj);
        }
    }
}
