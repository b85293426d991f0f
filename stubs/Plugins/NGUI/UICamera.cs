// Stands in for NGUI's UICamera: no raycasting here; Notify delivers an event message (OnClick, OnPress, OnDrag ...) to an object as a touch would.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ControlScheme
    {
        Mouse,
        Controller,
    }

    /// <summary>The touch being processed: the object it pressed and the one it drags.</summary>
    public class MouseOrTouch
    {
        public GameObject pressed;
        public GameObject dragged;
    }

    public static ControlScheme currentScheme = ControlScheme.Mouse;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static GameObject hoveredObject;

    private static List<UICamera> s_Cameras = new List<UICamera>();

    /// <summary>The camera of the first enabled UICamera.</summary>
    public static Camera mainCamera
    {
        get { return s_Cameras.Count > 0 ? s_Cameras[0].GetComponent<Camera>() : null; }
    }

    private void OnEnable()
    {
        s_Cameras.Add(this);
    }

    private void OnDisable()
    {
        s_Cameras.Remove(this);
    }

    public static bool IsPressed(GameObject go)
    {
        return go != null && currentTouch.pressed == go;
    }

    /// <summary>Sends the event to every component of the object; a press is remembered until its release is sent.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }
        bool isPress = funcName == "OnPress" && obj is bool;
        if (isPress && (bool)obj)
        {
            currentTouch.pressed = go;
        }
        if (funcName == "OnHover" && obj is bool)
        {
            hoveredObject = (bool)obj ? go : null;
        }
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        if (isPress && !(bool)obj && currentTouch.pressed == go)
        {
            currentTouch.pressed = null;
            currentTouch.dragged = null;
        }
    }
}
