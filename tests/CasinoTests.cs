/*
 * Opens the casino drone menu with a chosen coin balance, plays spins through its UI, and checks
 * the prize text, the coin display and the saved player data. Spin clicks start, waits 1.5 s,
 * reads the win popup's text and closes the popup, so calls to it can be chained. One test fixes
 * Random's seed so that each data row gets a known prize.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CasinoTests : GameTest
{
    const string Casino = "Canvas/MenuHandler/MainIAPMenu/Drones/CasinoDrone/";
    const string StartButton = Casino + "MoveBase/CasinoStartButton";

    /// <summary>
    /// The balance is set after StartAtPhase(4) and before the casino button is clicked, so the
    /// menu shows it on opening; the first test checks "250".
    /// </summary>
    void OpenCasino(int coins)
    {
        StartAtPhase(4);
        Data.coins = coins;
        Click("Canvas/MenuHandler/MainMenu/AnimatedFromBottom/CasinoButton");
    }

    string Spin()
    {
        Click(StartButton);
        Wait(1.5f);
        string text = Find<Text>(Casino + "WinPopup/Text").text;
        Click(Casino + "WinPopup/Button");
        return text;
    }

    [Fact]
    public void TheFirstSpinCostsTheBetAndPaysThreeUpgradePoints()
    {
        OpenCasino(250);
        Assert.Equal("250", Find<Text>(Casino + "CoinsTotal").text);

        Assert.Equal("3 upgrade points!", Spin());

        // Going from 250 to 150 coins shows that one spin costs 100. The three points land in
        // upgrade-point slot 4.
        Assert.Equal(150, Saved.coins);
        Assert.Equal(3, Saved.characterUpgradePoints[4]);
        Assert.True(Saved.firstUpgradePointWon);
        Assert.Equal("150", Find<Text>(Casino + "CoinsTotal").text);
        Assert.Equal("upgradepoint3_5", Find<Image>(Casino + "Slots/Slot2/Image0").sprite.name);
    }

    [Fact]
    public void TheSecondSpinPaysLevel95AndTheLastCoinsSpinNothing()
    {
        OpenCasino(250);
        Spin();

        // The second spin leaves 250 - 100 - 100 = 50 coins.
        Assert.Equal("Beach Stadium!", Spin());
        Assert.True(Saved.firstLevelWon);
        Assert.Contains("level added with id 95", Log);
        Assert.Equal(50, Data.coins);

        // With 50 coins, below the 100 a spin costs, the button is disabled and shows the disabled
        // sprite. Calling the click handler directly must still spend nothing and open no popup.
        CasinoMenu casino = Find<CasinoMenu>(Casino.TrimEnd('/'));
        Assert.False(Find<Button>(StartButton).IsInteractable());
        Assert.Same(casino.disabledSprite, Find<Image>(StartButton).sprite);
        casino.OnStartButtonClick();
        Wait(1.5f);
        Assert.Equal(50, Saved.coins);
        Assert.Null(GameObject.Find(Casino + "WinPopup"));
    }

    [Fact]
    public void TheSecondSpinPaysAnotherPrizeWhenNoSlotLevelIsLocked()
    {
        OpenCasino(250);
        Spin();
        // Every level that the slot machine could unlock is marked open before the second spin. No
        // level prize is left, so the text differs and firstLevelWon stays false.
        Data.openLevelIds.UnionWith(Gm.GetLockedItems(Utils.ItemType.Level, Utils.UnlockedBy.SlotMachine));

        Assert.NotEqual("Beach Stadium!", Spin());
        Assert.False(Saved.firstLevelWon);
    }

    [Theory]
    [InlineData(39, 1, 0, 0, 0, "Sports Car!")]
    [InlineData(2, 0, 1, 0, 0, "Classic Arena!")]
    [InlineData(1, 0, 0, 1, 0, "1 upgrade points!")]
    [InlineData(7, 0, 0, 2, 0, "2 upgrade points!")]
    [InlineData(3, 0, 0, 3, 0, "3 upgrade points!")]
    [InlineData(76, 0, 0, 10, 0, "10 upgrade points!")]
    [InlineData(6, 0, 0, 0, 50, "50 coins!")]
    [InlineData(69, 0, 0, 0, 75, "75 coins!")]
    public void EachPrizeChangesThePlayerData(int seed, int cars, int levels, int points, int coins, string text)
    {
        // A balance of 100 allows exactly one spin, which brings saved coins to 0 before any
        // prize. Marking both first prizes as already won keeps the spin from the fixed prizes
        // seen above, so the seed alone picks it.
        OpenCasino(100);
        Data.firstUpgradePointWon = Data.firstLevelWon = true;
        Random.InitState(seed);

        Assert.Equal(text, Spin());

        PlayerDataObject saved = Saved;
        // The baseline is 1 open car and 2 open levels, and each row adds at most one. Coins end
        // at the prize alone: with seed 6, 100 - 100 + 50 = 50.
        Assert.Equal(1 + cars, saved.openCarIds.Count);
        Assert.Equal(cars, saved.statistics.charactersUnlocked);
        Assert.Equal(2 + levels, saved.openLevelIds.Count);
        Assert.Equal(points, saved.characterUpgradePoints[4]);
        Assert.Equal(coins, saved.coins);
        // The "+N" coin meter text is only checked for coin prizes, for example "+50" or "+75".
        if (coins > 0)
        {
            Assert.Equal("+" + coins, Find<Text>("Canvas/MenuHandler/MainIAPMenu/AnimateFromTop/CoinMeter/PlusCoins").text);
        }
    }
}
