using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MailTests : HomeTest
{
    // A gift code is sent from the code window; what the server grants for it is added to
    // the player's resources.
    [Fact]
    public void AGiftCodeGrantsWhatTheServerSends()
    {
        Home();
        Answer = (path, body) => path.StartsWith("/callalio/v1/cdkey/cdkey?cdkey=SPRING&user_id=1")
            ? "{\"status_code\":200,\"data\":[\"GEMS_100\",\"FOOD_30\"]}" : "{\"status_code\":200,\"data\":{}}";
        main.pm.SetM_stats(TagEnum.GEMS, 5);
        GameObject window = new GameObject("CdKeyWin");
        window.SetActive(false);
        ExchangeCodrExtra codes = window.AddComponent<ExchangeCodrExtra>();
        codes.btnExchange = new GameObject("Exchange");
        codes.btnClose = new GameObject("Close");
        codes.inputLabel = new GameObject("Input").AddComponent<UIInput>();
        codes.title = new GameObject("Title").AddComponent<UILabel>();
        codes.btnLab = new GameObject("ButtonLabel").AddComponent<UILabel>();
        window.SetActive(true);

        codes.inputLabel.value = "SPRING";
        UICamera.Notify(codes.btnExchange, "OnClick", null);
        RunUntil(() => main.pm.GetTotalStat(TagEnum.GEMS) != 5);

        Assert.Equal(105, main.pm.GetTotalStat(TagEnum.GEMS));
        Assert.Equal(30, main.pm.GetTotalStat(TagEnum.FOOD));
    }

    // The notice board: whether to show notices and whether the server is open, with each notice.
    [Fact]
    public void TheNoticeBoardIsRead()
    {
        Home();
        Answer = (path, body) => path.StartsWith("/snc/v1/notice/getNoticeBoard")
            ? "{\"status_code\":200,\"data\":{\"noticeCode\":1,\"servercode\":0,\"list\":[" +
              "{\"title\":\"Maintenance\",\"content\":\"Back at noon\",\"id\":\"7\",\"time\":\"2024-05-01\"}]}}" : null;
        List<SystemNoticeMsg> notices = null;
        int show = -1, server = -1;

        main.GetServer().RequestNoticeData((noticeCode, serverCode, list) => { show = noticeCode; server = serverCode; notices = list; });
        RunUntil(() => notices != null);

        Assert.Equal(1, show);
        Assert.Equal(0, server);
        SystemNoticeMsg notice = Assert.Single(notices);
        Assert.Equal("Maintenance", notice.title);
        Assert.Equal("Back at noon", notice.content);
        Assert.Equal(7, notice.id);
    }

    // Mail from the server joins the inbox; only mail newer than the last look counts as unseen;
    // a deleted mail leaves it.
    [Fact]
    public void MailJoinsAndLeavesTheInbox()
    {
        Home();
        SetField(main.player, "m_mail", new List<Dictionary<string, object>>());
        main.pm.SetLastMailSeenTime(1000);

        main.player.AddPlayerMail(new[]
        {
            "{\"id\":\"a\",\"type\":\"SYSTEM\",\"time\":\"900\",\"cardType\":\"GEMS\"}",
            "{\"id\":\"b\",\"type\":\"PERSION\",\"time\":\"1100\",\"cardType\":\"GEMS\"}",
        }, null);
        Assert.Equal(1, main.player.unseenMailCount);
        main.player.AddPlayerMail(null, new[] { "{\"id\":\"a\"}" });

        Assert.Equal("b", Assert.Single(main.player.GetMail())["id"]);
    }

    // Mail payloads are DES-encoded as hex under the mail key, Chinese text included.
    [Fact]
    public void MailPayloadsDecodeWhatWasEncoded()
    {
        string encoded = DESCrypCode.Encode("奖励 100 GEMS", "testkey1");

        Assert.Matches("^[0-9A-F]+$", encoded);
        Assert.Equal("奖励 100 GEMS", DESCrypCode.Decode(encoded, "testkey1"));
    }
}
