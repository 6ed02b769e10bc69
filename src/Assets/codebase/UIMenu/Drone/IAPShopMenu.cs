/*
 * Builds the in-app-purchase list each time the menu is enabled and destroys it when the menu is
 * disabled. OnEnable adds buttons under scrollViewContent through MakeButton: a rewarded-ad button
 * (ID 8), a Facebook like button (ID 7) only while that reward is unclaimed, and five coin bundles
 * (IDs 1 to 5) labelled with their store price. Every button's click calls OnButtonClick with its
 * ID. That method applies a one-second cooldown and then routes to a purchase, LikeOnFBClicked or
 * WatchAddClicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;

public class IAPShopMenu : MonoBehaviour 
{
    public RectTransform scrollViewContent;

    public GameObject IapButtonPrefab;

    public GameObject IapButtonKingPrefab;

    public GameObject FacebookButton;

    public GameObject GoldenHelmetButton;

    /// <summary>
    /// Time.time of the last accepted click. It starts at 0, so clicks during the first second
    /// after startup are ignored.
    /// </summary>
    private float _lastButtonClickTime;

    private float _buttonCooldown = 1;

    private GameObject _fbButton;
    
    [DllImport("__Internal")]
    public static extern bool CanOpenFbURL();

    public IAPShopMenu()
    {
    }

    protected void Awake()
    {
    }

    protected void OnEnable()
    {
        GameManager GMan = GameManager.Instance;

        AnalyticsController.Event("Enter IAP Shop", new string[] { "Menu" });

        // This is the displayed amount only. WatchAddClicked passes its own literal 40, so the two
        // values must be kept in step.
        int rewardCoins = 40;
        MakeButton(8, rewardCoins.ToString(), LocalizationManager.Instance.GetString("watch_ad"), IapButtonPrefab);

        if (!GMan.PlayerData.fbLikeRewardReclaimed)
        {
          // The reference is kept so LikeOnFBClicked can hide this button after paying out.
          _fbButton = MakeButton(7, Utils.GlobalConstants.FBLikeRewardAmount.ToString(), LocalizationManager.Instance.GetString(""), FacebookButton);
        }

        MakeButton(1, DriveAheadStoreAssets.IAP_850_COIN_BUNDLE.CurrencyAmount.ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_850_coin_bundle"), IapButtonPrefab);
        MakeButton(2, DriveAheadStoreAssets.IAP_2800_COIN_BUNDLE.CurrencyAmount.ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_2800_coin_bundle"), IapButtonPrefab);
        MakeButton(3, DriveAheadStoreAssets.IAP_7500_COIN_BUNDLE.CurrencyAmount.ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_7500_coin_bundle"), IapButtonPrefab);
        MakeButton(4, DriveAheadStoreAssets.IAP_17000_COIN_BUNDLE.CurrencyAmount.ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_17000_coin_bundle"), IapButtonPrefab);
        MakeButton(5, DriveAheadStoreAssets.IAP_30000_COIN_BUNDLE.CurrencyAmount.ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_30000_coin_bundle"), IapButtonPrefab);
    }

    protected void OnDisable()
    {
        // Children are copied into an array first, so the removal loop does not depend on the
        // hierarchy changing while objects are destroyed.
        var buttonsToBeDestroyed = new Transform[scrollViewContent.childCount];
        for (int i = 0; i < scrollViewContent.childCount; ++i)
        {
            buttonsToBeDestroyed[i] = scrollViewContent.GetChild(i);
        }

        for (int i = 0; i < buttonsToBeDestroyed.Length; ++i)
        {
            Destroy(buttonsToBeDestroyed[i].gameObject);
        }
    }

    public void WatchAddClicked()
    {
        AdsHelper.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "IAP Menu", 40);
    }

    public void LikeOnFBClicked()
    {
        // Opens the page in the Facebook app when its Android package is installed, and in the
        // browser otherwise. The page opens on every click, but the coins are paid only once.
        if ( Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana") )
        {
            // Load facebook directly
            Application.OpenURL("fb://facewebmodal/f?href=https://www.facebook.com/ExampleStudioPage/");
        }
        else
        {
            // Load Facebook in browser
            Application.OpenURL("https://www.facebook.com/ExampleStudioPage/");
        }

        GameManager GMan = GameManager.Instance;

        // Check if user has already been rewarded for liking on facebook
        if (GMan.PlayerData.fbLikeRewardReclaimed)
        {
            return;
        }

        // Set the flag of user having been rewarded for facebook and give user the coins
        GMan.PlayerData.fbLikeRewardReclaimed = true;
        GMan.PlayerData.coins += Utils.GlobalConstants.FBLikeRewardAmount;
        GameManager.Instance.GotIncomeFromSource(Utils.GlobalConstants.FBLikeRewardAmount, "FB like reward");
        GMan.SaveGame();
        GameManager.Instance.AddCoins(Utils.GlobalConstants.FBLikeRewardAmount);

        AnalyticsController.Event("Like On Facebook Clicked", new string[] { "Social" });
        // _fbButton is assigned only when OnEnable created the button, and that happens only while
        // the reward was still unclaimed.
        _fbButton.SetActive(false);

            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("af_currency", "USD");
            eventValues.Add("af_revenue", "0.01");
            eventValues.Add("af_quantity", "1");
            eventValues.Add("af_content_type", "facebook_like");
        Debug.Log("Facebook like complete.");
    }

    /**
    @Param buttonID should be 1 for buying 850 coins...
    @Param buttonID should be 8 for watching ad
    */
    public void OnButtonClick(int buttonID)
    {
        // Example: a click at 3.2 s after one accepted at 2.5 s is 0.7 s later, below the 1 s
        // cooldown. It is dropped without moving the timestamp.
        float currTime = Time.time;
        if (currTime - _lastButtonClickTime > _buttonCooldown)
        {
            Debug.Log("Clicked " + buttonID);
            _lastButtonClickTime = currTime;

            switch (buttonID)
            {
                case 1:
                    GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.IAP_850_COIN_BUNDLE.ItemId);
                    break;
                case 2:
                    GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.IAP_2800_COIN_BUNDLE.ItemId);
                    break;
                case 3:
                    GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.IAP_7500_COIN_BUNDLE.ItemId);
                    break;
                case 4:
                    GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.IAP_17000_COIN_BUNDLE.ItemId);
                    break;
                case 5:
                    GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.IAP_30000_COIN_BUNDLE.ItemId);
                    break;
                case 7:
                    LikeOnFBClicked();
                    break;
                case 8:
                    WatchAddClicked();
                    break;
                // ID 6 and any ID outside 1 to 8 do nothing, but they still restart the cooldown,
                // because the timestamp is set before the switch.
                default:
                    break;
            }
        }
    }

    private GameObject MakeButton(int buttonID, string description, string btnText, GameObject buttonPrefab)
    {
        // Activating the prefab makes the clone start active; the prefab itself stays active
        // afterwards.
        buttonPrefab.SetActive(true);
        GameObject obj = Instantiate(buttonPrefab);
        obj.SetActive(true);
        // The prefab must contain a child named Text for the amount, and a child named Button that
        // holds a Button component and its own Text child.
        obj.transform.FindChild("Text").GetComponent<Text>().text = description;
        obj.transform.FindChild("Text").GetComponent<Text>().font = LocalizationManager.Instance.GetCurrentFontFamily();
        obj.transform.FindChild("Button").FindChild("Text").GetComponent<Text>().text = btnText;
        obj.transform.FindChild("Button").FindChild("Text").GetComponent<Text>().font = LocalizationManager.Instance.GetCurrentFontFamily();
        // buttonID is captured by the delegate, so each button reports its own ID.
        obj.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(delegate { OnButtonClick(buttonID); });
        // Passing false keeps the clone's local layout values when it is placed under the scroll
        // content.
        obj.GetComponent<RectTransform>().SetParent(scrollViewContent, false);
        return obj;
    }
}
