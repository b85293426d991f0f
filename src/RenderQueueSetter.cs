using UnityEngine;

public class RenderQueueSetter : MonoBehaviour
{
    public int renderQueue;
    private int PrerenderQueue;

    public void Awake()
    {
        PrerenderQueue = renderQueue;
        // Applied once at Awake, so later edits to renderQueue have no effect on the material.
        this.gameObject.renderer.material.renderQueue = renderQueue;
    }
}
