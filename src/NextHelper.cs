/*
 * Offers a "next" action that cycles the selection through entities sharing a tag.
 * FillActionIconDataList finds this entity's place in the tag query's list and adds an action icon
 * for the following entity, whose callback unselects, selects that entity and centers the camera
 * on it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NextHelper : IHelper
{
    public NextHelper(EntityController ec)
    {
        this.ec = ec;
    }

    public NextHelperConfig Config()
    {
        return ec.c.nextHelperConfig;
    }

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        // The configured tag wins unless it is none; otherwise the entity's own id groups it with
        // others of its type.
        TagEnum tagToUse = Config().tagOverride != TagEnum.none ? Config().tagOverride : ec.entityId;
        IList<EntityController> sameTypeEntities = Main.GetInstance().tagQuery.Get(tagToUse);
        if (sameTypeEntities.Count > 1)
        {
            int index = sameTypeEntities.IndexOf(ec);
            // Wraps to the start: with 3 entities and index 2, the next index is 0. If ec is
            // absent, IndexOf gives -1 and the next index is 0.
            int nextIndex = index >= sameTypeEntities.Count - 1 ? 0 : index + 1;
            EntityController nextEntity = sameTypeEntities[nextIndex];

            ActionIconData action = new ActionIconData
            {
                id = "action_next",
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_next"),
                icon = Tag.GetStringFromTag(nextEntity.entityId),
                action = () =>
                {
                    Main.GetInstance().inputHandler.DoUnselect();
                    Main.GetInstance().inputHandler.DoSelect(nextEntity);
                    Util.CenterCameraOnIsoPosition(nextEntity.isobody.position, () => { });
                }
            };

            actionIconDataList.Add(action);
        }
    }

    private EntityController ec;
}

public class NextHelperConfig
{
    public NextHelperConfig(BXmlNode config)
    {
        tagOverride = Util.XmlTagEnumNoEdit(config, "tagOverride");
    }

    public TagEnum tagOverride;
}
