/*
 * Drives start-up and the menu the way a player would: tests load the start-up scene, let engine
 * time pass with Engine.Advance, press buttons by name through Program.Click, then check the
 * objects present, fade alphas, dialog text from Program.Show, console output and FB's logged
 * events. Fades and scene loads finish only after set seconds, so the advance lengths are part of
 * each check. Two tests end a run with Engine.Quit and NewRun to see what local data survives a
 * restart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Start-up and the menu, as the example composes them.
/// </summary>
public class MenuTests : Harness
{
    /// <summary>
    /// Read from the asserts: at 1.5 s the remote settings are loaded but Main is not; by 3.1 s
    /// Main exists under the active preloader; by 4.3 s the preloader is off, Splash is gone and
    /// the top banner is shown.
    /// </summary>
    [Fact]
    public void StartUpWaitsForTheSplashThenLoadsTheMenuBehindThePreloader()
    {
        SceneManager.LoadScene(0);
        Engine.Advance(1.5f);
        Assert.Null(Find("Main"));
        Assert.True(Drakesio.Remote.Loaded);

        Engine.Advance(1.6f);
        Assert.True(Find("Preloader").activeSelf);
        Assert.NotNull(Find("Main"));
        Engine.Advance(1.2f);

        Assert.False(Find("Preloader").activeSelf);
        Assert.Null(Find("Splash"));
        Assert.Contains("[ads] showing banner at Top", Output.ToString());
    }

    [Fact]
    public void ScenesLoadRaisesChangeThenCoversTheScreenThenRaisesLoaded()
    {
        StartMenu();
        var steps = new List<string>();
        var preloader = Find<CanvasGroup>("Preloader");
        Drakesio.Scenes.Change += (current, target) => steps.Add($"change {current}>{target}");
        // Recorded when Loaded fires: the preloader's alpha and whether Main still exists, so the
        // expected line proves the screen was fully covered and the menu already unloaded by then.
        Drakesio.Scenes.Loaded += index => steps.Add($"loaded {index}, covered {preloader.alpha}, menu {Find("Main") != null}");

        Drakesio.Scenes.Load(2);
        // Change is raised inside Load itself, before any time passes; Loaded comes only after the
        // 1.2 s.
        Assert.Equal(new[] { "change 1>2" }, steps);
        Engine.Advance(1.2f);

        Assert.Equal(new[] { "change 1>2", "loaded 2, covered 1, menu False" }, steps);
    }

    [Fact]
    public void MenuHidesAllItsElementsBeforeItDeactivatesAndShowsThemOnClose()
    {
        StartMenu();
        var title = Find<CanvasGroup>("Title");
        var buttons = Find<CanvasGroup>("Buttons");
        // Lengthening the title's fade to 0.6 s makes it the slowest element: at 0.5 s the buttons
        // are faded but Main stays active, and only once 0.7 s have passed, beyond 0.6, is Main
        // deactivated.
        Find<FadeTransition>("Title").Set("m_Duration", 0.6f);

        Program.Click("Mode");
        Assert.True(Find("ModeSelector").activeSelf);
        Engine.Advance(0.5f);
        Assert.Equal(0f, buttons.alpha);
        Assert.True(Find("Main").activeSelf);
        Engine.Advance(0.2f);

        Assert.False(Find("Main").activeSelf);
        Assert.Equal((0f, 0f), (title.alpha, buttons.alpha));
        Assert.Equal(1f, Find<CanvasGroup>("ModeSelector").alpha);

        Program.Click("Close");
        Engine.Advance(0.7f);
        Assert.True(Find("Main").activeSelf);
        Assert.Equal((1f, 1f), (title.alpha, buttons.alpha));
        Assert.False(Find("ModeSelector").activeSelf);
    }

    [Fact]
    public void ModeChoiceIsShownAndKeptAcrossRuns()
    {
        StartMenu();
        Program.Click("Mode");
        Assert.Equal("Get the best score in 2mn", Find<TMPro.TextMeshProUGUI>("Description").text);
        Assert.Equal(1f, Find("Classic").transform.localScale.x);
        Program.Click("BattleRoyale");
        // NewRun drops the prefs held in memory and reads the file again, so the choice survives
        // only if it reached the disk by now.
        Engine.Quit();

        NewRun();
        StartMenu();
        Program.Click("Mode");

        Assert.Equal(GameMode.BattleRoyale, Drakesio.Game.Mode);
        Assert.Equal((0.9f, 1f), (Find("Classic").transform.localScale.x, Find("BattleRoyale").transform.localScale.x));
    }

    [Fact]
    public void RestorePurchasesShowsItsOneButtonDialog()
    {
        StartMenu();
        Program.Click("Settings");
        Program.Click("Restore");

        Assert.Equal("Dialog: active at (0, 0) scale 1: Purchases were automatically restored | Close", Program.Show("Dialog"));
        Program.Click("Close");
        Engine.Advance(0.5f);
        Assert.False(Find("Dialog").activeSelf);
        Assert.True(Find("Settings").activeSelf);
    }

    [Fact]
    public void ExitPromptOpensOnceNoClosesItAndYesQuits()
    {
        StartMenu();
        Program.Run(new[] { "key", "Escape" });
        var prompt = Program.Show("Dialog");
        Assert.EndsWith("Are you sure you want to exit? | Yes | No", prompt);

        // With the prompt up, these clicks and a second Escape must leave the dialog showing the
        // same prompt.
        Program.Click("Settings");
        Program.Click("Restore");
        Program.Run(new[] { "key", "Escape" });
        Assert.Equal(prompt, Program.Show("Dialog"));
        Program.Click("No");
        Engine.Advance(0.5f);
        Assert.False(Find("Dialog").activeSelf);
        Assert.False(Engine.QuitRequested);

        Program.Run(new[] { "key", "Escape" });
        Program.Click("Yes");
        // The stub's Application.Quit only sets this flag, so the test reads it instead of the
        // process ending.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void NoAdsPurchaseIsRefusedUnpaidAndItsFailureShown()
    {
        StartMenu();
        Program.Click("NoAds");

        Assert.EndsWith("The purchase failed: PaymentDeclined | Close", Program.Show("Dialog"));
        Assert.Contains("[audio] error", Output.ToString());
        Assert.False(Drakesio.Ads.NoAds);
    }

    [Fact]
    public void APaidPurchaseWithoutAValidReceiptUnlocksNothing()
    {
        StartMenu();
        StandardPurchasingModule.TestPays = true;
        Program.Click("NoAds");

        Assert.Contains("Invalid receipt, not unlocking content", Output.ToString());
        Assert.False(Drakesio.Ads.NoAds);
    }

    [Fact]
    public void OwnedNoAdsShowsNoBanner()
    {
        StartMenu();
        Drakesio.Ads.NoAds = true;
        Engine.Quit();
        NewRun();
        // The first start logged a banner before NoAds was set; clearing keeps only what the
        // second start writes.
        Output.GetStringBuilder().Clear();
        StartMenu();

        Assert.DoesNotContain("[ads] showing banner", Output.ToString());
    }

    [Fact]
    public void PlayLogsTheGameStartedWithItsMode()
    {
        StartMenu();
        Program.Click("Play");
        Engine.Advance(1.2f);
        Drakesio.Game.Mode = GameMode.BattleRoyale;
        Drakesio.Scenes.Load(2);
        Engine.Advance(1.2f);

        // One GameStarted event per round, each with its mode parameter: timed for the mode the
        // menu started with, royale after the switch to BattleRoyale.
        Assert.Equal(new[] { "mode=timed", "mode=royale" }, Events("GameStarted"));
    }
}
