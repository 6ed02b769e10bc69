// The editor's part shared by the "Menu" and "Game" scenes: the coin meter and the drones with their menus.
// Build them under an inactive root, wire, then activate it (DroneMenuHandler.Awake hands itself to its drones).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Every builder returns the object or component its caller still has to wire, so the scene
/// builders can chain calls: the handler from Handler is passed on into Drone, Casino and IapShop.
/// </summary>
public static class Drones
{
    // A prefab registered at path: the one already registered, else build() registered there.
    public static GameObject Prefab(string path, Func<GameObject> build)
    {
        // build is called only when Load finds nothing at path; otherwise the existing asset is
        // returned and build never runs.
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            // The prefab returned is the object build produced, not a reload of what Register
            // stored.
            prefab = build();
            Resources.Register(path, prefab);
        }
        return prefab;
    }

    // "CoinMeter" under parent: CoinCounter; CoinCount, FlyingCoins, PlusCoins, CoinImage, Background, CoinButton/Button (-> onClick, null: CoinCounter.OnClickIap).
    public static GameObject CoinMeter(GameObject parent, UnityAction onClick)
    {
        GameObject meter = Ui.Obj("CoinMeter", parent);
        // The counter is created first because its OnClickIap is the fallback listener for the
        // coin button further down.
        CoinCounter counter = meter.AddComponent<CoinCounter>();

        Text count = Ui.Label("CoinCount", meter);
        GameObject flying = Ui.Obj("FlyingCoins", meter);
        flying.AddComponent<ParticleSystem>();
        ParticleAttraction attraction = flying.AddComponent<ParticleAttraction>();

        Text plus = Ui.Label("PlusCoins", meter);
        plus.gameObject.AddComponent<CircleOutline>();
        plus.gameObject.AddComponent<ShowCoinUpdate>();

        Image coin = Ui.Img("CoinImage", meter);
        coin.gameObject.AddComponent<CoinAnimation>();
        coin.gameObject.AddComponent<CoinSize>();
        Image background = Ui.Img("Background", meter);

        GameObject coinButton = Ui.Obj("CoinButton", meter);
        coinButton.AddComponent<Image>();
        // A null onClick falls back to the counter: GameScene and the IAP shop screen pass null
        // and get CoinCounter.OnClickIap, while the main menu passes its own IAPOnClick.
        Ui.Btn("Button", coinButton, onClick ?? counter.OnClickIap);
        // The counter keeps the CoinButton object, which carries the Image added just above,
        // rather than the Button component returned on the previous line; it also gets the enabled
        // and disabled sprite fields filled.
        counter.Button = coinButton;
        counter.enabledCoinButton = Resources.Load<Sprite>("Sprites/coin_button");
        counter.disabledCoinButton = Resources.Load<Sprite>("Sprites/coin_button_disabled");

        // Wiring waits until every part exists; the particle attraction takes the coin image both
        // as its target Transform and as a RectTransform.
        attraction.target = coin.transform;
        attraction.coinImage = coin.rectTransform;
        // CoinCounterAnimation is placed on the CoinCount label's object rather than on the meter,
        // and holds references to the plus text, particles, coin, background and IAP button.
        CoinCounterAnimation animation = count.gameObject.AddComponent<CoinCounterAnimation>();
        animation.plusCoinsText = plus;
        animation._flyingCoins = flying.transform;
        animation.coinImage = coin.transform;
        animation.bg = background.rectTransform;
        animation.IAPButton = coinButton.transform;
        return meter;
    }

    // "Drones" under parent: a DroneMenuHandler with its five slots empty (fill them with Drone and the builders below).
    public static DroneMenuHandler Handler(GameObject parent)
    {
        DroneMenuHandler handler = Ui.Obj("Drones", parent).AddComponent<DroneMenuHandler>();
        // Drone indexes this array by (int)DroneType, so its length must exceed every DroneType
        // value used there or the store throws IndexOutOfRangeException; slots not filled stay
        // null.
        handler.drones = new DroneMenuItem[5];
        return handler;
    }

    // A drone object under the handler (RectTransform, DroneMenuItem with a linear moveCurve) put in the type's slot.
    public static GameObject Drone(DroneMenuHandler handler, DroneMenuHandler.DroneType type, string name)
    {
        GameObject drone = Ui.Obj(name, handler.gameObject);
        DroneMenuItem item = drone.AddComponent<DroneMenuItem>();
        item.moveCurve = Ui.Linear();
        // Calling Drone twice for one type overwrites the slot, and the handler no longer
        // references the earlier DroneMenuItem.
        handler.drones[(int)type] = item;
        return drone;
    }

    // "CasinoDrone" with CasinoMenu: CoinsTotal, MoveBase/CasinoStartButton, Slots/Slot1..3, WinPopup, ButtonDisabler, TutorialPopUp.
    public static CasinoMenu Casino(DroneMenuHandler handler)
    {
        GameObject drone = Drone(handler, DroneMenuHandler.DroneType.Casino, "CasinoDrone");
        // Unity defers Awake and OnEnable of components added to an inactive object, so any that
        // CasinoMenu has run only after the fields below are set, once the drone is activated at
        // the end and its ancestors are active.
        drone.SetActive(false);
        CasinoMenu casino = drone.AddComponent<CasinoMenu>();
        casino.coinsTotalText = Ui.Label("CoinsTotal", drone);

        GameObject moveBase = Ui.Obj("MoveBase", drone);
        GameObject startObj = Ui.Obj("CasinoStartButton", moveBase);
        casino.startButtonImage = startObj.AddComponent<Image>();
        casino.startButton = startObj.AddComponent<SoundButton>();
        casino.startButtonAnim = startObj.AddComponent<Animator>();
        // One click invokes all three listeners in the order added: OnStartButtonDown,
        // OnStartButtonUp, then OnStartButtonClick.
        casino.startButton.onClick.AddListener(casino.OnStartButtonDown);
        casino.startButton.onClick.AddListener(casino.OnStartButtonUp);
        casino.startButton.onClick.AddListener(casino.OnStartButtonClick);
        casino.startButtonText = Ui.Label("Text", startObj, "100");
        casino.normalSprite = Resources.Load<Sprite>("Sprites/casino_button");
        casino.pressedDownSprite = Resources.Load<Sprite>("Sprites/casino_button_pressed");
        casino.disabledSprite = Resources.Load<Sprite>("Sprites/casino_button_disabled");

        GameObject slots = Ui.Obj("Slots", drone);
        // Slot returns the Animator, so the menu holds three animators, one for each of Slot1 to
        // Slot3.
        casino.slot1Anim = Slot(slots, "Slot1");
        casino.slot2Anim = Slot(slots, "Slot2");
        casino.slot3Anim = Slot(slots, "Slot3");

        GameObject popup = Ui.Obj("WinPopup", drone, false);
        popup.AddComponent<Image>();
        popup.AddComponent<Animator>();
        casino.winPopupImage = Ui.Img("Image", popup);
        casino.winPopupText = Ui.Label("Text", popup);
        // Menu and popup reference each other: the script gets the casino menu and the button
        // whose click calls casino.CloseWinPopup.
        WinPopUpScript win = popup.AddComponent<WinPopUpScript>();
        win.menu = casino;
        win.btn = Ui.Btn("Button", popup, casino.CloseWinPopup);
        casino.winPopup = popup;

        casino.ButtonDisabler = Ui.Img("ButtonDisabler", drone, false).gameObject;
        casino.tutorialPopUp = Ui.Obj("TutorialPopUp", drone, false);
        Ui.Label("Text", casino.tutorialPopUp).gameObject.AddComponent<LocalizedLabel>().localizationKey = "win_prizes_in_casino";
        drone.SetActive(true);
        return casino;
    }

    /// <summary>
    /// Builds images named Image0 to Image3 under the named slot object, then adds the Animator
    /// last and returns it.
    /// </summary>
    static Animator Slot(GameObject parent, string name)
    {
        GameObject slot = Ui.Obj(name, parent);
        for (int i = 0; i < 4; i++)
        {
            Ui.Img("Image" + i, slot);
        }
        return slot.AddComponent<Animator>();
    }

    // "IAPDrone" with IAPShopMenu: ScrollView/Content gets the offers made from the prefabs "UI/IapButton" and "UI/FacebookButton".
    public static IAPShopMenu IapShop(DroneMenuHandler handler)
    {
        GameObject drone = Drone(handler, DroneMenuHandler.DroneType.IAP, "IAPDrone");
        // Deactivated while wiring for the same reason as the casino drone, and reactivated once
        // both prefabs are assigned.
        drone.SetActive(false);
        IAPShopMenu shop = drone.AddComponent<IAPShopMenu>();
        shop.scrollViewContent = Ui.Obj("Content", Ui.Obj("ScrollView", drone)).GetComponent<RectTransform>();
        // Both fields hold prefabs from Prefab, not placed instances; Offer runs only when nothing
        // is loaded at the path.
        shop.IapButtonPrefab = Prefab("UI/IapButton", () => Offer("IapButton"));
        shop.FacebookButton = Prefab("UI/FacebookButton", () => Offer("FacebookButton"));
        drone.SetActive(true);
        return shop;
    }

    static GameObject Offer(string name)
    {
        // The cast to Transform selects that overload for a null parent. Both offers have one
        // shape: a "Text" label on the offer and another on its button, whose listener is null.
        GameObject offer = Ui.Obj(name, (Transform)null, false);
        Ui.Label("Text", offer);
        Ui.Label("Text", Ui.Btn("Button", offer, null).gameObject);
        return offer;
    }
}
