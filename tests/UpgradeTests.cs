/*
 * Drives the character upgrade menu and a match start to check how upgrade levels are bought,
 * shown and applied to a car. Character numbers count from 1 while the level and point collections
 * are indexed from 0, so character 5 reads index 4. Grown is the curve every stat and bar width is
 * checked against.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : GameTest
{
    const string Upgrade = "Canvas/MenuHandler/CharacterUpgradeMenu/";
    static readonly string[] Stats = { "Mass", "Acceleration", "Handling" };

    /// <summary>
    /// The prepare callback edits player data after startup but before the menu opens, so the menu
    /// shows the edited values.
    /// </summary>
    void OpenUpgrades(bool development = false, Action<PlayerDataObject> prepare = null)
    {
        StartAtPhase(4, development);
        if (prepare != null)
        {
            prepare(Data);
        }
        Click("Canvas/MenuHandler/MainMenu/AnimatedFromBottom/UpgradeButton");
    }

    static string Text(string path)
    {
        return Find<Text>(Upgrade + path).text;
    }

    /// <summary>
    /// Starts at min on level 0 and shrinks the gap to max by a factor of 0.98 per level; for 1 to
    /// 3, level 1 gives 1.04 and level 100 about 2.735.
    /// </summary>
    static float Grown(float min, float max, int level)
    {
        return max - (max - min) * (float)Math.Pow(0.98, level);
    }

    [Fact]
    public void RaisingMassSpendsPointsAndSaves()
    {
        // A development start gives 100 points, so three raises leave 97.
        OpenUpgrades(true);
        Assert.Equal(5, Gm.activeCharacter);
        Assert.Equal(5, Find(Upgrade + "ScrollView/Content").transform.childCount);
        Assert.Equal(3, Find<CarSelectionScrollViewItem>(Upgrade + "ScrollView/Content/Car3").objectId);

        for (int i = 0; i < 3; i++)
        {
            Click(Upgrade + "Mass/IncreaseButton");
        }

        Assert.Equal("3/100", Text("Mass/Level"));
        Assert.Equal("97", Text("Points"));
        PlayerDataObject saved = Saved;
        Assert.Equal(3, saved.massLevels[4]);
        Assert.Equal(97, saved.characterUpgradePoints[4]);
        Assert.Equal(3, saved.statistics.upgradePointsUsed);
        // The bar's zero sits at level 1, so level 3 fills (1.1176 - 1.04) / (2.7348 - 1.04),
        // about 0.0458 of the 160-wide background, roughly 7.3.
        float scale = (Grown(1, 3, 3) - Grown(1, 3, 1)) / (Grown(1, 3, 100) - Grown(1, 3, 1));
        Assert.Equal(scale * 160, Find<RectTransform>(Upgrade + "Mass/Bar").sizeDelta.x, 2);
        Assert.Equal(160, Find<RectTransform>(Upgrade + "Mass/BgBar").sizeDelta.x, 2);
    }

    [Theory]
    [InlineData(0, 0, "0/100 0/90 0/80")]
    [InlineData(5, 1, "100/100 90/90 80/80")]
    public void NoPointsOrTheMaximumLevelChangeNothing(int points, int atMax, string labels)
    {
        OpenUpgrades(prepare: d =>
        {
            d.characterUpgradePoints[4] = points;
            d.massLevels[4] = 100 * atMax;
            d.accelerationLevels[4] = 90 * atMax;
            d.handlingLevels[4] = 80 * atMax;
        });

        foreach (string stat in Stats)
        {
            Click(Upgrade + stat + "/IncreaseButton");
        }

        Assert.Equal(labels, string.Join(" ", Array.ConvertAll(Stats, s => Text(s + "/Level"))));
        Assert.Equal(points.ToString(), Text("Points"));
        Assert.Equal(points, Data.characterUpgradePoints[4]);
        Assert.Equal(0, Data.statistics.upgradePointsUsed);
    }

    [Fact]
    public void ScrollingAndNextPreviousPickTheCarAndWrapAround()
    {
        OpenUpgrades(prepare: d =>
        {
            d.massLevels[0] = 7;
            d.characterUpgradePoints[0] = 4;
            d.accelerationLevels[3] = 2;
        });
        foreach (float x in new[] { 600f, 700f, 800f })
        {
            // The mouse is held from 600 to 700 and released at 800, and the drag settles on
            // character 4.
            Input.SetMouse(new Vector3(x, 360, 0), x < 800);
            EngineLoop.Frame();
        }
        EngineLoop.Frame();
        Assert.Equal(4, Gm.activeCharacter);
        Assert.Equal("2/90", Text("Acceleration/Level"));

        Click(Upgrade + "NextButton");
        Click(Upgrade + "NextButton");
        // From 4, two steps forward wrap past 5 to 1, whose mass rises from 7 to 8 for one of its
        // 4 points.
        Assert.Equal(1, Gm.activeCharacter);
        Assert.Equal("7/100", Text("Mass/Level"));
        Click(Upgrade + "Mass/IncreaseButton");
        Assert.Equal(8, Data.massLevels[0]);
        Assert.Equal("3", Text("Points"));

        Click(Upgrade + "PreviousButton");
        Click(Upgrade + "PreviousButton");
        Assert.Equal(4, Gm.activeCharacter);
        // Five steps around the five cars return to the starting one.
        for (int i = 0; i < 5; i++)
        {
            Click(Upgrade + "NextButton");
        }
        Assert.Equal(4, Gm.activeCharacter);
        Assert.Equal("2/90", Text("Acceleration/Level"));
    }

    [Fact]
    public void ACarGrowsByItsUpgradeLevels()
    {
        StartAtPhase(0);
        Data.massLevels[4] = 10;
        Data.accelerationLevels[4] = 20;
        Data.handlingLevels[4] = 30;

        Click("Canvas/MenuHandler/MainMenu/AnimatedFromBottom/Button1P");
        EngineLoop.RunFrames(2);
        Click("GameCanvas/TutorialSplash/StartButton");

        CarBehavior car = Find<CarBehavior>("CarP1");
        // Acceleration level 20 sets tyre speed; handling level 30 sets air torque, rotation speed
        // and rear-tyre friction; mass level 10 sets body density.
        Assert.Equal(Grown(20, 40, 20), car.tyreAngularVelocity, 3);
        Assert.Equal(Grown(3000, 8000, 30), car.bodyTorqueFactorAir, 1);
        Assert.Equal(Grown(1, 3, 30), car.rotationSpeed, 3);
        Assert.Equal(Grown(0.3f, 1.7f, 30), Find<CircleCollider2D>("CarP1/TyreBack").sharedMaterial.friction, 3);
        Assert.Equal(Grown(1, 3, 10), Find<PolygonCollider2D>("CarP1/Body").density, 3);
        // Argument 0 asks for the level-0 density, the curve's minimum of 1.
        Assert.Equal(1, car.GetCurrentDensityValue(0));
    }
}
