using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each of the game's jobs.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Splash_FadesFromTwoSecondsAndLoadsTheGameAtThree()
    {
        // At 1.9 s the splash is still opaque. At 2.4 s it is fading while the game is not yet
        // shown. At 3.1 s the money label is up and the splash is gone.
        Play("start", "wait 1.9");
        // Single() makes the test fail unless exactly one init component is in the scene.
        var splash = Object.FindObjectsOfType<init>().Single().GetComponent<UISprite>();
        Assert.Equal(1, splash.alpha);
        Play("wait 0.5");
        Assert.InRange(splash.alpha, 0, 0.9f);
        Assert.Null(Shown("ui/money"));
        Play("wait 0.7");
        Assert.NotNull(Shown("ui/money"));
        Assert.Null(Shown("splash"));
    }

    [Fact]
    public void VersionCheck_AnotherVersionOpensTheUpdatePanel()
    {
        Serve("2");
        Play("start", "wait 4");
        Assert.NotNull(Shown("ui/genxingrp"));
        // While the update panel is open, the player's duck is not spawned.
        Assert.Null(Shown("durkgrp/durk1(Clone)"));
        Assert.Contains("open https://store.example/durkno2", Play("click goupdate"));
        Play("click closegenxin");
        Assert.Null(Shown("ui/genxingrp"));
    }

    [Fact]
    public void FirstRun_ShowsTheTutorialTheStoryAndTheUnlockPanel()
    {
        // No Seed, so there is no save and the game takes its first-run path.
        Play("start", "wait 4");
        Assert.NotNull(Shown("ui/xinshougrp"));
        Assert.EndsWith("\"那个冬天\"", Shown("ui/word/wordgrp/wordmodel(Clone)"));
        Play("click closexinshou", "wait 8");
        Assert.Null(Shown("ui/xinshougrp"));
        // Counting on the "wordgrp/" prefix counts every word line, so five lines means five story
        // sentences after 8 seconds.
        Assert.Equal(5, Count("ui/word/wordgrp/"));
        Play("wait 3");
        Assert.EndsWith("\"解锁:受伤鸭\"", Shown("ui/lockgrp/lockdurkname"));
        Play("click endlock");
        Assert.Null(Shown("ui/lockgrp"));
        Assert.Equal(0, Count("ui/word/"));
    }

    [Fact]
    public void SaveAndResume_RestoresProgressAndSavesEachChange()
    {
        Seed(lv: 3, exp: 42, money: 5000, factorylv: 4, channenglv: 2, lixianlv: 3, newfactorylv: 5, remaindurk: 6);
        Play("start", "wait 3.2");
        // The head frame index is level minus one: lv 3 shows h2, as lv 2 shows h1 and lv 19 shows
        // h18 elsewhere.
        Assert.EndsWith("[h2]", Shown("ui/head"));
        Assert.EndsWith("[expprogress 0.05]", Shown("ui/expprogress"));
        // 5000 seeded plus one tick at factorylv 4, which pays 7 coins a second (see the row 1
        // description below).
        Assert.EndsWith("\"5007\"", Shown("ui/money"));
        Assert.EndsWith("<factory2-4>", Shown("factory2"));
        // The six saved ducks plus one spawned at start, all at the player's level 3. The trailing
        // space keeps the prefix from also matching longer names.
        Assert.Equal(7, Count("enemygrp/3 "));
        Play("click closelixian", "click openfactory");
        // Rows 1 to 4 describe factorylv, channenglv, newfactorylv and lixianlv respectively, as
        // the purchases in this and the other tests confirm.
        Assert.Contains("(7金币/秒)", Shown("ui/factoryp/factorygrp/1/description"));
        Assert.Contains("(4.5秒/只)", Shown("ui/factoryp/factorygrp/2/description"));
        Assert.Contains("最大18只", Shown("ui/factoryp/factorygrp/3/description"));
        Assert.Contains("30分钟", Shown("ui/factoryp/factorygrp/4/description"));
        Play("click 3/buy", "wait 1");
        // The wait lets the save run. The saved duck count must match the ducks actually on the
        // field.
        Assert.Equal(6, Saved("newfactorylv"));
        Assert.Equal(Count("enemygrp/3 "), Saved("remaindurk"));
    }

    [Fact]
    public void OfflineReward_HalfTheSecondsAway_TwiceAfterAnAd()
    {
        // At lv 2, away 400 seconds, the reward is 400 / 2 = 200, below the cap at lixianlv 1.
        Seed(lv: 2, away: 400);
        Play("start", "wait 3.2");
        Assert.EndsWith("\"离线经验:200\"", Shown("ui/lixiangrp/lixianexp"));
        Play("click closelixian");
        Assert.Null(Shown("ui/lixiangrp"));
        Assert.Equal(200, Saved("exp"));
        // Seeding again overwrites the save, so the second start sees the same 400 seconds away.
        Seed(lv: 2, away: 400);
        Play("start", "wait 3.2", "click dbcloselixian");
        // The panel stays for the ad's callback and closes within 0.1 s, with the reward doubled
        // to 400.
        Assert.NotNull(Shown("ui/lixiangrp"));
        Play("wait 0.1");
        Assert.Null(Shown("ui/lixiangrp"));
        Assert.Equal(400, Saved("exp"));
    }

    [Fact]
    public void Walking_ATapOnTheGroundWalksThere_NotWhileAMenuIsOpen()
    {
        // One second is enough to walk from the start to (3, -5). The stored z of -0.3 is part of
        // the expected line.
        Play("start", "wait 4", "tap 3 -5", "wait 1.1");
        Assert.StartsWith("durkgrp/durk1(Clone) (3, -5, -0.3)", Shown("durkgrp/durk1(Clone)"));
        // With the factory menu open, the tap at (-3, -5) is ignored and the duck stays where it
        // was.
        Play("click openfactory", "tap -3 -5", "wait 1.1");
        Assert.StartsWith("durkgrp/durk1(Clone) (3, -5, -0.3)", Shown("durkgrp/durk1(Clone)"));
    }

    [Fact]
    public void DuckFarm_ADuckEachIntervalUpToTheCapacity_WithinTheField()
    {
        Play("start", "wait 4");
        // One duck of level 1 exists at start, a second after 5 s, and the count stops at 10
        // however long the wait.
        Assert.Equal(1, Count("enemygrp/1 "));
        Play("wait 5");
        Assert.Equal(2, Count("enemygrp/1 "));
        Play("wait 60");
        Assert.Equal(10, Count("enemygrp/1 "));
        Assert.All(Object.FindObjectsOfType<enmy>(), duck =>
        {
            Assert.InRange(duck.transform.position.x, -8.33f, 7.52f);
            Assert.InRange(duck.transform.position.y, -8.4f, 4f);
        });
    }

    [Fact]
    public void Catching_ADuckGivesEightTimesItsLevel_ItsSoulsFlyOffAndGo()
    {
        Seed(lv: 2);
        Play("start", "wait 3.2", "click closelixian");
        // With no seed beyond lv 2 there is exactly one duck on the field. Moving it to this point
        // gets it caught within 0.1 s.
        Object.FindObjectsOfType<enmy>().Single().transform.position = new Vector3(0.5f, 0, -0.5f);
        Assert.Contains("sound: durkjiao", Play("wait 0.1"));
        // Eight times level 2 gives 16 experience, and eight souls appear, all gone 1.5 s later.
        Assert.Equal(16, Saved("exp"));
        Assert.Equal(0, Count("enemygrp/2 "));
        Assert.Equal(8, Count("soulgrp/"));
        Play("wait 1.5");
        Assert.Equal(0, Count("soulgrp/"));
    }

    [Fact]
    public void Income_CoinsEverySecondWithAFloatingPlus()
    {
        Seed(factorylv: 2, money: 100);
        Play("start", "wait 3.2");
        // factorylv 2 pays 2 a second. 100 becomes 102 at the first tick, then 108 after three
        // more, and each change is saved.
        Assert.EndsWith("\"102\"", Shown("ui/money"));
        Assert.EndsWith(" +2", Shown("moneyshowgrp/moneyshow(Clone)/text"));
        Play("wait 3");
        Assert.EndsWith("\"108\"", Shown("ui/money"));
        Assert.Equal(108, Saved("money"));
    }

    [Fact]
    public void Upgrades_BuyingRaisesARowForItsPrice()
    {
        Seed(lv: 3, money: 1000, factorylv: 3);
        Play("start", "wait 3.2", "click closelixian", "click openfactory");
        Assert.EndsWith("\"150\"", Shown("ui/factoryp/factorygrp/0/price"));
        Assert.EndsWith("\"360\"", Shown("ui/factoryp/factorygrp/1/price"));
        Assert.Null(Shown("factory2"));
        Play("click 1/buy");
        // 1000 plus one tick at factorylv 3 (4 coins) is 1004. The click is checked with no wait,
        // so no further tick is counted.
        Assert.Equal(1004 - 360, Saved("money"));
        // Buying row 1 takes factorylv from 3 to 4. Level 4 is where factory2 appears and income
        // becomes 7 a second.
        Assert.EndsWith("<factory2-4>", Shown("factory2"));
        Assert.Contains("(7金币/秒)", Shown("ui/factoryp/factorygrp/1/description"));
        Play("click 0/buy");
        Assert.Equal(1004 - 360 - 150, Saved("money"));
        // Buying row 0 adds a duck of the player's level, making two level-3 ducks.
        Assert.Equal(2, Count("enemygrp/3 "));
        Assert.EndsWith("\"购买成功\"", Shown("ui/tipgrp/tip(Clone)"));
        Play("click closefactory");
        Assert.Null(Shown("ui/factoryp"));
    }

    [Fact]
    public void LevelUp_AFullBarShowsTheHand_UpdatelvBringsTheNextDuckAndItsStory()
    {
        // At lv 1, 200 experience fills the bar; RuleTests shows that 199 does not.
        Seed(exp: 200);
        Play("start", "wait 3.2", "click closelixian");
        Assert.NotNull(Shown("ui/hand"));
        Play("click updatelv", "wait 0.1");
        Assert.Null(Shown("ui/hand"));
        Assert.EndsWith("[h1]", Shown("ui/head"));
        // Levelling up replaces the player's durk1 with durk2 and starts the next story. The
        // unlock panel follows about nine seconds later.
        Assert.Null(Shown("durkgrp/durk1(Clone)"));
        Assert.NotNull(Shown("durkgrp/durk2(Clone)"));
        Assert.EndsWith("\"伤已经好的差不多了\"", Shown("ui/word/wordgrp/wordmodel(Clone)"));
        Assert.Equal(2, Saved("lv"));
        Play("wait 9.1");
        Assert.EndsWith("\"解锁:留宿鸭\"", Shown("ui/lockgrp/lockdurkname"));
    }

    [Fact]
    public void Boosts_EachStartsAfterAnAd_WithItsCountdown()
    {
        Seed();
        Play("start", "wait 3.2", "click closelixian", "click openkj");
        // Each boost runs after its ad callback, which the 0.02 s wait lets complete before the
        // next click.
        foreach (var boost in new[] { "k1", "k2", "k3", "k4" }) Play("click " + boost, "wait 0.02");
        Play("wait 2", "click closekj");
        Assert.Null(Shown("ui/kjgrp"));
        Play("click openkj");
        // After about two seconds, k1 and k2 show a 15-minute countdown and k3 and k4 a 5-minute
        // one.
        Assert.EndsWith("\"剩余14:59\"", Shown("ui/kjgrp/k1timeshow"));
        Assert.EndsWith("\"剩余14:59\"", Shown("ui/kjgrp/k2timeshow"));
        Assert.EndsWith("\"剩余4:59\"", Shown("ui/kjgrp/k3timeshow"));
        Assert.EndsWith("\"剩余4:59\"", Shown("ui/kjgrp/k4timeshow"));
        // Under the boosts the duck has moved off its starting point without any tap.
        Assert.DoesNotContain("(0, 0, -0.3)", Shown("durkgrp/durk1(Clone)"));
    }

    [Fact]
    public void BonusWalker_CrossesEveryMinute_FiftyTapsPayAHundredCoins()
    {
        Seed();
        Play("start", "wait 3.2", "click closelixian");
        // The walker appears after a minute with an alert sound and leaves 19 s later. The next
        // one comes a minute after the first.
        Assert.Contains("sound: alert", Play("wait 60.1"));
        Assert.NotNull(Shown("enemygrp/dage(Clone)"));
        Play("wait 19");
        Assert.Null(Shown("enemygrp/dage(Clone)"));
        Play("wait 41");
        var walker = Object.FindObjectsOfType<dage>().Single();
        int money = Saved("money");
        // The hold counts as the first tap, so 48 more make 49 without pay and the next one is the
        // fiftieth.
        string output = Hold(walker.transform.position, "0.5");
        for (int i = 0; i < 48; i++) output += Play(Tap(walker.transform.position), "wait 0.1");
        Assert.DoesNotContain("sound: dagemoney", output);
        output += Play(Tap(walker.transform.position), "wait 0.1");
        Assert.Contains("sound: dagemoney", output);
        Assert.Null(Shown("enemygrp/dage(Clone)"));
        Assert.Equal(10, Count("coingrp/"));
        // About 5.4 s pass between reading money and the check, so the range leaves room for
        // income ticks on top of the 100.
        Assert.InRange(Saved("money") - money, 100, 110);
    }

    [Fact]
    public void Gallery_PagesThroughTheUnlockedLevels()
    {
        Seed(lv: 2);
        Play("start", "wait 3.2", "click closelixian", "click opentujian");
        // lv 2 unlocks pages d0 and d1. Paging past the last unlocked one shows a tip and keeps
        // d1.
        Assert.EndsWith("[d0]", Shown("ui/tujian/tujiandurk"));
        Assert.Contains("\"那个冬天 / 他满身是伤的", Shown("ui/tujian/tujiandes"));
        Play("click nextpage");
        Assert.EndsWith("[d1]", Shown("ui/tujian/tujiandurk"));
        Assert.Contains("\"伤已经好的差不多了 / ", Shown("ui/tujian/tujiandes"));
        Play("click nextpage");
        Assert.EndsWith("\"未解锁\"", Shown("ui/tipgrp/tip(Clone)"));
        Assert.EndsWith("[d1]", Shown("ui/tujian/tujiandurk"));
        Play("click lastpage");
        Assert.EndsWith("[d0]", Shown("ui/tujian/tujiandurk"));
        Play("click closetujian");
        Assert.Null(Shown("ui/tujian"));
    }

    [Fact]
    public void Music_TappingTheSignTogglesSound_KeptBetweenRuns()
    {
        Play("start", "wait 4");
        // The first toggle is a hold at the sign, the second a plain tap. Either switches the
        // sound.
        Hold(new Vector3(6.5f, 3), "0.3");
        Assert.EndsWith("<musicoff>", Shown("paizi"));
        // With sound off, clicking prints no sound line.
        Assert.DoesNotContain("sound:", Play("click openfactory"));
        // Starting again in the same save folder keeps the setting.
        Play("start", "wait 4");
        Assert.EndsWith("<musicoff>", Shown("paizi"));
        Play("tap 6.5 3");
        Assert.EndsWith("<musicon>", Shown("paizi"));
        Assert.Contains("sound: bt", Play("click openfactory"));
    }

    [Fact]
    public void DeleteData_StartsTheGameAfresh()
    {
        Seed(lv: 3, money: 5000);
        Play("start", "wait 3.2", "click deletedata", "wait 1");
        Assert.NotNull(Shown("ui/xinshougrp"));
        Assert.EndsWith("[h0]", Shown("ui/head"));
        // Both the seeded lv 3 and the 5000 coins are gone from the save after the reset.
        Assert.Equal(1, Saved("lv"));
        Assert.Equal(1, Saved("money"));
    }
}
