/*
 * Checks skin unlock progress and selection against the game's bookkeeping. Objective progress is
 * driven directly through Game.GameFinished with the mode set first. Retention progress is driven
 * by a stored last-play date, and selection is checked across a quit and a new run.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The skins' unlock rules and their selection.
/// </summary>
public class SkinsTests : Harness
{
    [Fact]
    public void ObjectiveSkinKeepsTheBestPlaceOfItsModeAndUnlocksOnTheFirst()
    {
        StartMenu();
        var champion = Drakesio.Skins.List.OfType<ObjectiveSkin>().First();
        Drakesio.Game.Mode = GameMode.Classic;
        Drakesio.Game.GameFinished(2, 40, 0, 1);
        Drakesio.Game.GameFinished(4, 10, 0, 0);
        // Progress is the best first argument plus one for the classic mode: 2 gives 3, and the
        // later 4 does not lower it.
        Assert.Equal(3, champion.Progress);

        Drakesio.Game.Mode = GameMode.BattleRoyale;
        // A battle royale result leaves the classic skin untouched, and the classic 1 brings it to
        // 2.
        Drakesio.Game.GameFinished(0, 40, 0, 1);
        Drakesio.Game.Mode = GameMode.Classic;
        Drakesio.Game.GameFinished(1, 40, 0, 1);
        Assert.Equal(2, champion.Progress);
        Assert.False(champion.Done);

        Drakesio.Game.GameFinished(0, 40, 0, 1);
        Assert.True(champion.Done);
    }

    [Fact]
    public void RetentionSkinCountsConsecutiveDaysOnly()
    {
        StartMenu();
        Skin Faithful() => Drakesio.Skins.List.OfType<RetentionSkin>().Single();
        Assert.Equal(1, Faithful().Progress);

        void PlayAgainAfter(int days)
        {
            // The skin's last-play date is moved back by the given days before restarting the run.
            Drakesio.Local.SetString("Faithful-ls", DateTime.Now.Date.AddDays(-days).ToString());
            Engine.Quit();
            NewRun();
            StartMenu();
        }

        // A gap of three days resets the streak to 1. A gap of one day raises it to 2, which
        // completes this two-day skin.
        PlayAgainAfter(3);
        Assert.Equal(1, Faithful().Progress);
        PlayAgainAfter(1);
        Assert.Equal(2, Faithful().Progress);
        Assert.True(Faithful().Done);

        // A second run on the same day keeps the streak of 2 (read by a skin that needs 3 days).
        var longer = new RetentionSkin("Faithful", null, 3);
        longer.Setup();
        Assert.Equal(2, longer.Progress);
    }

    [Fact]
    public void OnlyAnUnlockedSkinCanBeSelectedAndTheChoiceIsKept()
    {
        StartMenu();
        var skins = Drakesio.Skins;
        var hunter = skins.List[1];
        var champion = skins.List[2];

        skins.Select(hunter);
        // Selecting the locked hunter skin leaves the first skin current.
        Assert.Same(skins.List[0], skins.Current);
        champion.Unlock();
        skins.Select(champion);
        Assert.Same(champion, skins.Current);
        Assert.Equal(new[] { "dragon_skin_name=Champion" }, Events("SelectedDragonSkin"));

        // After a quit and a new run, the selected Champion is still current.
        Engine.Quit();
        NewRun();
        StartMenu();
        Assert.Equal("Champion", Drakesio.Skins.Current.Name);
    }
}
