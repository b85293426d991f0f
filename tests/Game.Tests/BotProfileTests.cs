using System.IO;
using System.Xml;
using Solnoren;
using Xunit;

public class BotProfileTests
{
    // J44: the bot profile list that robot generation reads.
    [Fact]
    public void ReadsEveryProfileAndCountsTheBots()
    {
        var doc = new XmlDocument();
        doc.Load(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", "bots.xml"));
        var config = new ChickenConfig(doc);
        Assert.Equal(8, config.FileCount);
        Assert.Equal(300, config.GetRawData()["b"].oilTotal);
        Assert.Equal(2f, config.GetRawData()["a"].foodMax);
        Assert.False(config.GetRawData()["b"].randomName);
    }
}
