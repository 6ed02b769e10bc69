/*
 * Opens the coin shop from the main menu and checks its offers: their order, the 40-coin ad
 * reward, declined and approved purchases through the fake store, the one-time like reward that
 * removes its own offer, and a one-second guard against repeated clicks.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    const string Shop = "Canvas/MenuHandler/MainIAPMenu/";
    const string Offers = Shop + "Drones/IAPDrone/ScrollView/Content";
    const string WatchAd = Offers + "/IapButton(Clone)/Button";
    const string Like = Offers + "/FacebookButton(Clone)/Button";
    /// <summary>
    /// Offers are same-named clones in list order; the suffix picks the later ones, which here are
    /// the 850 and 2800 bundles.
    /// </summary>
    const string Bundle850 = Offers + "/IapButton(Clone)#1/Button";
    const string Bundle2800 = Offers + "/IapButton(Clone)#2/Button";

    void OpenShop()
    {
        StartAtPhase(4);
        Click("Canvas/MenuHandler/MainMenu/CoinMeter/CoinButton/Button");
        Wait(1);
    }

    /// <summary>
    /// Joins each offer's label in child order, so the result mirrors the list as shown.
    /// </summary>
    static string OfferList()
    {
        Transform content = Find(Offers).transform;
        string list = "";
        foreach (Transform offer in content)
        {
            list += offer.Find("Text").GetComponent<Text>().text + " ";
        }
        return list.Trim();
    }

    [Fact]
    public void TheAdPaysFortyAndAnUnpaidBundleNothing()
    {
        OpenShop();
        Assert.Equal("40 100 850 2800 7500 17000 30000", OfferList());

        Click(WatchAd);
        Assert.Equal(240, Saved.coins);
        Wait(1);
        Assert.Equal("+40", Find<Text>(Shop + "AnimateFromTop/CoinMeter/PlusCoins").text);

        Click(Bundle850);
        Assert.Equal(240, Data.coins);
        Assert.Contains("IAP: purchase of sku_850_coin_bundle failed: PaymentDeclined", Log);
    }

    [Fact]
    public void AnApprovedPurchaseCreditsTheBundle()
    {
        OpenShop();
        // From the starting 200 coins, the approved 2800 bundle leaves 3000.
        FakeStore.ApproveNextPurchase();

        Click(Bundle2800);

        Assert.Equal(3000, Saved.coins);
    }

    [Fact]
    public void TheFacebookLikePaysOnce()
    {
        OpenShop();

        Click(Like);

        Assert.Equal(300, Saved.coins);
        Assert.True(Saved.fbLikeRewardReclaimed);
        Assert.Contains("Application.OpenURL: https://www.facebook.com/ExampleStudioPage/", Log);
        Assert.Null(GameObject.Find(Like));
        Click(Shop + "ReturnButton");
        Click("Canvas/MenuHandler/MainMenu/CoinMeter/CoinButton/Button");
        Assert.Equal("40 850 2800 7500 17000 30000", OfferList());
        // Calling the handler directly after the reward was claimed must not pay again.
        Find<IAPShopMenu>(Shop + "Drones/IAPDrone").LikeOnFBClicked();
        Assert.Equal(300, Data.coins);
    }

    [Fact]
    public void ClicksWithinASecondOfTheLastOneAreIgnored()
    {
        OpenShop();

        // The repeat click and the one at 0.9 seconds fall within a second of the paid click and
        // are ignored; at 1.1 seconds the ad pays again, 240 to 280.
        Click(WatchAd);
        Click(WatchAd);
        Wait(0.9f);
        Click(WatchAd);
        Assert.Equal(240, Data.coins);
        Wait(0.2f);
        Click(WatchAd);
        Assert.Equal(280, Data.coins);
    }
}
