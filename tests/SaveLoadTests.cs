using System.IO;
using Xunit;

public class SaveLoadTests : GameTest
{
    [Fact]
    public void FirstStartCreatesTheSaveAndTheNextStartLoadsIt()
    {
        Start();
        Assert.True(Gm.FirstRun);
        Assert.True(File.Exists(Path.Combine(DataDir, "gamedatau")));
        Assert.Equal(200, Data.coins);
        Assert.Contains(5, Data.openCarIds);
        Data.coins = 321;

        Restart();

        Assert.False(Gm.FirstRun);
        Assert.Equal(321, Data.coins);
        Assert.True(File.Exists(Path.Combine(DataDir, "backup1")));
    }
}
