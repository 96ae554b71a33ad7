/*
 * Checks the edge cases behind the game's jobs with the same harness, sometimes setting fields on
 * game components such as Controller.plat and Controller.k3time to force a state. Where a value is
 * derived, it follows from figures the job tests establish, such as one coin a second at factorylv
 * 1 and the first income tick landing by 3.2 seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void VersionCheck_AnUnknownPlatformFallsBackToTaptap()
    {
        Serve("2");
        Play("start", "wait 3.02");
        // The platform is changed before the one-second wait in which the update panel gets
        // opened. The link still comes from the reply's taptap field.
        Object.FindObjectsOfType<Controller>().Single().plat = "ios";
        Play("wait 1");
        Assert.Contains("open https://store.example/durkno2", Play("click goupdate"));
    }

    [Fact]
    public void VersionCheck_AFailedRequestOnlyLogs()
    {
        Serve(null);
        Assert.Contains("Connection refused", Play("start", "wait 4"));
        Assert.Null(Shown("durkgrp/durk1(Clone)"));
        Assert.Null(Shown("ui/xinshougrp"));
    }

    [Fact]
    public void OfflineReward_IsCappedAtThirtyTimesTheOfflineMinutes()
    {
        Seed(lixianlv: 2, away: 100000);
        Play("start", "wait 3.2");
        // Half of 100000 seconds would be 50000. 600 is 30 times 20, so at lixianlv 2 the cap
        // allows 20 minutes.
        Assert.EndsWith("\"离线经验:600\"", Shown("ui/lixiangrp/lixianexp"));
    }

    [Theory]
    [InlineData(9998, "9999")]
    [InlineData(25000, "2w")]
    [InlineData(12000000, "1b")]
    public void MoneyLabel_ShowsWPastTenThousandAndBPastTenMillion(int money, string label)
    {
        // Each seed gains one coin by 3.2 s. 9999 is shown whole, 25001 truncates to 2w and
        // 12000001 to 1b.
        Seed(money: money);
        Play("start", "wait 3.2");
        Assert.EndsWith($"\"{label}\"", Shown("ui/money"));
    }

    [Fact]
    public void Upgrades_ShortOfCoinsOrAtTheTopLevel()
    {
        // channenglv 14 is the top level. 10 coins plus one tick cannot pay for row 1.
        Seed(money: 10, channenglv: 14);
        Play("start", "wait 3.2", "click closelixian", "click openfactory");
        Assert.EndsWith("\"满级\"", Shown("ui/factoryp/factorygrp/2/price"));
        Play("click 1/buy");
        Assert.EndsWith("\"金币不够\"", Shown("ui/tipgrp/tip(Clone)"));
        Play("wait 2", "click 2/buy");
        Assert.EndsWith("\"满级\"", Shown("ui/tipgrp/tip(Clone)"));
        // Neither failed purchase changes a level in the save.
        Assert.Equal(1, Saved("factorylv"));
        Assert.Equal(14, Saved("channenglv"));
    }

    [Fact]
    public void LevelUp_OnlyWithAFullBar_AndNotPastTheLastLevel()
    {
        Seed(exp: 199);
        Play("start", "wait 3.2", "click closelixian", "click updatelv");
        Assert.EndsWith("[h0]", Shown("ui/head"));
        // lv 19 is the last level. A full bar there only shows a tip, and the head and saved level
        // stay put.
        Seed(lv: 19, exp: 17480);
        Play("start", "wait 3.2", "click closelixian", "click updatelv");
        Assert.EndsWith("\"未完待续\"", Shown("ui/tipgrp/tip(Clone)"));
        Assert.EndsWith("[h18]", Shown("ui/head"));
        Assert.Equal(19, Saved("lv"));
    }

    [Fact]
    public void Boosts_TheSpeedBoostEndsWhenItsTimeRunsOut()
    {
        Seed();
        Play("start", "wait 3.2", "click closelixian", "click openkj", "click k3", "wait 0.1", "click closekj", "tap 3 -5", "wait 0.6");
        // Under k3 the duck covers the walk to (3, -5) in 0.6 s, where the walking job waits 1.1
        // s.
        Assert.StartsWith("durkgrp/durk1(Clone) (3, -5,", Shown("durkgrp/durk1(Clone)"));
        // Cutting the remaining time to 2 seconds lets the boost run out in the next wait, after
        // which 0.6 s is too short for the walk.
        Object.FindObjectsOfType<Controller>().Single().k3time = 2;
        Play("wait 2", "tap -3 -5", "wait 0.6");
        Assert.DoesNotContain("(-3, -5,", Shown("durkgrp/durk1(Clone)"));
    }

    [Fact]
    public void Boosts_UnderTheSpeedBoostTheAutoWalkGoesTwiceAsFast_EachLegAnyWay()
    {
        Seed();
        var ways = new List<(int, int)>();
        for (int i = 0; i < 8; i++)
        {
            // Each loop restarts the game on the same save, starting the k3 and k1 boosts and then
            // letting the auto walk run.
            Play("start", "wait 3.2", "click closelixian", "click openkj", "click k3", "wait 0.02", "click k1", "wait 0.5");
            var duck = Object.FindObjectsOfType<Durkmove>().Single().transform;
            var p = duck.position;
            Play("wait 0.017");
            // In 0.017 s the duck moves 0.1 along x, compared to three decimal places.
            Assert.Equal(0.1, Math.Abs(duck.position.x - p.x), 3);
            ways.Add((Math.Sign(p.x), Math.Sign(p.y)));
        }
        // Over eight runs at least one leg must head somewhere other than up and right.
        Assert.Contains(ways, way => way != (1, 1));
    }

    [Fact]
    public void Boosts_ALevelUpEndsDoubleProductionAndDoubleExperience()
    {
        Seed(exp: 200);
        // The wait of 10.1 s covers the level-up story up to the unlock panel.
        Play("start", "wait 3.2", "click closelixian", "click openkj", "click k2", "wait 0.1", "click k4", "wait 0.1", "click closekj", "click updatelv", "wait 10.1");
        Assert.Equal(3, Count("enemygrp/2 "));
        Play("click endlock");
        var ducks = Object.FindObjectsOfType<enmy>();
        foreach (var duck in ducks)
        {
            duck.transform.position = new Vector3(0.5f, 0, -0.5f);
            Play("wait 0.05");
        }
        // A caught duck is destroyed, so Unity's bool conversion makes it false. Each caught duck
        // must give 8 times the level parsed from its name, undoubled. This also requires saved
        // experience to be 0 after the level-up.
        Assert.Equal(ducks.Where(duck => !duck).Sum(duck => 8 * int.Parse(duck.name)), Saved("exp"));
    }
}
