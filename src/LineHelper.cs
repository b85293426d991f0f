/*
 * Steps along a straight line from start toward end in equal strides and hands out one point per
 * call. GetOne takes a pooled or new instance and resets it with Init; Next is called until Done
 * is true, and PutOneBack queues the instance for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LineHelper
{
	public Vector3 start;
	public Vector3 end;

	Vector3 m_currentPoint;
	Vector3 m_nextPoint;
	float m_distance;
	Vector3 m_direction;
	float m_segmentWidth;
	float m_distanceSoFar;
	int m_segmentCount;
	bool m_done;
	int m_numSegments;

	public LineHelper ()
	{
		
	}

	public LineHelper (Vector3 start, Vector3 end, float segmentWidth = 1.0f)
	{
		Init (start, end, segmentWidth);
	}

	static Queue<LineHelper> m_pool = new Queue<LineHelper> ();

	public bool Done () {
		return m_done;
	}

	public static LineHelper GetOne (Vector3 start, Vector3 end, float segmentWidth = 1.0f)
	{
		LineHelper lineHelper;
		if (m_pool.Count > 0) {
			lineHelper = m_pool.Dequeue ();
		} else {
			lineHelper = new LineHelper ();
		}
		lineHelper.Init (start, end, segmentWidth);
		return lineHelper;
	}

	void Init (Vector3 start, Vector3 end, float segmentWidth)
	{
		this.start = start;
		this.end = end;
		m_segmentWidth = segmentWidth;

		m_distance = Vector3.Distance (start, end);
		m_direction = end - start;
		m_direction = Vector3.Normalize (m_direction) * m_segmentWidth;
		m_distanceSoFar = 0;
		m_numSegments = (int)(m_distance / segmentWidth);
		m_nextPoint = start;
		m_done = false;
		m_segmentCount = 0;
	}

	public Vector3 Next ()
	{
		m_currentPoint = m_nextPoint;

		m_segmentCount++;
		if (m_segmentCount >= m_numSegments) {
			m_done = true;
		}else {
			m_nextPoint = m_currentPoint + m_direction;

			m_distanceSoFar += m_segmentWidth;
			if (m_distanceSoFar >= m_distance) {
				m_nextPoint = end;
			}
		}
		return m_currentPoint;
	}

	public static void PutOneBack (LineHelper lineHelper)
	{
		m_pool.Enqueue (lineHelper);
	}
}
