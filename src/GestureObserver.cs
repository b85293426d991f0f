using UnityEngine;

/// <summary>
/// Single shared gesture object: every event receives the same instance, so handlers must not keep
/// it across frames because it is reset and refilled each frame.
/// </summary>
public class GestureObserver {
    public delegate void GestureEventHandler(Gesture gesture);

    private readonly Gesture m_gesture;
    private static GestureObserver s_instance;
    
    private GestureObserver() {
        m_gesture = new Gesture();
    }

    #region Event Accessors
    public static event GestureEventHandler Pinched = delegate { };
    public static event GestureEventHandler Swiped = delegate { };
    public static event GestureEventHandler Twisted = delegate { };
    #endregion

    private void ObserveGestures<T>(IInputObserver<T> inputObserver) where T: IInput {
        // Kept as a float so the averages below divide without integer truncation.
        float observeCnt = inputObserver.Count;
        
        if (observeCnt == 0) {
            return;
        }

        // Pinch and twist need at least two inputs; a single input only produces a swipe.
        bool shouldObservePinch = observeCnt > 1f;
        
        foreach (IInput input in inputObserver) {
            // compute the positions for the gesture
            m_gesture.Position += input.Position;
            m_gesture.DeltaSwipe += input.DeltaPosition;
            
            // compute the pinches for the gesture
            if (!shouldObservePinch) {
                continue;
            }
            
            // Each ordered pair is visited twice, so with n inputs the sum holds n*(n-1) distance
            // ratios.
            foreach (IInput input2 in inputObserver) {
                if (input.Id == input2.Id) {
                    // Skips comparing an input with itself, which would give a ratio of exactly
                    // one and a zero distance.
                    continue;
                }
                
                float temp1 = Vector2.Distance(input.Position, input2.Position);
                float temp2 = Vector2.Distance(
                    input.Position - input.DeltaPosition,
                    input2.Position - input2.DeltaPosition);
                // Ratio of current to previous distance; if two inputs shared a position last
                // frame the previous distance is zero and the ratio becomes infinite or NaN.
                m_gesture.DeltaPinch += temp1 / temp2;
            }
        }

        // cleanup pinch
        m_gesture.Inputs = inputObserver.Inputs;
        m_gesture.Position = m_gesture.Position / observeCnt;
        m_gesture.DeltaSwipe = m_gesture.DeltaSwipe / observeCnt;
        // Example with two inputs whose spacing doubles: the sum is 2+2=4, so DeltaPinch = 2 - 4/2
        // = 0; with unchanged spacing it is 2 - 2/2 = 1.
        m_gesture.DeltaPinch = 2f - m_gesture.DeltaPinch / (observeCnt * (observeCnt - 1f));

        // Swipe fires for any non-empty observer; pinch and twist only fire when two or more
        // inputs are present.
        Swiped(m_gesture);
        if (!shouldObservePinch) {
            return;
        }
        
        Pinched(m_gesture);
        Twisted(m_gesture);
    }
    
    /// <summary>
    /// Observes the inputs the application. Since gestures come from inputs
    /// this process has to happen after all inputs are processed.
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    /// <param name="shouldObserveFingerGestures">If set to <c>true</c>
    /// this method will observe finger gestures.</param>
    /// <param name="shouldObserveMouseGestures">If set to <c>true</c>
    /// this method will observe mouse gestures.</param>
    public void ObserveGestures(
        float deltaTime,
        bool shouldObserveFingerGestures,
        bool shouldObserveMouseGestures) {
        
        if (shouldObserveFingerGestures || shouldObserveMouseGestures) {
            m_gesture.Reset(deltaTime);
        }

        // Fingers take priority: when both are observed, mouse gestures are skipped for this
        // frame.
        if (shouldObserveFingerGestures) {
            ObserveGestures(FingerObserver.Instance);
            return;
        }
        
        if (shouldObserveMouseGestures) {
            ObserveGestures(MouseObserver.Instance);
        }
    }

    /// <value>Current number of gestures being observed</value>
    public int Count {
        get {
            return FingerObserver.Instance.Count + MouseObserver.Instance.Count;
        }
    }

    /// <value>Instance available for quick retrieval</value>
    public static GestureObserver Instance {
        get {
            if (s_instance == null) {
                s_instance = new GestureObserver();
            }

            return s_instance;
        }
    }
}
