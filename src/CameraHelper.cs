/*
 * Drives the main orthographic camera's zoom and pan from mouse scrolls, pinches and swipes. Zoom
 * always goes through OrthographicSize, whose setter clamps to the hard zoom limits. LateUpdate
 * eases the zoom back inside the soft limits whenever fewer than two touches are down. Every move
 * goes through Pan, which keeps the visible area inside ±CAMERA_MAX_PAN_X/Y. A swipe stores a
 * world-space velocity, and LateUpdate keeps panning by it with damping once no touches remain.
 * That velocity is the only state the class holds; everything else is read from Camera.main.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CameraHelper
{
	public CameraHelper()
	{
		OrthographicSize = GlobalVars.CAMERA_SOFT_CLOSE_ZOOM;
	}

    public void LateUpdate(float deltaTime)
    {
        if (UnityEngine.Camera.main != null)
        {
            // Two or more touches means a pinch is under way, so the easing back to the soft
            // limits waits until it ends.
            if (OrthographicSize < GlobalVars.CAMERA_SOFT_CLOSE_ZOOM && GestureObserver.Instance.Count < 2)
            {
                OrthographicSize += GlobalVars.CAMERA_ZOOM_RETREAT_SPEED * deltaTime;
            }

            if (OrthographicSize > GlobalVars.CAMERA_SOFT_FAR_ZOOM && GestureObserver.Instance.Count < 2)
            {
                OrthographicSize -= GlobalVars.CAMERA_ZOOM_ADVANCE_SPEED * deltaTime;
            }

            if (GestureObserver.Instance.Count == 0)
            {
                // This is momentum after a swipe: the velocity is scaled by the dampening factor
                // every frame, so a factor of 0.9 roughly halves it in seven frames (0.9^7 ≈
                // 0.48).
                m_velocity = m_velocity * GlobalVars.MUTABLE_CAMERA_DAMPENING_FACTOR;
                Pan(m_velocity * Time.deltaTime);
            }

            if (WinMgr.GetInstance().IsLoadingWinActive())
            {
                // The OrthographicSize setter clamps 1000 to CAMERA_HARD_FAR_ZOOM, so this zooms
                // fully out while the loading window shows.
                OrthographicSize = 1000f;
            }
        }
    }

    public void OnMouseScrolled(float delta)
    {
        // A delta of 0.1 gives size × 0.9, which zooms in; a negative delta grows the size and
        // zooms out.
        OrthographicSize *= (1.0f - delta);

        //if we scroll through fog pan so it lines up nicer
        Pan(Vector3.zero);
    }

    public void OnPinch(Gesture gesture)
    {
        // Only finite pinch factors between 0.5 and 1.5 are applied, which drops jumpy
        // single-frame readings.
        if (!float.IsNaN(gesture.DeltaPinch) && !float.IsInfinity(gesture.DeltaPinch) && Mathf.Abs(1.0f - gesture.DeltaPinch) <= 0.5f)
        {
            Camera mainCam = UnityEngine.Camera.main;

            // The world points under each finger are recorded before zooming, so the drift of
            // those points after scaling can be panned back out and the zoom stays anchored under
            // the fingers.
            Dictionary<IInput, Vector3> oldInputPositions = new Dictionary<IInput, Vector3>();

            foreach (IInput input in gesture.Inputs)
            {
                oldInputPositions[input] = mainCam.ScreenToWorldPoint((Vector3)input.Position);
            }

            // With a soft close zoom of 5 and a size of 10, Scale is 2; a DeltaPinch of 0.9 makes
            // it 1.8, so the size becomes 9.
            Scale *= gesture.DeltaPinch;

            Vector3 averagePanDelta = Vector3.zero;

            foreach (IInput input in gesture.Inputs)
            {
                Vector3 origional = oldInputPositions[input];
                Vector3 current = mainCam.ScreenToWorldPoint((Vector3)input.Position);

                averagePanDelta += (current - origional);
            }

            // The summed drift is divided by the observer's current touch count, not by the number
            // of gesture inputs.
            averagePanDelta /= GestureObserver.Instance.Count;

            Pan(-averagePanDelta);
        }
    }

    public void OnSwipe(Gesture gesture)
    {
        Vector3 prevPos = new Vector3(gesture.Position.x - gesture.DeltaSwipe.x, gesture.Position.y - gesture.DeltaSwipe.y, 0.0f); 
        Vector3 curPos = new Vector3(gesture.Position.x, gesture.Position.y);

        // The result is negated so the world moves with the finger rather than against it.
        Vector3 panDelta = -1.0f * (UnityEngine.Camera.main.ScreenToWorldPoint(curPos) - UnityEngine.Camera.main.ScreenToWorldPoint(prevPos));

        // Stored in world units per second so that LateUpdate can keep panning after the touch
        // lifts.
        m_velocity = panDelta / Time.deltaTime;

        Pan(panDelta);
    }

    public void Pan(Vector3 delta)
    {
        Camera cam = UnityEngine.Camera.main;
        // The camera is moved first so that the screen-edge probes below measure the new view.
        Vector3 positionInWorldSpace = UnityEngine.Camera.main.transform.position + delta;
        UnityEngine.Camera.main.transform.position = positionInWorldSpace;

        // With a limit of 10 and a right edge at 12, x drops by 2; on the left, an edge at -12
        // gives pt2 + 10 = -2, so x rises by 2.
        float pt1 = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth, 0.0f, 0.0f)).x;
        if (pt1 > GlobalVars.CAMERA_MAX_PAN_X)
        {
            positionInWorldSpace.x -= (pt1 - GlobalVars.CAMERA_MAX_PAN_X);
        }

        float pt2 = cam.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f)).x;
        if (pt2 < -GlobalVars.CAMERA_MAX_PAN_X)
        {
            positionInWorldSpace.x -= pt2 + GlobalVars.CAMERA_MAX_PAN_X;
        }

        float pt3 = cam.ScreenToWorldPoint(new Vector3(0.0f, cam.pixelHeight, 0.0f)).y;
        if (pt3 > GlobalVars.CAMERA_MAX_PAN_Y)
        {
            positionInWorldSpace.y -= (pt3 - GlobalVars.CAMERA_MAX_PAN_Y);
        }

        float pt4 = cam.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f)).y;
        if (pt4 < -GlobalVars.CAMERA_MAX_PAN_Y)
        {
            positionInWorldSpace.y -= pt4 + GlobalVars.CAMERA_MAX_PAN_Y;
        }

        UnityEngine.Camera.main.transform.position = positionInWorldSpace;
    }

    public static float OrthographicSize
    {
        get
        {
            return UnityEngine.Camera.main.orthographicSize;
        }
        set
        {
            UnityEngine.Camera.main.orthographicSize = Mathf.Clamp(value, GlobalVars.CAMERA_HARD_CLOSE_ZOOM, GlobalVars.CAMERA_HARD_FAR_ZOOM);
        }
    }

    public static Vector2 Position
    {
        get
        {
            return UnityEngine.Camera.main.transform.position;
        }
    }

    /// <summary>
    /// This is the camera size relative to CAMERA_SOFT_CLOSE_ZOOM, so 1 means the soft close zoom.
    /// </summary>
    float Scale
    {
        get
        {
            return OrthographicSize / GlobalVars.CAMERA_SOFT_CLOSE_ZOOM;
        }
        set
        {
            OrthographicSize = value * GlobalVars.CAMERA_SOFT_CLOSE_ZOOM;
        }
    }

    private Vector3 m_velocity = new Vector3();
}
