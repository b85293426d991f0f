/*
 * Plain data for one action button: its label, cost, citizen and time requirements, an optional
 * canDo check, and the callback run on click.
 */
using System;
using JsonFx.Json;
using UnityEngine;

public class ActionIconData
{
	public string title;

	public string id;

	public float cost;

	public TagEnum costType;

	public int citizensConsumed;

	public double time;

	public CanDoDelegate canDo;

	public bool showOnMove;

	public string icon;

	public Action action;

	public EntityController ent;

	public string promptText;

	public string spriteId;

	public Action logicEvent;

	public Action actionEvent;

    public ActionIconData()
    {
    }
}
