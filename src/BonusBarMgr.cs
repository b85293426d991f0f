/*
 * Keeps one BonusBar per tag in a dictionary. Init creates and registers the single Test bar, and
 * Get and Update look bars up by tag.
 */
using System.Collections.Generic;

using UnityEngine;






public class BonusBarMgr

{

	private Dictionary<TagEnum, BonusBar> m_bonusBars = new Dictionary<TagEnum, BonusBar>(TagEnumComparer.Instance);



	public BonusBar Get(TagEnum type)

	{

		// The indexer throws KeyNotFoundException for any tag that Init did not register.
		return m_bonusBars[type];

	}



	public void Init()

	{

		BonusBar bb = new BonusBar();

		bb.Configure(TagEnum.Test, 60, new List<int>{2, 6, 10, 16, 24, 32, 64, 128, 256});

		m_bonusBars[bb.GetTagType()] = bb;

	}



	public void Tick()

	{

	}



	public void Update(TagEnum type, int amount)

	{

		m_bonusBars[type].Update(amount);

	}

}
