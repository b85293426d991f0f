/*
 * Drives a map camera through its transform, where z is zoom and x and y are panning. Scroll,
 * pinch and UpdateZoom scale z and clamp it between WW_CAMERA_MAX_ZOOM_OUT and
 * WW_CAMERA_MAX_ZOOM_IN. Swipes pan by the world distance under the finger and store a velocity,
 * which LateUpdate keeps applying and decaying while no gesture is active. Pan holds the view
 * inside limits scaled by the current zoom.
 */
using UnityEngine;

public class WWCameraHelper {
	/// <summary>
	/// World units per second from the last swipe; it is decayed and applied each LateUpdate while
	/// no gesture is active.
	/// </summary>
	Vector3 m_velocity;

	public WWCameraHelper() {
	}

	public void LateUpdate( float deltaTime ) {
		Camera cameraRef = Main.GetInstance().wwCamera.camera;

		if( cameraRef != null ) {
			// Re-clamps z every frame, so any move past a zoom limit is undone.
			if( cameraRef.transform.position.z > GlobalVars.WW_CAMERA_MAX_ZOOM_IN ) {
				cameraRef.transform.position = new Vector3( cameraRef.transform.position.x, cameraRef.transform.position.y, GlobalVars.WW_CAMERA_MAX_ZOOM_IN );
			}
			if( cameraRef.transform.position.z < GlobalVars.WW_CAMERA_MAX_ZOOM_OUT ) {
				cameraRef.transform.position = new Vector3( cameraRef.transform.position.x, cameraRef.transform.position.y, GlobalVars.WW_CAMERA_MAX_ZOOM_OUT );
			}

			if( GestureObserver.Instance.Count == 0 ) {
				// Each frame multiplies the velocity by the dampening factor, e.g. a factor of 0.9
				// leaves about 35% after 10 frames.
				m_velocity = m_velocity * GlobalVars.MUTABLE_CAMERA_DAMPENING_FACTOR;
				Pan( m_velocity * Time.deltaTime );
			}
		}
	}
	public void OnMouseScrolled( float delta ) {
		Camera cameraRef = Main.GetInstance().wwCamera.camera;

		Vector3 currentPosition = cameraRef.transform.position;
		// Scales z by 1 - delta before clamping, e.g. z of -10 with delta 0.1 becomes -9.
		Vector3 desiredPosition = new Vector3( currentPosition.x, currentPosition.y, currentPosition.z * ( 1 - delta ) );
		if( desiredPosition.z > GlobalVars.WW_CAMERA_MAX_ZOOM_IN ) {
			desiredPosition.z = GlobalVars.WW_CAMERA_MAX_ZOOM_IN;
		}
		if( desiredPosition.z < GlobalVars.WW_CAMERA_MAX_ZOOM_OUT ) {
			desiredPosition.z = GlobalVars.WW_CAMERA_MAX_ZOOM_OUT;
		}
		cameraRef.transform.position = desiredPosition;

		// force position to be clamped
		Pan( Vector3.zero );
	}
	public void OnPinch( Gesture gesture ) {
		if( !float.IsNaN( gesture.DeltaPinch ) && !float.IsInfinity( gesture.DeltaPinch ) ) {
			// Ignores ratios further than 0.5 from 1, so one pinch step changes z by at most half.
			if( Mathf.Abs( 1 - gesture.DeltaPinch ) <= 0.5f ) {
				Camera cameraRef = Main.GetInstance().wwCamera.camera;

				Vector3 currentPosition = cameraRef.transform.position;
				Vector3 desiredPosition = new Vector3( currentPosition.x, currentPosition.y, currentPosition.z * gesture.DeltaPinch );
				if( desiredPosition.z > GlobalVars.WW_CAMERA_MAX_ZOOM_IN ) {
					desiredPosition.z = GlobalVars.WW_CAMERA_MAX_ZOOM_IN;
				}
				if( desiredPosition.z < GlobalVars.WW_CAMERA_MAX_ZOOM_OUT ) {
					desiredPosition.z = GlobalVars.WW_CAMERA_MAX_ZOOM_OUT;
				}
				cameraRef.transform.position = desiredPosition;
			}
		}
	}
	public void OnSwipe( Gesture gesture ) {
		Camera cameraRef = Main.GetInstance().wwCamera.camera;

		Vector3 previousScreenPosition = new Vector3( gesture.Position.x - gesture.DeltaSwipe.x, gesture.Position.y - gesture.DeltaSwipe.y, cameraRef.transform.position.z );
		Vector3 curScreenPosition = new Vector3( gesture.Position.x, gesture.Position.y, cameraRef.transform.position.z );

		// Both points are unprojected with the camera's z as depth, and their difference is the
		// world-space pan.
		Vector3 delta = ( cameraRef.ScreenToWorldPoint( curScreenPosition ) - cameraRef.ScreenToWorldPoint( previousScreenPosition ) );
		// Stored as a per-second velocity so that LateUpdate can continue the motion after the
		// gesture ends.
		m_velocity = delta / Time.deltaTime;
		Pan( delta );
	}
	public void Pan( Vector3 delta ) {
		Camera cameraRef = Main.GetInstance().wwCamera.camera;

		Vector3 newPos = cameraRef.transform.position + delta;
		// The camera is moved first so that the edge points below are measured at the new
		// position.
		cameraRef.transform.position = newPos;

		// clamp the position so the camera doesn't move beyond the map
		float cameraOffsetPercentage = GlobalVars.WW_CAMERA_MAX_ZOOM_IN / cameraRef.transform.position.z;
		float maxPanX = GlobalVars.WW_CAMERA_MAX_PAN_X * cameraOffsetPercentage;
		float maxPanY = GlobalVars.WW_CAMERA_MAX_PAN_Y * cameraOffsetPercentage;

		float rightBoundary = cameraRef.ScreenToWorldPoint( new Vector3( cameraRef.pixelWidth, 0 , 0 ) ).x;
		// Each edge that passes its limit shifts newPos back by exactly the overshoot.
		if( rightBoundary > maxPanX ) {
			newPos.x -= ( rightBoundary - maxPanX );
		}
		float leftBoundary = cameraRef.ScreenToWorldPoint( new Vector3( 0.0f, 0, 0 ) ).x;
		if( leftBoundary < -maxPanX ) {
			newPos.x -= ( leftBoundary + maxPanX );
		}

		float upperBoundary = cameraRef.ScreenToWorldPoint( new Vector3( 0, cameraRef.pixelHeight, 0 ) ).y;
		if( upperBoundary > maxPanY ) {
			newPos.y -= ( upperBoundary - maxPanY );
		}
		float lowerBoundary = cameraRef.ScreenToWorldPoint( new Vector3( 0.0f, 0.0f, 0 ) ).y;
		if( lowerBoundary < -maxPanY ) {
			newPos.y -= ( lowerBoundary + maxPanY );
		}
		cameraRef.transform.position = newPos;
	}

	public void UpdateZoom( float deltaZoomAmount ) {
		Camera cameraRef = Main.GetInstance().wwCamera.camera;

		Vector3 currentPosition = cameraRef.transform.position;
		Vector3 desiredPosition = new Vector3( currentPosition.x, currentPosition.y, currentPosition.z * deltaZoomAmount );
		if( desiredPosition.z > GlobalVars.WW_CAMERA_MAX_ZOOM_IN ) {
			desiredPosition.z = GlobalVars.WW_CAMERA_MAX_ZOOM_IN;
		}
		if( desiredPosition.z < GlobalVars.WW_CAMERA_MAX_ZOOM_OUT ) {
			desiredPosition.z = GlobalVars.WW_CAMERA_MAX_ZOOM_OUT;
		}
		cameraRef.transform.position = desiredPosition;
	}

	public static Vector2 Position {
		get {
			// The Vector3 position converts implicitly to Vector2, dropping z.
			return Main.GetInstance().wwCamera.camera.transform.position;
		}
	}
}
