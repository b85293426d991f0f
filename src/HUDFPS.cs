using System;
using UnityEngine;

public class HUDFPS : MonoBehaviour
{

	public float updateInterval = 0.5f;

	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval

	// Use this for initialization
	void Start()
	{
		timeleft = updateInterval;
	}

	// Update is called once per frame
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Sums per-frame FPS scaled by timeScale; dividing by frames gives the mean. For example,
		// 30 frames of 0.0167s sum to about 1800, a mean of 60.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if (timeleft <= 0.0)
		{
			// display two fractional digits (f2 format)
			float fps = accum / frames;
			int hits = tk2DAnimMgr.GetCacheHits();
			int misses =  tk2DAnimMgr.GetCacheMisses();
			string format = System.String.Format("{0:F2} FPS h:{1} m:{2}", fps, hits, misses);
			GetComponent<UILabel>().text = format;
			

			// All three reset together so each interval's average is independent of the last.
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
