/*
 * Implements IHelper by keeping the EntityController it is given in a public field.
 */
using System.Collections.Generic;

public class HeroContainHelper : IHelper
{
	public HeroContainHelper(EntityController ec)
	{
		this.ec = ec;
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
	}

	public EntityController ec;
}
