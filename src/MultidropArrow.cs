/*
 * Sets up a clickable arrow sprite for a multidrop purchase in one of four diagonal directions,
 * and forwards each click to the purchaser with the arrow itself as argument.
 */
using UnityEngine;
using Holoville.HOTween;

public class MultidropArrow : MonoBehaviour
{
    public GameObject arrow;
    private ItemPurchaser m_purchaser;
    private InputHandler m_handler;
    public MultidropArrow.Direction direction;

    public MultidropArrow(Direction dir, ItemPurchaser purchaser)
    {
        // North directions use the up sprite and south directions the down sprite.
        if (dir == Direction.NE || dir == Direction.NW)
        {
            arrow = GameObjectFactory.createSpriteByConfig("multidropArrowUp");
        }
        else
        {
            arrow = GameObjectFactory.createSpriteByConfig("multidropArrowDown");
        }

        // Stops any tweens running on the sprite and its transform before it is configured.
        HOTween.Kill(arrow.GetComponent<tk2dSprite>());
        HOTween.Kill(arrow.transform);

        // A 75 by 75 collider is added only if the sprite has none.
        if (arrow.GetComponent<BoxCollider>() == null)
        {
            arrow.AddComponent<BoxCollider>().size = new Vector3(75f, 75f);
        }

        // East directions flip the sprite horizontally with an x scale of -1, so two sprites cover
        // all four directions.
        if (dir == Direction.NE || dir == Direction.SE)
        {
            arrow.GetComponent<tk2dSprite>().scale = new Vector3(-1, 1, 1);
        }
        else
        {
            arrow.GetComponent<tk2dSprite>().scale = new Vector3(1, 1, 1);
        }

        // An existing InputHandler is reused or a new one is added, and its click action is
        // replaced with this arrow's handler.
        m_handler = arrow.GetComponent<InputHandler>();

        if (m_handler == null)
        {
            m_handler = arrow.AddComponent<InputHandler>();
        }
        m_handler.OnClickAction = OnClickHandler;


        m_purchaser = purchaser;
        this.direction = dir;
    }

    private void OnClickHandler()
    {
        m_purchaser.OnArrowClicked(this);
    }

    public enum Direction
    {
        NE, NW, SE, SW
    }
}
