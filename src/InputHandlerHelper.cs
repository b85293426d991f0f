/*
 * Picks the entities under a screen point by converting it to isometric space and testing it
 * against each candidate's touch shape. DoesIntersect models that shape as a square around the
 * body with rounded corners and reports how deep the point lies and whether the body is moving or
 * small. GetBestHit ranks intersecting selectables by those results, GetCitizens returns every
 * intersecting citizen, and pickObject maps the best hit to what gets selected.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helper that picks the entities lying under a screen position.
/// </summary>
public class InputHandlerHelper {
    
    /// <summary>
    /// Returns whether the specified query position intersects with the
    /// Entity controller's body. Drawing an isometric body on screen
    /// produces a diamond, so this method essentially determines how
    /// close the Position is to the center of the diamond by taking
    /// into account things such as the body box size, touch radius, and
    /// touch corners.
    /// </summary>
    bool DoesIntersect(
        Vector2 queryPos,
        EntityController ec,
        float pad,
        float cornerRadius,
        Vector2 baseScreenUpOffset,
        out bool isMoving,
        out bool isTiny,
        out float penetrationDist) {
        
        IsoBody body = ec.isobody;
        // The touch centre is lifted along the screen's up direction, measured in iso space, by
        // the body's touchUpOffset.
        Vector2 objScreenPos = (Vector2)body.position + baseScreenUpOffset * body.touchUpOffset;
        
        float radiusBody = body.box.x * 0.5f;
        // Padding may shrink the square but never below a half size of 0.15: with box 2 and pad -1
        // the clamp gives -0.85 and radiusRect 0.15.
        pad = Mathf.Max(-radiusBody + 0.15f, pad + body.touchExtraPadding);
        float radiusRect = radiusBody + pad;
        
        if (queryPos.x < objScreenPos.x - radiusRect ||
            queryPos.x > objScreenPos.x + radiusRect ||
            queryPos.y < objScreenPos.y - radiusRect ||
            queryPos.y > objScreenPos.y + radiusRect) {
            
            isTiny = false;
            penetrationDist = float.MinValue;
            isMoving = false;
            return false;
        }
        
        DBG.Assert(body.box.x == body.box.y, string.Concat(
            "body.box.x != body.box.y (",
            body.box.x,
            " !=",
            body.box.y,
            ")"));
        
        isTiny = body.box.x <= 1.5f;
        isMoving = body.speed > 0f;
        
        // The corner radius is kept between 0 and the half size, and r is the half size of the
        // inner square whose corners are rounded off.
        cornerRadius = Mathf.Min(radiusBody + pad, Mathf.Max(0f, cornerRadius + body.touchExtraCornerRadius));
        float r = radiusBody + pad - cornerRadius;
        Vector2 diff = new Vector2(
            Mathf.Abs(queryPos.x - objScreenPos.x) - r,
            Mathf.Abs(queryPos.y - objScreenPos.y) - r);
            
        // Both offsets past the inner square put the point in a corner, where distance to the
        // corner arc decides: box 2, pad 0.5, corner 0.5 gives r 1, and an offset of (1.3, 1.3)
        // leaves diff (0.3, 0.3), length about 0.42, penetration about 0.08, a hit; (1.4, 1.4)
        // gives about -0.07, a miss though inside the square.
        if (diff.x > 0 && diff.y > 0) {
            penetrationDist = cornerRadius - diff.magnitude;
            return penetrationDist >= 0;
        }

        // Along an edge the penetration is the corner radius minus the larger overshoot, so points
        // nearer the centre score higher.
        penetrationDist = cornerRadius - Mathf.Max(diff.x, diff.y);
        DBG.Assert(penetrationDist >= 0f, "penetrationDist = " + penetrationDist + " < 0f");
        return true;
    }
    
    public EntityController GetBestHit(Vector2 screenPos, EntityController currentSelection) {
        if (Main.GetInstance().tagQuery == null) {
            return null;
        }
        List<EntityController> selectables;
        if (Main.godMode) {
            // In god mode every simulated object is a candidate, not only those tagged selectable.
            selectables = new List<EntityController>(Main.GetInstance().GetObjectsInSimulation());
        } else {
            selectables = Main.GetInstance().tagQuery.Get(TagEnum.selectable);
        }
        Vector3 queryPos = GetIsoPos(screenPos);
        float pad = GlobalVars.TouchPadding;
        float cornerRadius = Mathf.Max(0, GlobalVars.TouchCornerRadius);
        // The iso-space step for one screen pixel upward gives the direction used to lift each
        // touch centre.
        Vector3 deltaPos = GetIsoPos(screenPos + new Vector2(0, 1)) - queryPos;
        Vector2 baseScreenUpOffset = deltaPos.normalized;

        EntityController best = null;
        float bestPenetration = float.MinValue;
        bool bestTiny = false;
        bool bestMoving = false;
        
        foreach (EntityController ec in selectables) {
            bool isMoving;
            bool isTiny;
            float penetrationDist;
        
            if (ec.display.IsHidden() ||
                !ec.CanBeSelected() ||
                !DoesIntersect(queryPos, ec, pad, cornerRadius, baseScreenUpOffset, out isMoving, out isTiny, out penetrationDist)) {
                
                continue;
            }
            
            bool is_equal_to_click = currentSelection != null && ec == currentSelection;
            bool is_best_equal_to_click = currentSelection != null && best == currentSelection;
            
            // The current selection is demoted: any other hit replaces it, and once best is
            // another entity the current selection is skipped, so a tap over it and a neighbour
            // picks the neighbour.
            if (best == null || (!is_equal_to_click && is_best_equal_to_click)) {
                best = ec;
                bestMoving = isMoving;
                bestTiny = isTiny;
                bestPenetration = penetrationDist;
                continue;
            }
            
            if (is_equal_to_click) {
                continue;
            }
            
            // A moving entity beats a still one, and a trap beats a road regardless of movement.
            if ((isMoving && !bestMoving) || (best.HasTag(TagEnum.road) &&
                ec.HasTag(TagEnum.trap))) {
                best = ec;
                bestMoving = isMoving;
                bestTiny = isTiny;
                bestPenetration = penetrationDist;
                continue;
            }
            
            // With equal movement a tiny body (box 1.5 or less) wins, and between equals the
            // deeper penetration wins, so 0.4 beats 0.2.
            if (isMoving == bestMoving) {
                if (isTiny && !bestTiny) {
                    best = ec;
                    bestTiny = isTiny;
                    bestPenetration = penetrationDist;
                } else if (isTiny == bestTiny && penetrationDist > bestPenetration) {
                    best = ec;
                    bestPenetration = penetrationDist;
                }
            }
        }
        
        return best;
    }

    /// <summary>
    /// Will get all possible Citizen objects that intersect with the
    /// Position.
    /// </summary>
    /// <param name="screenPos">Position to test for citizen intersection
    /// </param>
    /// <returns>list of citizens that intersect</returns>
    public List<EntityController> GetCitizens(Vector2 screenPos) {
        if (Main.GetInstance().tagQuery == null) {
            return null;
        }
        
        List<EntityController> hits = new List<EntityController>();
        List<EntityController> selectables;
        selectables = Main.GetInstance().tagQuery.Get(TagEnum.citizen);
        Vector3 queryPos = GetIsoPos(screenPos);
        float pad = GlobalVars.TouchPadding;
        float cornerRadius = Mathf.Max(0, GlobalVars.TouchCornerRadius);
        Vector3 deltaPos = GetIsoPos(screenPos + new Vector2(0, 1)) - queryPos;
        Vector2 baseScreenUpOffset = deltaPos.normalized;

        foreach (EntityController ec in selectables) {
            bool isMoving;
            bool isTiny;
            float penetrationDist;
        
            // Unlike GetBestHit, hidden citizens are skipped but CanBeSelected is not checked and
            // no ranking is done.
            if (ec.display.IsHidden() ||
                !DoesIntersect(queryPos, ec, pad, cornerRadius, baseScreenUpOffset, out isMoving, out isTiny, out penetrationDist)) {
                
                continue;
            }
            
            hits.Add(ec);
        }
        
        return hits;
    }

    Vector3 GetIsoPos(Vector2 screenPos) {
        return IsoTransform.screen2Iso(Camera.main.ScreenToWorldPoint(screenPos));
    }
    
    public EntityController pickObject(IInput finger, EntityController currentSelection = null) {
        return pickObject(finger.Position, currentSelection);
    }
    
    public EntityController pickObject(Vector3 screenPos, EntityController currentSelection) {
        EntityController ec = GetBestHit(screenPos, currentSelection);

        // An entity carrying an InputHandler yields null, and a group child is replaced by its
        // parent.
        if (ec == null ||
            ec.GetComponent<InputHandler>() != null) {
            return null;
        }
        
        GroupChild group_child = ec.GetGroupChild();
        
        if (group_child.isChild) {
            return group_child.parent;
        }
                
        return ec;
    }
}
