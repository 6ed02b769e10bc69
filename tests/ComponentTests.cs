/*
 * Builds small scenes of game components, switches them on, then drives the engine loop one frame
 * at a time and asserts the visible state each component produces. The arena test covers goal
 * resizing, bobbing effects, fireworks and trail layering. The plane test flies a body through
 * waypoints by integrating its motion by hand. The menu tests cover coin counters, sprite wheels,
 * fades, popups, screen changes and the touch-driven car scroll view. Most scenes are built under
 * an inactive root, so their components first wake only after every reference has been filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : GameTest
{
    /// <summary>
    /// Creates a named child using SetParent(..., false), so the given x and y become its position
    /// relative to the parent instead of a kept world position; z is always 0.
    /// </summary>
    static GameObject Child(string name, GameObject parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    [Fact]
    public void ArenaEffectsResizeBobAndFireOverFrames()
    {
        // Resetting the loop and seeding Random makes frame counts and the fireworks' random
        // offsets repeat on every run.
        EngineLoop.Reset();
        UnityEngine.Random.InitState(3);
        GameObject level = new GameObject("Level");
        level.SetActive(false);
        // The goal's Top, Middle and Goal1 children are checked after resizing; CurrentSize 100 is
        // the height the stepped resize starts from.
        GameObject goalRoot = Child("NewGoalRed", level);
        GameObject goal = Child("Goal", goalRoot);
        BoxCollider2D goal1 = Child("Goal1", goal).AddComponent<BoxCollider2D>();
        GameObject top = Child("Top", goal);
        GameObject middle = Child("Middle", goal);
        GoalResizer resizer = goalRoot.AddComponent<GoalResizer>();
        resizer.CurrentSize = 100;

        GoalEffects effects = goalRoot.AddComponent<GoalEffects>();
        effects.Effect1 = Child("Effect1", goalRoot, -10, 50);
        effects.Effect2 = Child("Effect2", goalRoot, 10, 50);

        NewGoalEffect fireworks = goalRoot.AddComponent<NewGoalEffect>();
        GameObject explosion = Child("GoalExplosion", goalRoot, 0, 80);
        explosion.AddComponent<ParticleSystem>();
        explosion.SetActive(false);

        // The trail starts at sorting order 4, so the first-frame assert shows ParticleSetup
        // replacing it with order 0 on the ArenaObjects layer.
        TrailRenderer trail = Child("Trail", level).AddComponent<TrailRenderer>();
        trail.sortingOrder = 4;
        trail.gameObject.AddComponent<ParticleSetup>();

        level.SetActive(true);

        // After one frame both effects are shown and Effect1 has risen from 50 to 52. The Effect2
        // asserts (57 after four frames, 55 after five) show it turning back down, and after
        // SetSpeedTo(4) two more frames take it from 55 to 51.
        EngineLoop.Frame();
        Assert.Equal("ArenaObjects", trail.sortingLayerName);
        Assert.Equal(0, trail.sortingOrder);
        Assert.True(effects.Effect1.activeSelf && effects.Effect2.activeSelf);
        Assert.Equal(new Vector3(-10, 52, 0), effects.Effect1.transform.localPosition);
        EngineLoop.RunFrames(3);
        Assert.Equal(57, effects.Effect2.transform.localPosition.y);
        EngineLoop.Frame();
        Assert.Equal(55, effects.Effect2.transform.localPosition.y);
        effects.SetSpeedTo(4);
        EngineLoop.RunFrames(2);
        Assert.Equal(51, effects.Effect2.transform.localPosition.y);

        // StartResizer(160, 25) moves toward 160 in steps. One frame takes Top from 100 to 125,
        // Middle's y scale to 125 + 1, the collider centre to half the height (62.5) and its size
        // to the height plus 66. ResizeGoal(40) applies a height at once: scale 41, centre 20.
        resizer.StartResizer(160, 25);
        EngineLoop.Frame();
        Assert.Equal(125, top.transform.localPosition.y);
        Assert.Equal(126, middle.transform.localScale.y);
        Assert.Equal(62.5f, goal1.transform.localPosition.y);
        Assert.Equal(125 + 66, goal1.size.y);
        resizer.ResizeGoal(40);
        Assert.Equal(41, middle.transform.localScale.y);
        Assert.Equal(20, goal1.transform.localPosition.y);

        // The explosion shows at once, then wanders within 15 units sideways and 20 vertically of
        // its start at (0, 80). It is still on after 2 s and off by 2.2 s, when Effect1 is hidden
        // too.
        fireworks.ShowFireworks();
        Vector3 first = explosion.transform.localPosition;
        Assert.True(explosion.activeSelf);
        Wait(0.3f);
        Assert.NotEqual(first, explosion.transform.localPosition);
        Assert.InRange(explosion.transform.localPosition.x, -15, 15);
        Assert.InRange(explosion.transform.localPosition.y, 60, 100);
        Wait(1.7f);
        Assert.True(explosion.activeSelf);
        Wait(0.2f);
        Assert.False(explosion.activeSelf);
        Assert.False(effects.Effect1.activeSelf);


        // By now the stepped resize from 100 has reached its target of 160, and the collider again
        // tracks it as 160 + 66.
        Assert.Equal(160, top.transform.localPosition.y);
        Assert.Equal(160 + 66, goal1.size.y);
    }

    /// <summary>
    /// Records the plane's current target each time a waypoint is reported, so the list shows which
    /// points were reached and in what order.
    /// </summary>
    class Reached : IWaypointTrigger
    {
        public Plane plane;
        public List<Vector3> points = new List<Vector3>();

        public void OnWaypointReached()
        {
            points.Add(plane.target);
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PlaneFliesThroughItsPointsAndResumesAfterBeingDisabled(bool loop)
    {
        // Linear damping that the hand-written integration below divides by on each step.
        const float Drag = 1f;
        EngineLoop.Reset();
        GameObject level = new GameObject("Level");
        level.SetActive(false);
        GameObject container = Child("FlightPoints", level);
        Vector3[] points = { new Vector3(100, 0, 0), new Vector3(100, 60, 0), new Vector3(0, 60, 0) };
        foreach (Vector3 point in points)
        {
            Child("Point", container, point.x, point.y);
        }
        // The plane starts at (-50, 20) rotated 30 degrees, but with UseStartingPoint and
        // StartingPoint zero the first assert expects it at the origin after one step.
        GameObject go = Child("Plane", level, -50, 20);
        go.AddComponent<SpriteRenderer>();
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        go.transform.rotation = Quaternion.Euler(0, 0, 30);
        Plane plane = go.AddComponent<Plane>();
        plane.PlaneBody = body;
        plane.FlightPointContainer = container;
        plane.UseStartingPoint = true;
        plane.StartingPoint = Vector3.zero;
        plane.StartImmidiately = true;
        plane.LoopFlightPoints = loop;
        plane.TriggerCheckFrequencyInSeconds = 0.1f;
        Reached reached = new Reached { plane = plane };
        plane.triggers.Add(reached);
        // A second plane with only a body and the shared container, toggled off and on after
        // activation; the test only needs that to run without an exception.
        GameObject idle = Child("IdlePlane", level, 200, 200);
        Plane idlePlane = idle.AddComponent<Plane>();
        idlePlane.PlaneBody = idle.AddComponent<Rigidbody2D>();
        idlePlane.FlightPointContainer = container;
        level.SetActive(true);
        idle.SetActive(false);
        idle.SetActive(true);
        // Advances the given number of frames. While the plane is active it takes a 0.02 s step:
        // velocity gains gravity times 0.02, is divided by 1 + 0.02 · Drag (1.02 here), and the
        // position moves by velocity times 0.02. From rest with gravity (0, -9.81), one step gives
        // about (0, -0.192). Skipping inactive frames keeps the body frozen while disabled.
        Action<int> fly = frames =>
        {
            for (int i = 0; i < frames; i++)
            {
                EngineLoop.Frame();
                if (go.activeInHierarchy)
                {
                    body.velocity = (body.velocity + Physics2D.gravity * 0.02f) / (1 + 0.02f * Drag);
                    go.transform.position += (Vector3)(body.velocity * 0.02f);
                }
            }
        };

        fly(1);
        Assert.Equal(points[0], plane.target);
        Assert.Equal(Vector3.zero, go.transform.position);
        // After 400 frames the plane is turning clockwise (negative angular velocity) and has
        // reported the first two points. While disabled for 100 frames, no report is added.
        fly(400);
        Assert.True(body.angularVelocity < 0);
        Assert.Equal(new[] { points[0], points[1] }, reached.points);
        go.SetActive(false);
        fly(100);
        Assert.Equal(2, reached.points.Count);
        go.SetActive(true);
        // Re-enabled, it finishes all three points in order; a looping plane then targets the
        // first point again, a non-looping one keeps the last.
        fly(300);
        Assert.Equal(points, reached.points.GetRange(0, 3));
        Assert.Equal(loop ? points[0] : points[2], plane.target);

        // StartMoving restarts the route from the first point in both modes, and the first report
        // after the saved count is that point.
        int count = reached.points.Count;
        plane.StartMoving();
        Assert.Equal(points[0], plane.target);
        fly(300);
        Assert.Equal(points[0], reached.points[count]);
    }

    [Fact]
    public void CoinMetersCountUpToTheCoinsWithFlyingCoins()
    {
        Start(true);
        // The shop copy of the coin meter is built inactive, with its plus text, coin image,
        // background, purchase button and flying-coin particles wired before activation. It and
        // the main menu meter both show 10000 after one frame.
        GameObject shop = Ui.Obj("Shop", (Transform)null, false);
        CoinUpdater updater = Ui.Label("Coins", shop).gameObject.AddComponent<CoinUpdater>();
        updater.plusCoinsText = Ui.Label("Plus", shop);
        updater.plusCoinsText.gameObject.AddComponent<CircleOutline>();
        updater.plusCoinsText.gameObject.AddComponent<ShowCoinUpdate>();
        updater.coinImage = Ui.Img("Coin", shop).transform;
        updater.coinImage.gameObject.AddComponent<CoinAnimation>();
        updater.bg = Ui.Img("Bg", shop).rectTransform;
        updater.IAPButton = Ui.Obj("Iap", shop).transform;
        updater._flyingCoins = Ui.Obj("Flying", shop).transform;
        updater._flyingCoins.gameObject.AddComponent<ParticleSystem>();
        updater._flyingCoins.gameObject.AddComponent<ParticleAttraction>().target = updater.coinImage;
        shop.SetActive(true);
        EngineLoop.Frame();
        Transform meter = Find("Canvas/MenuHandler/MainMenu/CoinMeter").transform;
        Text count = meter.Find("CoinCount").GetComponent<Text>();
        Text shopCount = updater.GetComponent<Text>();
        Assert.Equal("10000", count.text);
        Assert.Equal("10000", shopCount.text);

        // AddCoins raises the total by 1001. Each of the 170 iterations samples both counters
        // before running its frame.
        Click("Canvas/MenuHandler/MainMenu/TestingMenu(Clone)/AddCoins");
        List<int> shown = new List<int>();
        List<int> shopShown = new List<int>();
        for (int i = 0; i < 170; i++)
        {
            shown.Add(int.Parse(count.text));
            shopShown.Add(int.Parse(shopCount.text));
            EngineLoop.Frame();
            // After frame 40 both plus texts read +1001 at full opacity, and the menu coin image
            // is enlarged to 200 wide.
            if (i == 40)
            {
                Assert.Equal("+1001", meter.Find("PlusCoins").GetComponent<Text>().text);
                Assert.Equal("+1001", updater.plusCoinsText.text);
                Assert.Equal(1, updater.plusCoinsText.color.a);
                Assert.Equal(200, meter.Find("CoinImage").GetComponent<RectTransform>().sizeDelta.x);
            }
        }

        // When done, the plus text has grown to scale 2 and faded out, and the coin has stopped
        // animating. Both backgrounds have widened, with their buttons at -(width + 3): width 50
        // puts the button at -53, width 70 at -73.
        Assert.Equal(2, updater.plusCoinsText.transform.localScale.x);
        Assert.Equal(0, updater.plusCoinsText.color.a);
        Assert.Equal(0, meter.Find("PlusCoins").GetComponent<Text>().color.a);
        Assert.False(meter.Find("CoinImage").GetComponent<CoinAnimation>().isAnimating);
        Assert.Equal(new Vector2(50, 15), meter.Find("Background").GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(-53, meter.Find("CoinButton").localPosition.x);
        Assert.Equal(new Vector2(70, 15), updater.bg.sizeDelta);
        Assert.Equal(-73, updater.IAPButton.localPosition.x);
        // Each counter is unchanged at sample 30, partway at 50, never decreasing, and ends at
        // 10000 + 1001.
        foreach (List<int> values in new[] { shopShown, shown })
        {
            Assert.Equal(10000, values[30]);
            Assert.InRange(values[50], 10001, 11000);
            Assert.Equal(values, values.OrderBy(v => v));
            Assert.Equal(11001, values[values.Count - 1]);
        }
    }

    /// <summary>
    /// Loads each named sprite from the Sprites folder under Resources; Resources.Load returns null
    /// for a name with no asset, leaving null at that position.
    /// </summary>
    static Sprite[] Sprites(params string[] names)
    {
        return names.Select(n => Resources.Load<Sprite>("Sprites/" + n)).ToArray();
    }

    [Fact]
    public void MenuAnimationsFadeWiggleRollAndCountFrames()
    {
        EngineLoop.Reset();
        UnityEngine.Random.InitState(5);
        // Debug.isDebugBuild is true while the first FpsCounter is added and activated, and false
        // for the second. The asserts expect the second to be destroyed within ten frames; a
        // destroyed object compares equal to null.
        Debug.isDebugBuild = true;
        GameObject screen = Ui.Obj("Screen", (Transform)null, false);
        ZoomInOutWheel zoom = screen.AddComponent<ZoomInOutWheel>();
        zoom.currentImage = Ui.Img("Zoom", screen);
        zoom.imgArray = Sprites("a", "b");
        zoom.currentImage.sprite = zoom.imgArray[0];

        UpgradeButtonAnimation arrows = screen.AddComponent<UpgradeButtonAnimation>();
        Image[] images = { arrows.arrowBottom = Ui.Img("Bottom", screen), arrows.arrowMid = Ui.Img("Mid", screen), arrows.arrowTop = Ui.Img("Top", screen) };
        foreach (Image image in images)
        {
            // All three arrows start transparent and fade in turn: bottom is at half alpha after
            // 10 frames, mid at half alpha by loop frame 18 while top is still 0.
            image.color = new Color(1, 1, 1, 0);
        }

        RectTransform logo = Ui.Img("Logo", screen).rectTransform;
        logo.localPosition = new Vector3(100, 50, 0);
        ConstantWiggleMovement wiggle = logo.gameObject.AddComponent<ConstantWiggleMovement>();
        wiggle.curve = Ui.Linear();

        GameObject slots = Ui.Obj("Slots", screen);
        GameObject strip = Ui.Obj("Strip", slots);
        Wheel wheel = slots.AddComponent<Wheel>();
        wheel.casinoImages = Sprites("s0", "s1", "s2");
        wheel.image1 = Ui.Img("Image1", strip);
        wheel.image2 = Ui.Img("Image2", strip);
        wheel.image3 = Ui.Img("Image3", strip);
        wheel.image4 = Ui.Img("Image4", strip);

        Text fps = Ui.Label("Fps", screen);
        fps.gameObject.AddComponent<FpsCounter>();
        screen.SetActive(true);
        Debug.isDebugBuild = false;
        GameObject releaseFps = Ui.Label("ReleaseFps", screen).gameObject;
        releaseFps.AddComponent<FpsCounter>();

        EngineLoop.RunFrames(10);
        Assert.True(releaseFps == null);
        // Before any call the strip reads s0, s1, s2, s0 from image4 down to image1. UpdateImages
        // shifts every slot one sprite along the list, wrapping s2 back to s0.
        Assert.Equal(new[] { "s0", "s1", "s2", "s0" }, new[] { wheel.image4, wheel.image3, wheel.image2, wheel.image1 }.Select(i => i.sprite.name));
        wheel.UpdateImages();
        Assert.Equal(new[] { "s1", "s2", "s0", "s1" }, new[] { wheel.image4, wheel.image3, wheel.image2, wheel.image1 }.Select(i => i.sprite.name));
        RectTransform slotsRect = slots.GetComponent<RectTransform>();
        // Pressing moves the slots 5 down and leaving restores them; an enter followed by a
        // release leaves them at 0. The handlers are called with null event data.
        wheel.OnPointerDown(null);
        Assert.Equal(-5, slotsRect.anchoredPosition.y);
        wheel.OnPointerExit(null);
        Assert.Equal(0, slotsRect.anchoredPosition.y);
        wheel.OnPointerEnter(null);
        wheel.OnPointerUp(null);
        Assert.Equal(0, slotsRect.anchoredPosition.y);
        Assert.Equal(0.5f, images[0].color.a, 3);
        Assert.Equal(0, images[1].color.a);

        List<Vector3> wiggles = new List<Vector3>();
        for (int i = 0; i < 300; i++)
        {
            EngineLoop.Frame();
            // localEulerAngles.z lies in 0..360, so it is shifted into -180..180 before storing:
            // 359 becomes (539 % 360) - 180 = -1, and 2 stays 2.
            wiggles.Add(new Vector3(logo.localPosition.x, logo.localPosition.y, (logo.localEulerAngles.z + 180) % 360 - 180));
            if (i == 18)
            {
                Assert.Equal(0.5f, images[1].color.a, 3);
                Assert.Equal(0, images[2].color.a);
            }
            // By loop frame 30 the zoom image is fully opaque and the counter shows 50 frames per
            // second. By 45 it is fading while still on sprite a, and by 60 it shows sprite b.
            if (i == 30)
            {
                Assert.Equal(1, zoom.currentImage.color.a);
                Assert.Equal("Fps 50", fps.text);
            }
            if (i == 45)
            {
                Assert.True(zoom.currentImage.color.a < 1);
                Assert.Equal("a", zoom.currentImage.sprite.name);
            }
            if (i == 60)
            {
                Assert.Equal("b", zoom.currentImage.sprite.name);
            }
        }
        // The logo stays within 5 units of (100, 50) and within 3 degrees of upright while still
        // moving: more than 100 distinct x values and a rotation span above 2 degrees.
        Assert.True(wiggles.All(w => Math.Abs(w.x - 100) <= 5 && Math.Abs(w.y - 50) <= 5 && Math.Abs(w.z) <= 3));
        Assert.True(wiggles.Select(w => w.x).Distinct().Count() > 100);
        Assert.True(wiggles.Select(w => w.z).Max() - wiggles.Select(w => w.z).Min() > 2);
    }

    [Fact]
    public void MenuHelpersShowTextsImagesAndSwitchScreens()
    {
        Start(true);
        GameObject main = Find("Canvas/MenuHandler/MainMenu");
        GameObject panel = Ui.Obj("Panel", main, false);
        // The selector image starts disabled so that SetImage turning it back on can be checked.
        UpgradeImageSelector selector = Ui.Img("Upgrade", panel).gameObject.AddComponent<UpgradeImageSelector>();
        selector.images = Sprites("upgrade_1", "upgrade_2", "upgrade_3");
        selector.GetComponent<Image>().enabled = false;
        Button platform = Ui.Btn("Platform", panel, null);
        platform.spriteState = new SpriteState { pressedSprite = Sprites("pressed")[0] };
        platform.gameObject.AddComponent<ChangePlatformSpecificButtonGraphics>();
        LocalizedText title = Ui.Obj("Title", panel).AddComponent<LocalizedText>();
        MenuButton shopButton = Ui.Btn("ShopButton", panel, null).gameObject.AddComponent<MenuButton>();
        shopButton.targetMenu = Utils.Menus.IAPShop;

        Popup popup = Ui.Obj("GiftPopup", panel).AddComponent<Popup>();
        popup.titleObj = Ui.Label("Title", popup.gameObject).gameObject;
        popup.descriptionObj = Ui.Label("Description", popup.gameObject).gameObject;
        popup.extraText1 = Ui.Label("ExtraText", popup.gameObject, "", false).gameObject;
        popup.imageObj = Ui.Img("Image", popup.gameObject, false).gameObject;
        popup.button1Obj = Ui.Btn("Button1", popup.gameObject, null, "", false).gameObject;
        GiftPopup gift = popup.gameObject.AddComponent<GiftPopup>();
        gift.particles = Ui.Obj("Particles", popup.gameObject, false);
        gift.giftButton = Ui.Btn("Gift", popup.gameObject, gift.GiftButtonSelected).gameObject;
        Wheel wheel = Ui.Obj("UpgradeWheel", panel).AddComponent<Wheel>();
        wheel.isUpgradeWheel = true;
        wheel.casinoImages = Sprites("title_upgrade_car_1", "title_upgrade_car_2", "title_upgrade_car_3");
        GameObject strip = Ui.Obj("Strip", wheel.gameObject);
        Image[] wheelImages = { wheel.image1 = Ui.Img("Image1", strip), wheel.image2 = Ui.Img("Image2", strip) };
        foreach (Image image in wheelImages)
        {
            Ui.Img("Badge", image.gameObject).enabled = false;
        }
        // Only slot 2 gets an upgrade point.
        for (int i = 0; i < 5; i++)
        {
            Data.characterUpgradePoints[i] = i == 2 ? 1 : 0;
        }
        panel.SetActive(true);
        EngineLoop.Frame();

        // Four rotations go once round the three sprites and one step more. Each time, the two
        // visible images differ, each badge is on exactly when its sprite name ends in 2, and
        // UpdateUpgradeImages moves image2's sprite into image1.
        for (int i = 0; i < 4; i++)
        {
            Assert.NotEqual(wheel.image1.sprite, wheel.image2.sprite);
            foreach (Image image in wheelImages)
            {
                Assert.Equal(image.sprite.name.EndsWith("2"), image.transform.GetChild(0).GetComponent<Image>().enabled);
            }
            Sprite next = wheel.image2.sprite;
            wheel.UpdateUpgradeImages();
            Assert.Same(next, wheel.image1.sprite);
        }

        // SetImage(2) selects upgrade_2, the second entry of the array, and re-enables the image.
        selector.SetImage(2);
        Assert.Equal("upgrade_2", selector.GetComponent<Image>().sprite.name);
        Assert.True(selector.GetComponent<Image>().enabled);
        Assert.Equal("pressed", platform.spriteState.pressedSprite.name);
        Assert.Equal("OpenSans", title.font.name);

        // Opening the gift hides the gift button and the description, shows the particles, button,
        // image and extra text, and sets the title to You got.
        Click("Canvas/MenuHandler/MainMenu/Panel/GiftPopup/Gift");
        Assert.False(gift.giftButton.activeSelf || popup.descriptionObj.activeSelf);
        Assert.True(gift.particles.activeSelf && popup.button1Obj.activeSelf && popup.imageObj.activeSelf && popup.extraText1.activeSelf);
        Assert.Equal("You got", popup.titleObj.GetComponent<Text>().text);

        // The shop transition takes one frame to show the IAP menu and hide the main menu. Its
        // return button restores the main menu, after which GameObject.Find, which only sees
        // active objects, no longer finds the IAP menu.
        shopButton.Transition();
        EngineLoop.Frame();
        Assert.True(Find("Canvas/MenuHandler/MainIAPMenu").activeSelf);
        Assert.False(main.activeSelf);
        Click("Canvas/MenuHandler/MainIAPMenu/ReturnButton");
        Assert.True(main.activeSelf);
        Assert.Null(GameObject.Find("Canvas/MenuHandler/MainIAPMenu"));
    }

    /// <summary>
    /// Replaces the input with a single touch at height 360 for the given finger and phase, then
    /// runs one frame so the scroll view reads it.
    /// </summary>
    static void Touch(int finger, float x, TouchPhase phase)
    {
        Input.SetTouches(new Touch { fingerId = finger, position = new Vector2(x, 360), phase = phase });
        EngineLoop.Frame();
    }

    [Fact]
    public void TheCarScrollViewFollowsTouchesAndSnapsToTheChosenCar()
    {
        // After the upgrade menu opens from phase 4 and two seconds pass, the content rests at x
        // -1200.
        StartAtPhase(4);
        Click("Canvas/MenuHandler/MainMenu/AnimatedFromBottom/UpgradeButton");
        RectTransform content = Find<RectTransform>("Canvas/MenuHandler/CharacterUpgradeMenu/ScrollView/Content");
        Wait(2);
        Assert.Equal(-1200, content.anchoredPosition.x, 1);

        // A 120-unit drag to the right moves the content by the same 120. Releasing at 700 chooses
        // character 4, and over 2 s the content settles at -900.
        Touch(3, 500, TouchPhase.Began);
        Touch(3, 620, TouchPhase.Moved);
        Assert.Equal(-1080, content.anchoredPosition.x, 1);
        Touch(3, 700, TouchPhase.Ended);
        Assert.Equal(4, Gm.activeCharacter);
        Wait(2);
        Assert.Equal(-900, content.anchoredPosition.x, 1);

        // A leftward swipe starting at 1400 changes neither the position nor the chosen car.
        Touch(1, 1400, TouchPhase.Began);
        Touch(1, 1000, TouchPhase.Moved);
        Touch(1, 900, TouchPhase.Ended);
        Assert.Equal(-900, content.anchoredPosition.x, 1);
        Assert.Equal(4, Gm.activeCharacter);

        // With the mouse button held during the move, the leftward drag ends on character 5.
        Touch(2, 500, TouchPhase.Began);
        Input.SetMouse(new Vector3(500, 360, 0), true);
        Touch(2, 380, TouchPhase.Moved);
        Input.SetMouse(new Vector3(500, 360, 0), false);
        Touch(2, 380, TouchPhase.Ended);
        Assert.Equal(5, Gm.activeCharacter);
    }
}
