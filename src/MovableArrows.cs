using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The four arrows around a selected movable object, one footprint out on each side. They use the
/// multidrop arrow sprites, mirrored for the east-facing sides as MultidropArrow does.
/// </summary>
public static class MovableArrows
{
    private static Dictionary<EntityController, List<GameObject>> s_arrows = new Dictionary<EntityController, List<GameObject>>();

    public static void ShowArrows(EntityController ec)
    {
        HideArrows(ec);
        List<GameObject> arrows = new List<GameObject>();
        // Right is NW, up NE, left SE and down SW, as in ItemPurchaser.CreateMultidropArrows.
        Vector3[] directions = { Vector3.right, Vector3.up, Vector3.left, Vector3.down };
        foreach (Vector3 direction in directions)
        {
            bool north = direction == Vector3.right || direction == Vector3.up;
            GameObject arrow = GameObjectFactory.createSpriteByConfig(north ? "multidropArrowUp" : "multidropArrowDown");
            bool east = direction == Vector3.up || direction == Vector3.left;
            arrow.GetComponent<tk2dSprite>().scale = new Vector3(east ? -1 : 1, 1, 1);
            Util.Parent(arrow, ec.gameObject);
            arrow.transform.localPosition = IsoTransform.iso2Screen(ec.GetFootprintSize() * direction);
            arrow.SetActive(true);
            arrows.Add(arrow);
        }
        s_arrows[ec] = arrows;
    }

    public static void HideArrows(EntityController ec)
    {
        List<GameObject> arrows;
        if (!s_arrows.TryGetValue(ec, out arrows))
        {
            return;
        }
        foreach (GameObject arrow in arrows)
        {
            GameObjectFactory.AddToSpritePool(arrow.name, arrow);
        }
        s_arrows.Remove(ec);
    }
}
