/*
 * Exercises a round's lifecycle in the game scene, from the menu through the countdown and the
 * clock to the completion report and the return to the menu. Tests subscribe to Drakesio's clock,
 * Started and Finished events and read analytics through Events, which accumulate across rounds
 * within a run. Battle royale is checked for its placing rules and for reporting once per round.
 * Other tests check off-screen pointers, map construction from MapInfo, rival names drawn from the
 * remote pool, and the interstitial chance set through StartMenu.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A round in the game scene: its start, its timer, its end and the way back to the menu.
/// </summary>
public class RoundTests : Harness
{
    [Fact]
    public void ClassicRoundCountsDownRunsTheClockToZeroReportsAndGoesBackToTheMenu()
    {
        StartMenu();
        var countdown = new List<int>();
        var clock = new List<int>();
        Drakesio.Clock.CountdownTick += countdown.Add;
        Drakesio.Clock.Tick += clock.Add;

        PlayRound(GameMode.Classic);
        // Six dragons: the player and five rivals.
        Assert.Equal(6, Drakesio.Dragons.List.Count);
        Assert.NotNull(Find("Tutorial"));
        // Alone on the map, the player's dragon lives to the end of the clock.
        Rivals().ForEach(rival => rival.GetComponent<RespawnController>().Die());
        Engine.Advance(4f);
        Assert.Equal(new[] { 3, 2, 1, 0 }, countdown);
        Assert.Null(Find("Tutorial"));

        // The countdown ends at 4 seconds. At 122.5 seconds the round has not completed, and by
        // 123.5 it has.
        Engine.Advance(118.5f);
        Assert.Empty(Events("GameCompleted"));
        Engine.Advance(1f);
        // The clock ticks every second from 120 down to 0, which makes 121 ticks.
        Assert.Equal(Enumerable.Range(0, 121).Reverse(), clock);
        var player = Find<Dragon>("Player");
        // A classic round reports its mode as timed, with the player's XP as score.
        Assert.Equal(new[] { $"score={player.XP},kills=0,level={player.Level},mode=timed" }, Events("GameCompleted"));

        // About 4.5 seconds after completion the menu scene is back and the round scene is gone.
        Engine.Advance(4.5f);
        Assert.NotNull(Find("Main"));
        Assert.Null(Find("Round"));
    }

    [Fact]
    public void BattleRoyaleEndsWithOneDragonLeftOrWithThePlayersAndCountsItsPlace()
    {
        StartMenu();
        var survivor = Drakesio.Skins.List.OfType<ObjectiveSkin>().Last();

        // Removed with the most XP while five rivals remain: sixth, and the round finishes once.
        var finishes = 0;
        System.Action finished = () => finishes++;
        Drakesio.Finished += finished;
        PlayRound(GameMode.BattleRoyale);
        Engine.Advance(4f);
        Feed(Find<Dragon>("Player"));
        Find<RespawnController>("Player").Die();
        Engine.Advance(5f);
        // Finished is unsubscribed before the next round, so the count covers this round only.
        Drakesio.Finished -= finished;
        Assert.Equal((6, 1), (survivor.Progress, finishes));

        // The last dragon left, with less XP than the last rival removed: first.
        PlayRound(GameMode.BattleRoyale);
        Engine.Advance(4f);
        Rivals().Skip(1).ToList().ForEach(rival => rival.GetComponent<RespawnController>().Die());
        Engine.Step();
        // Still only the first round's report: with one rival and the player left, the round goes
        // on.
        Assert.Single(Events("GameCompleted"));
        Feed(Rivals().Single());
        Rivals().Single().GetComponent<RespawnController>().Die();
        Engine.Step();

        // The fed last rival had more XP than the player's 0, yet the player is last alive, so it
        // places first and completes the objective skin.
        Assert.Equal("score=0,kills=0,level=0,mode=royale", Events("GameCompleted").Last());
        Assert.True(survivor.Done);
        // The player dying after the round has ended adds no second report.
        Find<RespawnController>("Player").Die();
        Engine.Step();
        Assert.Equal(2, Events("GameCompleted").Length);
        Engine.Advance(4.5f);
        Assert.NotNull(Find("Main"));
    }

    [Theory]
    [InlineData(GameMode.Classic)]
    [InlineData(GameMode.BattleRoyale)]
    public void ARoundStartsAgainAfterOneThatEndedEarly(GameMode mode)
    {
        StartMenu();
        var starts = 0;
        System.Action started = () => starts++;
        Drakesio.Started += started;
        PlayRound(mode);
        Engine.Advance(5f);
        Find<RespawnController>("Player").Die();
        Engine.Advance(5f);
        // The first round ends early with one report.
        Assert.Single(Events("GameCompleted"));

        PlayRound(mode);
        Engine.Advance(5f);
        Drakesio.Started -= started;

        // Two starts but still one report: the second round is running, and the first is not
        // reported again.
        Assert.Equal(2, starts);
        Assert.Equal(2, Events("GameStarted").Length);
        Assert.Single(Events("GameCompleted"));
    }

    [Fact]
    public void PointersShowAtTheScreenEdgeForTheNearestRivalsOutOfView()
    {
        StartMenu();
        PlayRound(GameMode.Classic);
        var rivals = Rivals();
        var player = Find<Dragon>("Player");
        player.transform.position = Vector3.zero;
        // The nearest come last in the order the rivals were registered.
        rivals[4].transform.position = new Vector3(2f, 3f, 0f);
        rivals[3].transform.position = new Vector3(20f, 0f, 0f);
        for (int i = 0; i < 3; i++)
        {
            rivals[i].transform.position = new Vector3(-25f, -i * 4f, 0f);
        }
        Engine.Advance(0.6f);

        var pointers = Engine.SceneObjects().Where(go => go.name == "Pointer(Clone)").ToList();
        // The pool holds three pointers. The one left for an in-view rival stays inactive.
        Assert.Equal(3, pointers.Count);
        Assert.Single(pointers, pointer => !pointer.activeSelf);
        var right = pointers.Single(pointer => pointer.activeSelf && pointer.GetComponentInChildren<TMPro.TextMeshPro>().text == rivals[3].Name);
        // The right-edge pointer sits at x = 1080/1920 × 10 = 5.625 in line with the rival and
        // points along +x.
        Assert.Equal(new Vector2(1080f / 1920f * 10f, 0f), (Vector2)right.transform.position);
        Assert.True(((Vector2)right.transform.up - new Vector2(1f, 0f)).magnitude < 0.001f);

        // Rivals gone below the pool size leave their arrows for a rival that comes later.
        rivals.Skip(1).ToList().ForEach(rival => rival.GetComponent<RespawnController>().Die());
        Engine.Step();
        var late = Object.Instantiate(rivals[0].gameObject, new Vector3(25f, 0f, 0f), Quaternion.identity, rivals[0].transform.parent).GetComponent<Dragon>();
        Engine.Advance(0.6f);
        var shown = Engine.SceneObjects().Where(go => go.name == "Pointer(Clone)" && go.activeSelf);
        // OrderBy on a bool puts false first, so the expected order is rivals[0] then the late
        // clone.
        Assert.Equal(new[] { rivals[0].Name, late.Name }, shown.Select(pointer => pointer.GetComponentInChildren<TMPro.TextMeshPro>().text).OrderBy(name => name == late.Name));
    }

    [Fact]
    public void MapIsBuiltFromTheMapInfo()
    {
        StartMenu();
        PlayRound(GameMode.Classic);
        var info = Drakesio.Remote.MapInfo;

        Assert.Equal(new Vector2(150f, 150f), Find<SpriteRenderer>("Map").size);
        Assert.Equal(new Vector2(150f, 150f), Find<SpriteRenderer>("Fog").size);
        // The map and fog are 150 by 150, and the mask scales to 30.2.
        Assert.Equal(30.2f, Find("Mask2").transform.localScale.x, 3);
        var resources = Find("Resources").transform;
        Assert.Equal(info.Resources.Length, resources.childCount);
        for (int i = 0; i < info.Resources.Length; i++)
        {
            var resource = resources.GetChild(i);
            // Resource index 0 makes a tree and any other index a house, in MapInfo order.
            Assert.Equal(info.Resources[i].Index == 0 ? "Tree(Clone)" : "House(Clone)", resource.name);
            Assert.Equal(info.Resources[i].Position, (Vector2)resource.position);
        }
        Assert.Equal(info.Resources.Length, Drakesio.Resources.List.Count);
        // The six dragons stand on six distinct spawner positions from MapInfo.
        Assert.Equal(6, Drakesio.Dragons.List.Select(dragon => (Vector2)dragon.transform.position).Distinct().Intersect(info.Spawners).Count());
    }

    [Fact]
    public void RivalsTakeNamesFromThePoolRoundAfterRoundAndThePlayerItsOwn()
    {
        StartMenu();
        Assert.Equal("Player", NamesOfARound()[0]);
        Drakesio.Names.Username = "Nova";

        for (int round = 0; round < 4; round++)
        {
            var names = NamesOfARound();
            Assert.Equal("Nova", names[0]);
            // Six distinct names: the player's own plus five drawn from the remote pool, checked
            // over four rounds.
            Assert.Equal(6, names.Distinct().Count());
            Assert.All(names.Skip(1), name => Assert.Contains(name, Drakesio.Remote.FakeNames));
        }
    }

    private static string[] NamesOfARound()
    {
        PlayRound(GameMode.Classic);
        // Sorting by !IsPlayer puts the player first, since false orders before true.
        var names = Drakesio.Dragons.List.OrderBy(dragon => !dragon.IsPlayer).Select(dragon => dragon.Name).ToArray();
        Find<RespawnController>("Player").Die();
        Engine.Advance(5f);
        return names;
    }

    [Fact]
    public void AnInterstitialShowsByChanceOnTheWayBackToTheMenu()
    {
        StartMenu(interstitialChance: 1f);
        PlayRound(GameMode.Classic);
        Find<RespawnController>("Player").Die();
        Engine.Advance(5f);
        Assert.Contains("[ads] showing video 'default'", Output.ToString());
        Assert.Single(Events("WatchedInterstitialVideo"));

        // NewRun starts a fresh run, so the second check sees no interstitial event carried over.
        NewRun();
        StartMenu(interstitialChance: 0f);
        PlayRound(GameMode.Classic);
        Find<RespawnController>("Player").Die();
        Engine.Advance(5f);
        Assert.Empty(Events("WatchedInterstitialVideo"));
    }
}
