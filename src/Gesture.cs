using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a collection of IInputs that have been grouped together
/// in order to support gesture observation.
/// </summary>
public class Gesture : IEnumerable, IEnumerable<IInput> {
    /// <summary>
    /// The Position of the gesture. This is calculated by averaging
    /// together all Input positions in the gesture.
    /// </summary>
    public Vector2 Position;
    /// <summary>
    /// The time the gesture was observed over. This enables useful
    /// calculations like velocity to be performed on the gesture data.
    /// </summary>
    public float DeltaTime;
    /// <summary>
    /// The difference in pinch we noticed, derived from how the distances
    /// between the inputs of the gesture changed since the last frame.
    /// </summary>
    public float DeltaPinch;
    /// <summary>
    /// The difference in swipe velocity we noticed. It contains
    /// both the width and height change of the gesture.
    /// </summary>
    public Vector2 DeltaSwipe;
    /// <summary>
    /// An iterable version of the list of inputs that caused this
    /// gesture to be fired.
    /// </summary>
    public IEnumerable<IInput> Inputs;
    
    /// <summary>
    /// Implements non-generic IEnumerable.GetEnumerator.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
    
    /// <summary>
    /// Implements IEnumerable[IInput].GetEnumerator.
    /// </summary>
    public IEnumerator<IInput> GetEnumerator() {
        // Inputs is null after Reset until the observer assigns it, so enumerating a gesture that
        // has not been observed this frame throws.
        return Inputs.GetEnumerator();
    }
    
    /// <summary>
    /// Resets a gesture to beging it being recognized again.
    /// </summary>
    /// <param name="deltaTime">The delta time to use for the gesture.
    /// </param>
    public void Reset(float deltaTime) {
        // Every accumulator must start from zero because ObserveGestures adds into Position,
        // DeltaSwipe and DeltaPinch rather than assigning them.
        Position = Vector2.zero;
        DeltaSwipe = Vector2.zero;
        DeltaPinch = 0f;
        DeltaTime = deltaTime;
        // Clearing Inputs leaves the gesture with no inputs until the next observation;
        // OriginalPosition and enumeration both depend on it being set again.
        Inputs = null;
    }
    
    /// <summary>
    /// The origin position of the gesture. This is where it was
    /// first recognized.
    /// </summary>
    public Vector2 OriginalPosition {
        get {
            Vector2 sum = Vector2.zero;
            int count = 0;
        
            foreach (IInput input in Inputs) {
                sum += input.OriginalPosition;
                count += 1;
            }
            
            // With no inputs the count is zero, and dividing a Vector2 by zero yields infinite or
            // NaN components instead of throwing.
            return sum / count;
        }
    }
}
