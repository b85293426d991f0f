/*
 * Picks positions around a target for attacking units so they fan out. A static dictionary holds
 * one TargetRecord per target, shared by all callers until FreeTarget removes it. RequestPosition
 * goes through GetTroopSpreadPosition, which uses the record's counter to alternate sides and step
 * the angle outward. CalculatePosition then places the point at attack range beyond the target's
 * attack bounds, rotated from the target-to-attacker direction. ReleasePosition undoes one
 * request. GetTroopSpreadPosition2 instead searches for a spot clear of the positions already
 * handed out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TroopSpreader
{
    public static SimpleAttribs settings;

    private enum Side : int
    {
        LEFT, RIGHT
    }

    private class TargetRecord
    {
        /// <summary>
        /// Counts requests since the last wrap; its parity picks the side and its value sets the
        /// angular step.
        /// </summary>
        public int counter = 0;
        /// <summary>
        /// Only GetTroopSpreadPosition2 fills this list. ReleasePosition drops the newest entry,
        /// not the one a particular unit received.
        /// </summary>
        public List<Vector2> m_takenPositions = new List<Vector2>();

        public void ReleasePosition()
        {
            if (m_takenPositions.Count > 0)
            {
                m_takenPositions.RemoveAt(m_takenPositions.Count - 1);
            }
        }
    }

    private static Dictionary<EntityController, TargetRecord> m_targetRecords = new Dictionary<EntityController, TargetRecord>();
    /// <summary>
    /// PI_OVER_30 is 6 degrees, so SPREAD_MAX_DELTA is π/3 (60 degrees).
    /// </summary>
    public static float PI_OVER_30 = ((float)Math.PI / 30f);
    public static float SPREAD_MAX_DELTA = PI_OVER_30 * 10f;

    private static Vector2 CalculatePosition(
        EntityController source,
        Vector2 targetPos,
        float targetExtentsX,
        float targetToAttackerAngle,
        Side side,
        int count,
        float range
    )
    {
        float angle ;
        float radius = range;
        // Random jitter of up to ±π/15 (12 degrees), drawn on each call, so repeating a count need
        // not give the same spot.
        float delta = Util.RandomFloatBetweenForBattle(-SPREAD_MAX_DELTA * 0.2f, SPREAD_MAX_DELTA * 0.2f);
        Vector3 position = source.isobody.position;
        // A longer range gives more spots and so smaller angular steps; a source wider than 1 on
        // box.x divides the spots down and widens its steps.
        float numSpots = 40 * (2f + (float)radius);
        if (source.isobody.box.x > 1f)
        {
            numSpots /= source.isobody.box.x;
        }
        // Example: range 3 gives 200 spots, box.x 2 cuts that to 100, and count 4 gives 4/100·π ≈
        // 0.126 rad (7.2 degrees). The % wraps any step past π/3 back toward zero.
        float deltaAngle = (count) / numSpots * (float)Math.PI % SPREAD_MAX_DELTA;

        // LEFT subtracts the step and RIGHT adds it, so alternating sides fan out on both sides of
        // the direct line.
        if (side == Side.LEFT)
        {
            angle = targetToAttackerAngle - deltaAngle + delta;
        }
        else
        {
            angle = targetToAttackerAngle + deltaAngle + delta;
        }

        float cosTargetAngle = Mathf.Cos(targetToAttackerAngle);
        float sinTargetAngle = Mathf.Sin(targetToAttackerAngle);
        float cosAngle = Mathf.Cos(angle);
        float sinAngle = Mathf.Sin(angle);

        float boundsOffset = (float)targetExtentsX;

        if (source.IsRangedUnit())
        {
            // how far away from attacker is bounds
            float dist_from_boundary = Util.GetDistanceFromObjectBoundry(targetExtentsX, targetPos, position);
            // center to center distance
            float tcDist = Vector3.Distance(targetPos, position);
            
            // A ranged unit already within range keeps its distance. Its centre distance is
            // projected onto the dominant axis of the original direction, then divided by the
            // dominant component of the new direction. Along that axis, the new point keeps the
            // attacker's current offset from the target.
            if (dist_from_boundary < radius) // unit at spread range ? set it to normal on the boundary
            {
                float dist;
                if (Mathf.Abs(cosTargetAngle) > Mathf.Abs(sinTargetAngle))
                {
                    dist = tcDist * cosTargetAngle;
                }
                else
                {
                    dist = tcDist * sinTargetAngle;
                }
                if (Mathf.Abs(cosAngle) > Mathf.Abs(sinAngle))
                {
                    boundsOffset = Mathf.Abs(dist / cosAngle);
                }
                else
                {
                    boundsOffset = Mathf.Abs(dist / sinAngle);
                }
            }
            else // unit at range ? towards the shooter pos
            {
                // Divides the half-width by the larger of |cos| and |sin|, which is at least
                // 0.707. The result runs from extents.x straight on to about 1.41 × extents.x on a
                // diagonal, tracing a square around the target, and the range is added to it.
                if (Mathf.Abs(cosAngle) > Mathf.Abs(sinAngle))
                {
                    boundsOffset = radius + Mathf.Abs(targetExtentsX / cosAngle);
                }
                else
                {
                    boundsOffset = radius + Mathf.Abs(targetExtentsX / sinAngle);
                }
            }
        }
        else
        {
            // Same distance rule as the out-of-range ranged case above.
            if (Mathf.Abs(cosAngle) > Mathf.Abs(sinAngle))
            {
                boundsOffset = radius + Mathf.Abs(targetExtentsX / cosAngle);
            }
            else
            {
                boundsOffset = radius + Mathf.Abs(targetExtentsX / sinAngle);
            }
        }
        
        Vector2 offset = new Vector2(cosAngle, sinAngle);
        return boundsOffset * offset + targetPos;
    }

    /// <summary>
    /// Drops the target's record, so the next request for it starts again from counter 0.
    /// </summary>
    public static void FreeTarget(EntityController target)
    {
        if (m_targetRecords.ContainsKey(target))
        {
            m_targetRecords.Remove(target);
        }
    }

    private static Vector2 GetTroopSpreadPosition(
        EntityController source,
        EntityController target,
        Side side,
        int count,
        Vector3 fromPosition,
        float range )
    {
        TargetRecord record;
        m_targetRecords.TryGetValue(target, out record);
        if (record == null)
        {
            record = new TargetRecord();
            m_targetRecords.Add(target, record);
        }

        if (record.counter > 10)
        {
            record.counter = 0;
        }

        Bounds targetBounds = target.GetAttackBounds();
        
        Vector2 targetPosition = targetBounds.center;

        float target_extents_x = targetBounds.extents.x;

        Vector2 vec_subtract = (Vector2)fromPosition - targetPosition;
        float angle = Mathf.Atan2(vec_subtract.y, vec_subtract.x);

        // From a fresh record, the first request gives LEFT with count 1, the next RIGHT with
        // count 2, then LEFT with 3, each step a little wider. Once counter passes 10 it resets to
        // 0, so counts cycle from 1 to 11. The side argument is overwritten here.
        if (record.counter % 2 == 0)
        {
            side = Side.LEFT;
        }
        else
        {
            side = Side.RIGHT;
        }
        ++record.counter;

        return CalculatePosition(
            source,
            targetPosition,
            target_extents_x,
            angle,
            side,
            record.counter,
            range
        );
    }

    private static Vector2 GetTroopSpreadPosition2(
        EntityController source,
        EntityController target,
        Side side,
        int count,
        Vector3 fromPosition,
        float range
    )
    {
        TargetRecord record;

        m_targetRecords.TryGetValue(target, out record);
        if (record == null)
        {
            record = new TargetRecord();
            m_targetRecords.Add(target, record);
        }

        if (record.m_takenPositions.Count > 10)
        {
            FreeTarget(target);
        }

        Bounds targetBounds = target.GetAttackBounds();
        Vector2 targetPosition = targetBounds.center;
        Vector2 vec_subtract = (Vector2)fromPosition - targetPosition;
        float angle = Mathf.Atan2(vec_subtract.y, vec_subtract.x);
        float target_extents_x = targetBounds.extents.x;

        // if the position isn't available and we are still looking for an empty spot
        while (true)
        {

            // Each count is tried on both sides. Starting RIGHT at 0, a miss switches to LEFT at
            // the same count, and a further miss goes back to RIGHT with count + 1.
            Vector2 returnPos = CalculatePosition(
                source,
                targetPosition,
                target_extents_x,
                angle,
                side,
                count,
                range
            );

            // From count 100 on, the spot is taken even if it is occupied, which bounds the
            // search.
            if (count >= 100)
            {
                RegisterTakenPosition(record, returnPos);
                return returnPos;
            }
            
            if (IsPositionAvailable(record, returnPos))
            {
                RegisterTakenPosition(record, returnPos);
                return returnPos;
            }
            if (side == Side.LEFT)
            {
                side = Side.RIGHT;
                ++count;
            }
            else
            {
                side = Side.LEFT;
            }
        }
    }

    private static bool IsPositionAvailable(TargetRecord targetRecord, Vector2 possiblePosition)
    {
        // Squared distances are compared to avoid a square root. A spot exactly TROOP_SPREAD from
        // a taken one counts as occupied, and an empty list accepts any spot.
        float numSpreadQuad = GlobalVars.TROOP_SPREAD * GlobalVars.TROOP_SPREAD;

        foreach (Vector2 takenPosition in targetRecord.m_takenPositions)
        {
            Vector2 vec = takenPosition - possiblePosition;
            if (vec.SqrMagnitude() <= numSpreadQuad)
            {
                return false;
            }
        }
        return true;
    }

    private static void RegisterTakenPosition(TargetRecord targetRecord, Vector2 position)
    {
        targetRecord.m_takenPositions.Add(position);
        CALLALIOStopWatch.StopOne((int)StopDebugOne.Profile_1);
    }

    public static void ReleasePosition(EntityController target)
    {
        TargetRecord record;
        m_targetRecords.TryGetValue(target, out record);

        if (record != null)
        {
            // The counter can fall below zero if releases outnumber requests; an odd negative
            // counter gives -1 from % 2 and so picks RIGHT. An unknown target is ignored.
            record.counter--;
            record.ReleasePosition();
        }
    }

    public static Vector2 RequestPosition(EntityController source, EntityController target)
    {
        // Each overload passes Side.RIGHT and count 0, but GetTroopSpreadPosition picks the side
        // from the counter. This one measures from the source's own position at its attack radius.
        return GetTroopSpreadPosition(source, target, Side.RIGHT, 0, source.isobody.position, source.GetAttackRadius(null));
    }

    public static Vector2 RequestPosition(EntityController source, EntityController target, Vector3 fromPosition)
    {
        return GetTroopSpreadPosition(source, target, Side.RIGHT, 0, fromPosition, source.GetAttackRadius(null));
    }

    public static Vector2 RequestPosition(EntityController source, EntityController target, Vector3 fromPosition, float range)
    {
        return GetTroopSpreadPosition(source, target, Side.RIGHT, 0, fromPosition, range);
    }
}
