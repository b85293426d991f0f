/*
 * Reads and sets an entity's display color, passing any new color on to every object in the
 * entity's group.
 */
using UnityEngine;

public class EntityColorHelper : IHelper
{
    private readonly EntityController entityController;

    public EntityColorHelper(EntityController entityController)
    {
        this.entityController = entityController;
    }

    public Color GetEntityColor()
    {
        return entityController.display.EntityColor;
    }

    public void SetEntityColor(Color color)
    {
        entityController.display.EntityColor = color;
        // Each group member receives the same color through its own SetEntityColor.
        foreach (EntityController entityControllerOnBlade in entityController.GetGroupObjects())
        {
            entityControllerOnBlade.SetEntityColor(color);
        }
    }
}
