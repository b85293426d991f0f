using UnityEngine;

/// <summary>
/// Used to compress finger and mouse inputs for gesture observing.
/// </summary>
public abstract class IInput {
    public Vector2 Position;
    public Vector2 DeltaPosition;
    public float DeltaTime;

    /// <value>
    /// The request identifier. The value is unique for a given seesion in
    /// which the application is open. Once the client is closed the
    /// identifier will reset.
    /// </value>
    public int Id { get; set; }
    /// <value>
    /// The original Position for the request. This is where the input
    /// was first recognized.
    /// </value>
    public Vector2 OriginalPosition { get; set; }
    /// <value>
    /// The time of the origin, measured in seconds since application
    /// load. The value increases infinitely, so it can be used to
    /// calculate overall velocity.
    /// </value>
    public double TimeOfOrigin { get; set; }
    
    /// <summary>
    /// Wrapper for legacy structure.
    /// </summary>
    /// <param name="camera">Camera.</param>
    /// <param name="layerMask">Layer mask.</param>
    bool _IsOnLayer(Camera camera, int layerMask) {
        // Without a RailsMgr no hit is reported at all, so layer checks always fail outside that
        // setup.
        if (RailsMgr.Instance == null) {
            return false;
        }
        
        // The ray length spans only the camera's clip range, and hits are passed through the
        // tutorial filter before being counted.
        return InputFilter.ProcessRaycastHits(
            Physics.RaycastAll(
                camera.ScreenPointToRay(Position),
                camera.farClipPlane - camera.nearClipPlane,
                layerMask)).Length > 0;
    }

    /// <summary>
    /// Whether this instance is on a certain layer or not
    /// </summary>
    /// <returns><c>true</c> if this instance is on layer the specified camera layer; otherwise, <c>false</c>.</returns>
    /// <param name="camera">The camera with desired layer mapped</param>
    /// <param name="layer">The desired layer</param>
    public bool IsOnLayer(Camera camera, int layer) {
        // Converts the layer index to a single-bit mask; the index must be 0 to 31.
        int layerMask = 1 << layer;
        
        if (camera == null) {
            return false;
        }
        
        return _IsOnLayer(camera, layerMask);
    }
}
