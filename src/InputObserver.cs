/*
 * Each frame decides whether fingers and mouse should be read, updates those that should, and only
 * then runs gesture observation with the same flags, so gestures are built from this frame's
 * inputs.
 */
using UnityEngine;

/// <summary>
/// Input observer.
/// </summary>
public class InputObserver : MonoBehaviour {
    [SerializeField]
    private Texture m_simulatedMoueTexture;

    /// <summary>
    /// Update this instance once per frame.
    /// </summary>
    void Update() {
        float deltaTime = Time.deltaTime;
        FingerObserver fingerObserver = FingerObserver.Instance;
        MouseObserver mouseObserver = MouseObserver.Instance;
        bool shouldObserveFingers = fingerObserver.ShouldObserve(deltaTime);
        bool shouldObserveMouse = mouseObserver.ShouldObserve(deltaTime);
        
        if (shouldObserveFingers) {
            fingerObserver.Observe(deltaTime);
        }

        if (shouldObserveMouse) {
            mouseObserver.Observe(deltaTime);
        }

        // Finger gestures take precedence; mouse gestures are observed only when fingers are not.
        GestureObserver.Instance.ObserveGestures(
            Time.deltaTime,
            shouldObserveFingers,
            shouldObserveMouse);
    }
}
