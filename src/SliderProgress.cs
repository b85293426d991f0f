/*
 * Animates a hero XP bar together with its level and XP labels. Go resets, then starts
 * LevelUpEffect, which works out one shared duration and starts the two label-counting coroutines.
 * The bar fills to 1 at most levelChangeLimit times, wrapping to 0 and calling LevelUpCall on each
 * wrap, then moves to currentValue. The level label either counts smoothly or steps on each bar
 * wrap, which it detects through lastProgress. The XP label reads showLevelNow, which the level
 * counter keeps updating.
 */
using System;
using System.Collections;
using UnityEngine;

public class SliderProgress : MonoBehaviour
{
	public UISlider progressBar;

	public UILabel levelLab;

	public UILabel xpLab;

	public float speed;

	public int levelChangeLimit = 6;

	private float lastProgress;

	private TagEnum hero;

	private int showLevelNow;

	public void Go(int levelNow, int levelDelta, int xpNow, int xpDelta, float currentValue, TagEnum _hero, Action LevelUpCall)
	{
		this.Reset();
		this.hero = _hero;
		this.levelLab.text = levelNow.ToString();
		// Parsed back from the label text just set, so it equals levelNow.
		this.showLevelNow = ((!string.IsNullOrEmpty(this.levelLab.text)) ? int.Parse(this.levelLab.text) : 0);
		base.StartCoroutine(this.LevelUpEffect(levelNow, levelDelta, xpNow, xpDelta, currentValue, LevelUpCall));
	}

	private IEnumerator LevelUpEffect(int levelNow, int levelDelta, int xpNow, int xpDelta, float currentValue, Action LevelUpCall)
	{
		float time0 = Time.realtimeSinceStartup;
		// Example: speed 2, levelDelta 3, currentValue 0.5 gives 3 fills of 0.5 s plus 0.25 s, so
		// timeUse is 1.75 and numSpeed is 3/1.75, about 1.71 levels per second.
		int levelAddTime = this.GetLerpTime(levelDelta);
		float secondsPerFill = 1f / this.speed;
		float fullFills = (float)levelAddTime;
		float finalFillTime = currentValue / this.speed;
		float timeUse = secondsPerFill * fullFills + finalFillTime;
		float numSpeed = 1f / (timeUse / (float)levelDelta);
		float numSpeedXp = 1f / (timeUse / (float)xpDelta);
		base.StartCoroutine(this.NumberProcess(levelNow, levelDelta, timeUse, numSpeed));
		base.StartCoroutine(this.NumberXpProcess(xpNow, xpDelta, timeUse, numSpeedXp));
		int levelAdd = 0;
		// Continues until every capped fill is done and the bar has reached currentValue.
		while (levelAdd != levelAddTime || (levelAdd == levelAddTime && this.progressBar.value < currentValue))
		{
			yield return null;
			if (levelAdd < levelAddTime)
			{
				this.progressBar.value = Mathf.MoveTowards(this.progressBar.value, 1f, Time.deltaTime * this.speed);
				if (this.progressBar.value >= 1f)
				{
					levelAdd++;
					// Setting lastProgress to 1 before zeroing the bar makes NumberProcess see a
					// drop (0 - 1 < 0) and bump the level on that wrap.
					this.lastProgress = 1f;
					this.progressBar.value = 0f;
					if (LevelUpCall != null)
					{
						LevelUpCall();
					}
				}
			}
			else
			{
				this.progressBar.value = Mathf.MoveTowards(this.progressBar.value, currentValue, Time.deltaTime * this.speed);
			}
		}
		yield break;
	}

	private IEnumerator NumberProcess(int levelNow, int levelDelta, float timeUse, float numSpeed)
	{
		if (this.levelLab != null)
		{
			float levelNumAdd = 0f;
			int levelShow = 0;
			int levelAddByOne = levelNow;
			for (;;)
			{
				// Above the limit, the bar wraps only levelChangeLimit times, so the label counts
				// smoothly over timeUse instead. With a limit of 6 and a delta of 10, it reaches
				// levelNow + 10 as the bar finishes.
				if (levelDelta > this.levelChangeLimit)
				{
					if (levelNumAdd >= (float)levelDelta)
					{
						break;
					}
					levelNumAdd = Mathf.MoveTowards(levelNumAdd, (float)levelDelta, Time.deltaTime * numSpeed);
					levelShow = Mathf.FloorToInt((float)levelNow + levelNumAdd);
					this.levelLab.text = levelShow.ToString();
					this.showLevelNow = levelShow;
				}
				else
				{
					// At or below the limit, each bar wrap adds one level. The loop stops at
					// levelNow + levelDelta.
					if (this.progressBar.value - this.lastProgress < 0f)
					{
						levelAddByOne++;
						this.levelLab.text = levelAddByOne.ToString();
						this.progressBar.value = 0f;
						this.showLevelNow = levelAddByOne;
					}
					if (levelAddByOne >= levelNow + levelDelta)
					{
						break;
					}
				}
				this.lastProgress = this.progressBar.value;
				yield return null;
			}
		}
		yield break;
	}

	private IEnumerator NumberXpProcess(int xpNow, int xpDelta, float timeUse, float numSpeed)
	{
		if (this.xpLab != null)
		{
			float xpNumAdd = 0f;
			while (xpNumAdd < (float)xpDelta)
			{
				xpNumAdd = Mathf.MoveTowards(xpNumAdd, (float)xpDelta, Time.deltaTime * numSpeed);
				int xpShow = Mathf.FloorToInt((float)xpNow + xpNumAdd);
				// Uses the level shown right now, so the remaining-XP figure |xpShow - levelUpXp|
				// follows the level label as it climbs.
				TroopLevelConfig levelConfig = TroopConfig.GetLevelConfig(this.hero, Main.GetInstance().pm.GetNation(), this.showLevelNow);
				this.xpLab.text = Mathf.Abs(xpShow - levelConfig.levelUpXp).ToString();
				yield return null;
			}
			// Once counting ends, "MAX" replaces the number if the hero's stored level has reached
			// the maximum. A non-positive xpDelta skips straight to this check.
			if (Main.GetInstance().pm.GetHero().GetHerosDic()[this.hero].Level >= TroopConfig.GetMaxLevel(this.hero))
			{
				this.xpLab.text = "MAX";
			}
		}
		yield break;
	}

	private int GetLerpTime(int levelUpNum)
	{
		// Caps the number of full bar fills: with a limit of 6, 4 gives 4 and 9 gives 6.
		if (levelUpNum < this.levelChangeLimit)
		{
			return levelUpNum;
		}
		return this.levelChangeLimit;
	}

	public void Reset()
	{
		this.showLevelNow = 0;
		this.lastProgress = 0f;
		// Stops every coroutine on this component, including an earlier Go's, so a new run never
		// overlaps an old one. The bar value itself is left as it is.
		base.StopAllCoroutines();
	}
}
