/*
 * These tests cover the bag (knapsack), built from a config that defines one collectible material
 * and a gift pack holding 5 crowns and 2 of that material. Each test loads the town from this
 * config and then works through KnapsackAPI, the bag panel's CellsControl or the window manager.
 * Saved reads the server's pending batch through reflection, so a test can check that an action
 * queued a save of the bag. The last test builds the panel prefab by hand and registers it with
 * UIAssetMgr so that WinMgr.CreateBagWin can copy it.
 */
using System.Collections.Generic;
using System.Reflection;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class BagTests : HomeTownTest
{
    // A material and a gift pack that gives 5 crowns and 2 of the material.
    const string Config =
        "<collectibles><collectible id=\"collectible_type1\" collectType=\"type_collectible\"/></collectibles>" +
        "<entities><entity id=\"new_gifts_test1\"><components><component type=\"EntityController\"><purchasedResourceHelper>" +
        "<giftresource fillResource=\"gem_gift1\" amount=\"5\"/><giftcollectible Resourcetype=\"collectible_type1\" amount=\"2\"/>" +
        "</purchasedResourceHelper><bagGiftHelper priority=\"1\"/></component></components></entity></entities>";

    // The player's saves that went to the game server's batch, by blob type.
    static Dictionary<string, string> Saved(ServerNXMREST server)
    {
        Dictionary<string, string> saved = new Dictionary<string, string>();
        // batchQueue is private, so reflection reads it. Each queued entry is a dictionary that
        // holds its blob type and the serialized data.
        var queue = (List<Dictionary<string, object>>)typeof(ServerNXMREST).GetField("batchQueue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
        foreach (Dictionary<string, object> blob in queue)
        {
            // A later blob of the same type overwrites an earlier one, so the result keeps only
            // the last save of each type.
            saved[(string)blob["blobType"]] = (string)blob["blobData"];
        }
        return saved;
    }

    // Using gift packs from the bag grants what each pack holds, takes the used packs off
    // their cell and saves the bag.
    [Fact]
    public void UsingGiftPacksGrantsTheirContentsAndSavesTheBag()
    {
        Town(Config);
        ServerNXMREST server = Server();
        Windows();
        Messages("mail_resources_get", "{0} {1}");
        main.pm.SimAdd(TagEnum.new_gifts_test1, 3);
        ItemBase gift = Assert.Single(KnapsackAPI.Instance.GetBagGoods(TagEnum.bagGift));
        Assert.Equal(3, gift.num);

        new GameObject("KnapsackPanel").AddComponent<CellsControl>().UseGoods(gift, 2);

        // Using 2 packs at 5 crowns each gives 10 GEMS.
        Assert.Equal(10, main.pm.GetTotalStat(TagEnum.GEMS));
        // 2 packs at 2 of the material each gives 4.
        Assert.Equal(4, KnapsackAPI.Instance.GetOneBagGoods(TagEnum.collectible_type1).num);
        Assert.Equal(1, gift.num);
        Assert.Equal(2, GlobalMessages().Count);
        // With the message format "{0} {1}" set above, the crowns line reads "10 [crown]".
        Assert.Equal("10 [crown]", GlobalMessages()[0]);
        Dictionary<string, object> bag = (Dictionary<string, object>)JsonReader.Deserialize(Saved(server)["Knapsack"]);
        // Loading the queued Knapsack blob back checks that the save holds the new counts: 1 pack
        // left and 4 of the material.
        KnapsackGoodsDataManager.Instance.ReadObject(bag, true);
        Assert.Equal(1, KnapsackAPI.Instance.GetOneBagGoods(TagEnum.new_gifts_test1, true).num);
        Assert.Equal(4, KnapsackAPI.Instance.GetOneBagGoods(TagEnum.collectible_type1, true).num);
    }

    // Gifts stack nine to a cell, filling cells with room first; materials are spent only when
    // held, and a cell that runs out leaves the bag.
    [Fact]
    public void GiftsStackNineToACellAndMaterialsSpendOnlyWhatIsHeld()
    {
        Town(Config);
        KnapsackAPI bag = KnapsackAPI.Instance;
        // With nine to a cell, 12 packs fill one cell and put 3 in a second.
        bag.AddGiftBagGoods(TagEnum.new_gifts_test1, 12);
        // The 8 new packs first top the 3-pack cell up to 9, using 6, and the remaining 2 start a
        // third cell, giving 9, 9, 2.
        bag.AddGiftBagGoods(TagEnum.new_gifts_test1, 8);
        Assert.Equal(new[] { 9, 9, 2 }, bag.GetBagGoods(TagEnum.bagGift).ConvertAll(x => x.num).ToArray());

        Assert.True(bag.AddOrSubMaterialBagGoods(TagEnum.collectible_type1, 3));
        // Taking 4 when only 3 are held fails and leaves the count at 3, as the next check
        // confirms.
        Assert.False(bag.AddOrSubMaterialBagGoods(TagEnum.collectible_type1, -4));
        Assert.True(bag.IsExistBagGoods(TagEnum.bagMaterial, TagEnum.collectible_type1, 3));
        // Using all 3 empties the cell, so the material's lookup returns null afterwards.
        bag.UseBagGoods(TagEnum.bagMaterial, TagEnum.collectible_type1, 3, 0);
        Assert.Null(bag.GetOneBagGoods(TagEnum.collectible_type1));
        Assert.Equal(3, bag.GetBagGoods(TagEnum.bagGift).Count);
    }

    // The bag button opens the bag, whose cells show the goods in the knapsack.
    [Fact]
    public void OpeningTheBagShowsTheGoodsInItsCells()
    {
        Town(Config);
        WinMgr winMgr = TownTest.Windows();
        main.pm.SimAdd(TagEnum.new_gifts_test1, 3);
        KnapsackAPI.Instance.AddOrSubMaterialBagGoods(TagEnum.collectible_type1, 2);
        // The bag's prefab: its widgets and the cell it copies, each under it.
        GameObject panel = new GameObject("KnapsackPanel");
        // Unity calls no Awake on an inactive object, so CellsControl stays uninitialised while
        // its fields are wired up.
        panel.SetActive(false);
        CellsControl prefab = panel.AddComponent<CellsControl>();
        InitCellsShow cell = Child<InitCellsShow>(panel, "cell");
        prefab.cell = cell.gameObject;
        foreach (Component owner in new Component[] { prefab, cell })
        {
            foreach (FieldInfo field in owner.GetType().GetFields())
            {
                // Only empty fields of GameObject or Component type get a widget. Fields set
                // before the loop, such as cell, keep their value.
                if (field.GetValue(owner) == null && (field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType)))
                {
                    GameObject widget = Child<Transform>(owner.gameObject, field.Name).gameObject;
                    // The field receives the child itself, or the child's existing component of
                    // the field's type, adding one if it has none.
                    field.SetValue(owner, field.FieldType == typeof(GameObject) ? (object)widget : widget.GetComponent(field.FieldType) ?? widget.AddComponent(field.FieldType));
                }
            }
        }
        // These are the NGUI components the bag's code expects on its widgets.
        prefab.cell.AddComponent<UISprite>();
        prefab.cell.AddComponent<BoxCollider>();
        prefab.parentsPosition.gameObject.AddComponent<UIPanel>();
        prefab.parentsPosition.gameObject.AddComponent<UIScrollView>();
        prefab.goodsShowParents.AddComponent<UIWidget>();
        prefab.infoBarParent.AddComponent<UIGrid>();
        prefab.descriptionStr.AddComponent<UILabel>();
        prefab.cells = new List<GameObject>();
        prefab.infoBarList = new List<GameObject>();
        ((Dictionary<string, GameObject>)GetField(typeof(UIAssetMgr), "prefabs"))["KnapsackPanel"] = panel;
        SetField(winMgr, "m_loadingSnakeWin", Child<LoadingSnakeController>(winMgr.gameObject, "LoadingSnakeWin"));

        winMgr.CreateBagWin();

        CellsControl bag = winMgr.bagWin.GetComponent<CellsControl>();
        // RunUntil keeps the loop stepping until the copied panel reports that it has finished
        // initialising.
        Assert.True(RunUntil(() => bag.isInit));
        Assert.True(bag.gameObject.activeSelf);
        // The material's cell comes before the gift pack's cell.
        Assert.Equal(new[] { TagEnum.collectible_type1, TagEnum.new_gifts_test1 }, bag.cells.GetRange(0, 2).ConvertAll(x => x.GetComponent<InitCellsShow>().item.tag).ToArray());
        Assert.Equal("2", bag.cells[0].GetComponent<InitCellsShow>().count.text);
        Assert.Equal("3", bag.cells[1].GetComponent<InitCellsShow>().count.text);
        // Cells past the goods held stay empty and have no item.
        Assert.Null(bag.cells[2].GetComponent<InitCellsShow>().item);
    }
}
