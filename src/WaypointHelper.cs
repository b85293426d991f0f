/*
 * Moves one entity along waypoints, one Update call per fixed step, in one of two modes picked by
 * usesPlaneAI. Ground mode takes waypoints in order and walks straight to each. It stops a leg
 * early if the next step would leave the world grid. Plane mode keeps only the last waypoint as a
 * target and runs a state machine that turns away, flies out, turns back and flies over it, so the
 * plane keeps circling the target. AddAllWaypointsForPath starts a path, Reset stops it, and
 * InitPlaneParams supplies the turning and flight speeds that plane mode divides and multiplies
 * by.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WaypointHelper
{
    /// <summary>
    /// PlaneMove applies a change of m_nextPlaneState at the start of the following step and runs
    /// that state's entry setup once.
    /// </summary>
    private enum PlaneState
    {
        PLANE_STATE_NULL,
        PLANE_STATE_TURNING_AWAY,
        PLANE_STATE_FLYING_AWAY,
        PLANE_STATE_TURNING_TOWARDS,
        PLANE_STATE_FLYING_TOWARDS,
    }

    /// <summary>
    /// These divide the outbound leg in PlaneMove: bombers (1.0) fly the full turn distance away,
    /// and every other entity (1.6) flies a shorter leg.
    /// </summary>
    public const float BOMBER_DISTANCE_COEF = 1.0f;
    public const float FIGHTER_DISTANCE_COEF = 1.6f;
    [SerializeField]
    private List<Vector3> m_waypoints;
    private List<Vector3> db1;
    [SerializeField]
    private Vector3 m_nextMoveLocation;
    /// <summary>
    /// Remaining ground distance to the current waypoint; zero or less counts as reached. Plane
    /// mode never sets it, so it stays zero there.
    /// </summary>
    [SerializeField]
    private float m_distanceToTravel;
    private Vector3 m_nextDirection;

    public Action OnTargetDepart;
    public Action OnTargetApproach;
    public Action StartTargetApproach;
    public bool moveEnabled = true;

    private EntityController ec;
    public bool usesPlaneAI = false;
    private bool m_running;
    private float m_distanceTravelled;
    private PlaneState m_currentPlaneState;
    private PlaneState m_nextPlaneState;
    private Vector3 m_lastPosition2D;
    private Vector3 m_currentPosition2D;
    /// <summary>
    /// Set to +1 or -1 to choose the side of the turn back toward the target.
    /// </summary>
    private float m_rotateToOrAway;
    private float m_rotationLeft;
    /// <summary>
    /// Remaining length of the current straight plane leg, reduced each step by the distance
    /// actually moved.
    /// </summary>
    private float m_distanceLeft;
    private float m_turningSpeed;
    private float m_flightSpeed;

    public WaypointHelper(EntityController ec)
    {
        this.Init(ec);
    }

    /// <summary>
    /// Reset runs first, so any previous leg is dropped before the new list is taken on.
    /// </summary>
    public void AddAllWaypointsForPath(List<Vector3> waypoints)
    {
        this.Reset();
        m_running = true;
        m_waypoints = waypoints;
    }

    public void ClearWaypoints()
    {
        this.Reset();
    }

    public void DebugVisualize()
    {
        int index = 1;
        while (index < m_waypoints.Count)
        {
            Vector3 pt = m_waypoints[index - 1];
            Vector3 nextPt = m_waypoints[index];
            pt = IsoTransform.iso2Screen(pt);
            nextPt = IsoTransform.iso2Screen(nextPt);
            Debug.DrawLine(pt, nextPt, Color.magenta);
            index++;
        }
    }

    /// <summary>
    /// Turns toward the target only when the turn is quicker than covering the straight distance;
    /// otherwise it turns away to gain room. Example: a 90° angle at a turning speed of 90 gives a
    /// turnTime of 4, and a distance of 10 at speed 2 gives a flightTime of 5, so the plane turns
    /// toward.
    /// </summary>
    private void DetermineIfFlyTowardsOrAway()
    {
        Vector3 heading = Util.V2D(ec.isobody.direction);
        Vector3 position2D = Util.V2D(ec.isobody.position);
        Vector3 toTarget = m_nextMoveLocation - position2D;
        float flightTime = Vector3.Distance(position2D, m_nextMoveLocation) / ec.isobody.speed;
        float turnTime = Vector3.Angle(heading, toTarget) / m_turningSpeed * 4f;

        if (turnTime < flightTime)
        {
            m_nextPlaneState = PlaneState.PLANE_STATE_TURNING_TOWARDS;
        }
        else
        {
            m_nextPlaneState = PlaneState.PLANE_STATE_TURNING_AWAY;
        }
    }

    private float GetDistanceToTravel()
    {
        return m_distanceToTravel;
    }

    public float GetDistanceTravelled()
    {
        return m_distanceTravelled;
    }

    private Vector3 GetNextDirection()
    {
        return m_nextDirection;
    }

    /// <summary>
    /// The leg ends early if the next position falls outside the world grid.
    /// </summary>
    private void GroundMove(EntityController gameObject, float speed)
    {
        float delta_time = Time.fixedDeltaTime;
        var pos = gameObject.isobody.position;
        Vector3 nextPos = pos + m_nextDirection * delta_time * speed;

        int x = Main.GetInstance().GetWorld().GamePosToWorldPosX(nextPos);
        int z = Main.GetInstance().GetWorld().GamePosToWorldPosY(nextPos);

        if (x < 0 || x >= Main.GetInstance().GetWorld().Width || z < 0 || z >= Main.GetInstance().GetWorld().Height)
        {
            m_distanceToTravel = 0;
        }

        if (m_distanceToTravel > 0f)
        {
            // The small epsilon keeps the step above zero, so the remaining distance always
            // shrinks.
            float step = ((m_nextDirection.magnitude * delta_time) * speed) + 1E-05f;

            if (m_distanceToTravel < step)
            {
                // This shortens the final step to land on the waypoint. Example: with 0.3 left and
                // a step of 1.0, the fraction is 0.3 and the entity moves 0.3.
                float stepFraction = m_distanceToTravel / step;
                nextPos = pos + (m_nextDirection * delta_time) * speed * stepFraction;
            }

            m_distanceTravelled += step;
            m_distanceToTravel -= step;
            gameObject.SetPosition(nextPos);
        }
    }

    /// <summary>
    /// Pops the first waypoint and sets a unit direction and the full 3D distance to it.
    /// </summary>
    private void GroundSetup()
    {
        m_nextMoveLocation = m_waypoints[0];
        m_waypoints.Remove(m_waypoints[0]);
        float magnitude = Vector3.Distance(m_nextMoveLocation, ec.isobody.position);
        m_distanceToTravel = magnitude;
        m_nextDirection = m_nextMoveLocation - ec.isobody.position;
        m_nextDirection.Normalize();
    }

    private void Init(EntityController ec)
    {
        m_waypoints = new List<Vector3>();
        db1 = new List<Vector3>();
        this.ec = ec;
    }

    public void InitPlaneParams(float turningSpeed, float flightSpeed, float minHeight, float maxHeight)
    {
        m_turningSpeed = turningSpeed;
        m_flightSpeed = flightSpeed;
    }

    /// <summary>
    /// This needs m_running, so after Reset it is false and ShouldMove reduces to moveEnabled.
    /// </summary>
    public bool IsFinalDestinationReached()
    {
        return (this.IsWaypointReached() && (m_waypoints.Count == 0) && m_running);
    }

    public bool IsRunning()
    {
        return m_running;
    }

    private bool IsWaypointReached()
    {
        return (m_distanceToTravel <= 0f);
    }

    private void Move(EntityController gameObject, float speed)
    {
        if (usesPlaneAI)
        {
            this.PlaneMove(gameObject);
        }
        else
        {
            this.GroundMove(gameObject, speed);
        }
    }

    private void PlaneMove(EntityController gameObject)
    {
        // The degrees-per-radian factor converts the turning speed in degrees per second to
        // radians.
        float rad2Deg = 360.0f / (2.0f * Mathf.PI);
        m_lastPosition2D = m_currentPosition2D;
        m_currentPosition2D = Util.V2D(ec.isobody.position);

        Vector3 toTarget = (m_nextMoveLocation - m_currentPosition2D).normalized;
        Vector3 heading = Util.V2D(ec.isobody.direction).normalized;
        float angleToNextPoint = Vector3.Angle(heading, toTarget);

        float distMoved = Vector3.Distance(m_currentPosition2D, m_lastPosition2D);
        float turningRadPerSecond = m_turningSpeed * 1f / rad2Deg;
        float distance = Vector3.Distance(m_currentPosition2D, m_nextMoveLocation);

        Vector3 newDirection = Util.V2D(ec.isobody.direction);

        Vector3 pos = Vector3.zero;
        float distanceCoef = ec.entityId == TagEnum.bomber ? BOMBER_DISTANCE_COEF : FIGHTER_DISTANCE_COEF;

        // This is the largest angle, in radians, that RotateTowards may turn this step; it is also
        // used as the tolerance for ending a turn.
        var moveThisFrame = turningRadPerSecond * Time.fixedDeltaTime;


        // The entry setup for a new state runs once, on the first step after the change.
        if (m_currentPlaneState != m_nextPlaneState)
        {
            m_currentPlaneState = m_nextPlaneState;

            if (m_currentPlaneState == PlaneState.PLANE_STATE_FLYING_AWAY)
            {
                ec.isobody.direction = -toTarget;
                angleToNextPoint = 180.0f;
                // The outbound leg covers the distance flown during a 180° turn, divided by the
                // coefficient, minus the current distance. Example: a turning speed of 90 makes
                // the turn take 2 s; at flight speed 5 that is 10 units, divided by 1.6 gives
                // 6.25, and from 2 units away the leg is 4.25.
                m_distanceLeft = ((angleToNextPoint / (turningRadPerSecond * rad2Deg)) * m_flightSpeed) / distanceCoef - distance;
            }

            else if (m_currentPlaneState == PlaneState.PLANE_STATE_TURNING_TOWARDS)
            {
                // This uses the battle random source to pick the turn side and pre-rotates the
                // local heading by one step that way.
                m_rotateToOrAway = Util.RandomFloatBetweenForBattle(0f, 1f) >= 0.5f ? 1f : -1f;
                heading = Quaternion.Euler(0.0f, 0.0f, (turningRadPerSecond * rad2Deg * Time.fixedDeltaTime) * m_rotateToOrAway) * heading;
            }

            else if (m_currentPlaneState == PlaneState.PLANE_STATE_FLYING_TOWARDS)
            {
                m_distanceLeft = distance;
                ec.isobody.direction = toTarget;

                if (StartTargetApproach != null)
                {
                    StartTargetApproach();
                }
            }
        }

        if (m_currentPlaneState == PlaneState.PLANE_STATE_TURNING_AWAY)
        {
            newDirection = Vector3.RotateTowards(heading, -toTarget, moveThisFrame, 0f);

            // The goal here is -toTarget, so the error is a sum; once it falls inside the
            // tolerance, the direction snaps to the goal.
            Vector3 headingError = newDirection + toTarget;

            if (headingError.sqrMagnitude < moveThisFrame)
            {
                m_nextPlaneState = PlaneState.PLANE_STATE_FLYING_AWAY;
                newDirection = -toTarget;
            }
        }

        else if (m_currentPlaneState == PlaneState.PLANE_STATE_FLYING_AWAY)
        {
            // These callbacks fire on every step spent in a flying state, not once.
            if (OnTargetDepart != null)
            {
                OnTargetDepart();
            }

            // When the leg is used up, the turn starts next step and the plane keeps its current
            // direction for this one.
            if (m_distanceLeft <= 0f)
            {
                m_nextPlaneState = PlaneState.PLANE_STATE_TURNING_TOWARDS;
            }
            else
            {
                newDirection = heading;
            }

            m_distanceLeft -= distMoved;

        }

        else if (m_currentPlaneState == PlaneState.PLANE_STATE_TURNING_TOWARDS)
        {
            newDirection = Vector3.RotateTowards(heading, toTarget, moveThisFrame, 0f);
            Vector3 headingError = newDirection - toTarget;

            if (headingError.sqrMagnitude < moveThisFrame)
            {
                m_nextPlaneState = PlaneState.PLANE_STATE_FLYING_TOWARDS;
                newDirection = toTarget;
            }

        }

        else if (m_currentPlaneState == PlaneState.PLANE_STATE_FLYING_TOWARDS)
        {
            if (OnTargetApproach != null)
            {
                OnTargetApproach();
            }

            // The leg equals the distance at entry, so it ends after passing over the target, and
            // the choice between turning toward and away is made again.
            if (m_distanceLeft <= 0f)
            {
                this.DetermineIfFlyTowardsOrAway();
            }
            else
            {
                newDirection = Util.V2D(ec.isobody.direction);
            }

            m_distanceLeft -= distMoved;
        }

        // Planes move at m_flightSpeed; the speed argument is used only by ground mode.
        pos = gameObject.isobody.position + newDirection * Time.fixedDeltaTime * m_flightSpeed;
        gameObject.SetPosition(pos);
    }

    /// <summary>
    /// Only the last waypoint is kept, flattened to 2D, and the list is emptied, so Update's
    /// final-destination test turns true at once.
    /// </summary>
    private void PlaneSetup()
    {
        m_nextMoveLocation = Util.V2D(m_waypoints[m_waypoints.Count - 1]);
        m_waypoints.Clear();
        this.DetermineIfFlyTowardsOrAway();
    }

    public void Reset()
    {
        m_running = false;
        m_waypoints.Clear();
        m_distanceToTravel = 0f;
        moveEnabled = true;
        m_distanceTravelled = 0f;
        m_nextDirection = Vector3.zero;
    }

    public void ResetDebug()
    {
        db1.Clear();
    }

    /// <summary>
    /// With both states set to the null state, no branch in PlaneMove matches and the plane flies
    /// straight until a new setup chooses a state.
    /// </summary>
    public void ResetPlaneState()
    {
        if (usesPlaneAI)
        {
            m_currentPlaneState = m_nextPlaneState = PlaneState.PLANE_STATE_NULL;
        }
    }

    public bool ShouldMove()
    {
        return (moveEnabled && !IsFinalDestinationReached());
    }

    private bool TryToSetupNextWaypoint()
    {
        if (m_waypoints.Count <= 0)
        {
            return false;
        }

        if (usesPlaneAI)
        {
            this.PlaneSetup();
        }
        else
        {
            this.GroundSetup();
        }

        return true;
    }

    /// <summary>
    /// Returns true only on a step where a new waypoint was loaded; with no waypoints left, a
    /// ground move does nothing because the distance is zero.
    /// </summary>
    public bool Update(EntityController gameObject, float speed)
    {
        bool result = false;
        bool needsMove = false;

        if (!this.IsFinalDestinationReached())
        {
            if (this.IsWaypointReached())
            {
                result = TryToSetupNextWaypoint();
            }

            needsMove = true;
        }

        // Planes move every step, even after the final-destination test turns true, which keeps
        // them circling.
        if (usesPlaneAI)
        {
            needsMove = true;
        }

        if (needsMove)
        {
            this.Move(gameObject, speed);
        }

        return result;
    }
}
