/*
 * Exercises a played round through the shared harness. Each test starts from the menu, plays a
 * classic round, then drives the engine with Advance and Step while moving dragons and resources
 * by hand. StartRound and TreesInTheFire lay out a predictable map: the player sits at the origin,
 * resources are parked far below, and chosen trees are stacked two units ahead. Assertions read
 * dragon state, scene objects found by name, recorded events and console output. The tests read
 * the live lists of resources, dragons and rivals, so setup steps run in order before positions
 * are set.
 */
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a round: flying, burning, the rivals' choices, kills, the leaderboard, death and respawn.
/// </summary>
public class PlayTests : Harness
{
    /// <summary>
    /// Calls Find on every access instead of caching, so a test can read the dragon again after it
    /// has died and respawned.
    /// </summary>
    private Dragon player => Find<Dragon>("Player");

    /// <summary>
    /// Starts a classic round with the player's dragon at the centre; the resources are moved away
    /// to the map's edge, and the rivals are kept only when asked.
    /// </summary>
    private void StartRound(bool rivals = false)
    {
        StartMenu();
        PlayRound(GameMode.Classic);
        if (!rivals)
        {
            // Removes each rival through its RespawnController, leaving the player alone unless
            // rivals were asked for.
            Rivals().ForEach(rival => rival.GetComponent<RespawnController>().Die());
        }
        // Every resource is parked at y = -29, just inside the radius-30 edge that the flying test
        // checks, so none starts in the player's fire.
        Drakesio.Resources.List.ToList().ForEach(resource => resource.transform.position = new Vector3(0f, -29f, 0f));
        player.transform.position = Vector3.zero;
        // Four seconds cover the start countdown, which ticks 3, 2, 1, 0 in the round tests, so
        // the round is running when the test body begins.
        Engine.Advance(4f);
    }

    /// <summary>
    /// Puts that many trees in front of the player's dragon, inside its fire.
    /// </summary>
    private static List<Resource> TreesInTheFire(int count)
    {
        // Trees are the resources worth 5 XP. If fewer than count exist, Take returns only those.
        var trees = Drakesio.Resources.List.Where(resource => resource.XP == 5).Take(count).ToList();
        // All of them are stacked at (0, 2), two units in front of the player at the origin. The
        // burning test treats that spot as inside the fire and (0, -2) as outside it.
        trees.ForEach(tree => tree.transform.position = new Vector3(0f, 2f, 0f));
        return trees;
    }

    /// <summary>
    /// Vector2.Angle gives the unsigned angle in degrees, from 0 to 180, so the turning side does
    /// not matter.
    /// </summary>
    private static float Angle(Vector2 from, Vector2 to)
    {
        return Vector2.Angle(from, to);
    }

    /// <summary>
    /// A rival that stands still: its controller no longer steers it.
    /// </summary>
    private static void Freeze(Dragon rival)
    {
        // Both steps are needed for a still rival: disabling stops new steering, and zeroing
        // clears the direction it already had.
        rival.Controller.enabled = false;
        rival.Controller.Direction = Vector2.zero;
    }

    [Fact]
    public void TheDragonFliesWhereTheTouchDragsTurnsSmoothlyAndStaysOnTheMap()
    {
        StartRound();
        var graphics = Find("Spine").transform;
        var boundaries = 0;
        player.ReachBoundaries += () => boundaries++;

        // The first touch at (540, 960) starts the drag. The second, 540 pixels to the right, asks
        // for a heading along +x.
        Program.Touch(new Vector2(540f, 960f));
        Program.Touch(new Vector2(1080f, 960f));
        // Right after the drag the graphics have only turned part of the way, 45 to 89 degrees
        // short of +x, so the turn is not instant.
        Assert.InRange(Angle(graphics.up, new Vector2(1f, 0f)), 45f, 89f);
        Engine.Advance(2f);
        // After two seconds the heading is within 2 degrees, and the dragon has flown 5 to 10
        // units along x.
        Assert.True(Angle(graphics.up, new Vector2(1f, 0f)) < 2f);
        Assert.InRange(player.Position.x, 5f, 10f);
        Program.Release();
        Assert.Equal(new Vector2(1f, 0f), player.Direction);

        // The dragon is put one unit inside radius 30 while still heading outward. A second later
        // its distance must be held at about 30, with ReachBoundaries raised.
        player.transform.position = new Vector3(29f, 0f, 0f);
        Engine.Advance(1f);
        Assert.InRange(player.Position.magnitude, 29.9f, 30.0001f);
        Assert.True(boundaries > 0);
    }

    [Fact]
    public void BurningResourcesGivesXpLevelsUpAndTheResourceBuildsAgain()
    {
        StartRound();
        var trees = TreesInTheFire(5);
        var tree = trees[0];
        // The health bar renderer is the visible part of the bar. The test expects it on while the
        // tree burns and off once the tree is dead.
        var bar = tree.GetComponentInChildren<ResourceHealthBar>().GetComponent<MeshRenderer>();
        var fires = new List<string>();
        tree.transform.Find("SmallFire").GetComponent<SkeletonAnimation>().AnimationState.Complete += entry => fires.Add("small " + entry.Animation.Name);
        tree.transform.Find("BigFire").GetComponent<SkeletonAnimation>().AnimationState.Complete += entry => fires.Add("big " + entry.Animation.Name);
        // A house that needs level 2 and a tree behind the player are controls. At level 0 the
        // house keeps its initial health, and the tree at (0, -2) keeps 10.
        var house = Drakesio.Resources.List.First(resource => resource.MinLevel == 2);
        house.transform.position = new Vector3(0f, 2f, 0f);
        var behind = Drakesio.Resources.List.First(resource => resource.XP == 5 && !trees.Contains(resource));
        behind.transform.position = new Vector3(0f, -2f, 0f);

        Engine.Advance(0.5f);
        Assert.True(bar.enabled);
        // Half a second takes a 10-health tree to about 5, so the stacked trees are expected to
        // die within the next 0.6 seconds.
        Assert.InRange(tree.Health, 4.5f, 5.5f);
        Assert.Equal((house.InitalHealth, 10f), (house.Health, behind.Health));
        Engine.Advance(0.6f);

        Assert.False(tree.IsAlive);
        Assert.False(bar.enabled);
        // Five trees at 5 XP each give 25 XP, which the test expects to reach level 1.
        Assert.Equal(25, player.XP);
        Assert.Equal(1, player.Level);
        Assert.Equal(new[] { "small start" }, fires);
        Engine.Advance(2f);
        // The fire animations complete in this order: the small fire starts and stops, then the
        // big fire starts, loops and stops.
        Assert.Equal(new[] { "small start", "small stop", "big start", "big loop", "big stop" }, fires);
        // Level 1 scales the dragon graphics to 1.2, the same radius the start-bigger test expects
        // at level 1.
        Assert.Equal(1.2f, Find("DragonGraphics").transform.localScale.x, 3);

        // Moved out of the fire, the trees are expected to come back within nine seconds at their
        // full 10 health.
        trees.ForEach(resource => resource.transform.position = new Vector3(0f, -29f, 0f));
        Engine.Advance(9f);
        Assert.True(tree.IsAlive);
        Assert.Equal(10f, tree.Health);
    }

    [Fact]
    public void RivalsHeadForFoodFleeFromEqualsAndHuntTheWeakened()
    {
        StartRound(rivals: true);
        var rival = Rivals()[0];
        // One rival is kept, so its choices depend only on the player and the food. The player
        // starts far away at x = -25.
        Rivals().Skip(1).ToList().ForEach(other => other.GetComponent<RespawnController>().Die());
        player.transform.position = new Vector3(-25f, 0f, 0f);
        rival.transform.position = Vector3.zero;
        var food = Drakesio.Resources.List[0];
        food.transform.position = new Vector3(5f, 0f, 0f);
        // One Step is enough for the rival to pick a direction, within 15 degrees of the food.
        Engine.Step();
        Assert.True(Angle(rival.Direction, food.Position - rival.Position) < 15f);

        // With the player four units away at the same level, the rival must flee straight away
        // from it.
        player.transform.position = new Vector3(0f, 4f, 0f);
        Engine.Step();
        Assert.True(Angle(rival.Direction, rival.Position - player.Position) < 1f);

        // After 27 damage the same player becomes prey, and the rival turns toward it.
        player.TakeDamage(27f);
        Engine.Step();
        Assert.True(Angle(rival.Direction, player.Position - rival.Position) < 15f);

        // A weaker dragon scores higher as prey one level nearer, and a stronger one as a threat
        // one level further up, than when their levels are equal.
        var ai = (AIDragonController)rival.Controller;
        // The food is parked and the player respawned, so only dragon interest is left to compare.
        food.transform.position = new Vector3(0f, -29f, 0f);
        player.Spawn();
        for (int i = 0; i < 3; i++)
        {
            // Three Feeds take the rival to level 2, as the later (2, 3) assertion shows.
            Feed(rival);
        }
        ai.CheckSurrondings();
        var twoLevelsDown = ai.Prey.Interest;
        Feed(player);
        Feed(player);
        ai.CheckSurrondings();
        Assert.True(ai.Prey.Interest > twoLevelsDown);

        Feed(player);
        ai.CheckSurrondings();
        var equal = ai.Threat.Interest;
        for (int i = 0; i < 3; i++)
        {
            Feed(player);
        }
        ai.CheckSurrondings();
        Assert.Equal((2, 3), (rival.Level, player.Level));
        Assert.True(ai.Threat.Interest > equal);
    }

    [Fact]
    public void ABurntRivalDiesLeavesTheRoundAndCountsAsAKill()
    {
        StartRound(rivals: true);
        // The single CumulativeSkin is expected to count only the player's kills, so it stays at 0
        // for a kill between rivals.
        var hunter = Drakesio.Skins.List.OfType<CumulativeSkin>().Single();
        var (victim, killer, prey) = (Rivals()[0], Rivals()[1], Rivals()[2]);
        // A rival's kill counts for the rival only, and a dead dragon gives nothing more.
        while (prey.IsAlive)
        {
            // Damage is repeated until the prey dies, then applied once more to the dead dragon.
            // The killer must end with exactly the prey's level value in XP and one kill.
            killer.Damage(prey);
        }
        killer.Damage(prey);
        Assert.Equal((prey.LevelInfo.Value, 1, 0), (killer.XP, killer.KillsCount, hunter.Progress));

        Rivals().Skip(1).ToList().ForEach(other => other.GetComponent<RespawnController>().Die());
        // The remaining rivals are removed, and the victim is frozen 2.5 units ahead inside the
        // fire. It survives 2.9 seconds but is gone by 3.2.
        Freeze(victim);
        victim.transform.position = new Vector3(0f, 2.5f, 0f);
        Engine.Advance(2.9f);
        Assert.True(victim.IsAlive);

        Engine.Advance(0.3f);
        // Unity's == on a destroyed object compares equal to null, which is how the removal is
        // seen.
        Assert.True(victim == null);
        // Burning the level-0 rival gives the player 10 XP, one kill and one step of the
        // kill-counting skin.
        Assert.Equal((10, 1, 1), (player.XP, player.KillsCount, hunter.Progress));
        Assert.Single(Drakesio.Dragons.List);
    }

    [Fact]
    public void LeaderboardRowsFollowTheXpRanking()
    {
        StartRound(rivals: true);
        Rivals().ForEach(Freeze);
        var playerRow = Find<RectTransform>("PlayerRow");
        // Three frozen rivals are fed to 20 XP each, as the tied row texts show.
        Rivals().Take(3).ToList().ForEach(Feed);
        Engine.Advance(0.5f);
        // Row text reads rank, dash, XP, name: the player is fourth with 0 XP, and the row is
        // shown at x = 0.
        Assert.Equal("4- 0 Player", playerRow.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(0f, playerRow.anchoredPosition.x);
        // Tied at 20, the rivals keep the order in which they got there.
        var tied = Rivals().Take(3).Select(rival => "20 " + rival.Name);
        // Program.Show returns a row's text joined with " | ", and the last part is the rank-less
        // XP and name.
        Assert.Equal(tied, new[] { "Row1", "Row2", "Row3" }.Select(row => Program.Show(row).Split(" | ").Last()));

        // A row whose first report puts the player outside the top three slides in.
        var lateRow = Compose.Make<RectTransform>("LateRow");
        // The GameObject is deactivated while Set fills the serialized fields, then activated, so
        // the component starts with its fields already in place.
        lateRow.gameObject.SetActive(false);
        lateRow.gameObject.AddComponent<PlayerLeaderboardUI>().Set("m_HideX", -400f).Set("m_Text", Compose.Text("Text", lateRow)).Set("m_Leaderboard", Find<Leaderboard>("Leaderboard"));
        lateRow.gameObject.SetActive(true);
        // Feeding a fourth rival pushes the player to fifth, which is this row's first report.
        Feed(Rivals()[3]);
        Engine.Advance(0.5f);
        Assert.Equal((0f, "5- 0 Player"), (lateRow.anchoredPosition.x, lateRow.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));

        // Burning five trees gives the player 25 XP, enough to lead the 20-XP rivals.
        TreesInTheFire(5);
        Engine.Advance(1.5f);

        Assert.EndsWith("1 | 25 Player", Program.Show("Row1"));
        Assert.StartsWith("20 ", Program.Show("Row2").Split(" | ").Last());
        // Now inside the top three, the player's own row slides out to -400.
        Assert.Equal(-400f, playerRow.anchoredPosition.x);
    }

    [Fact]
    public void DeathOffersARespawnForAnAdThenTheSecondDeathEndsTheRound()
    {
        StartRound();
        var fill = Find("Fill").transform;
        // 1000 damage kills at once, and the respawn panel opens.
        player.TakeDamage(1000f);
        Engine.Advance(1f);
        Assert.True(Find("RespawnPanel").activeSelf);
        // After one second the fill is about 0.8. That matches a countdown that shrinks from 1
        // over the five seconds the next test measures.
        Assert.InRange(fill.localScale.x, 0.75f, 0.85f);

        // Watching the ad closes the panel and restores the full health of the current level.
        Program.Click("ShowAd");
        Assert.False(Find("RespawnPanel").activeSelf);
        Assert.Equal(player.LevelInfo.Health, player.Health);
        Engine.Advance(1f);
        // A second death offers no panel and completes the round in a single step.
        player.TakeDamage(1000f);
        Engine.Step();

        Assert.False(Find("RespawnPanel").activeSelf);
        Assert.Single(Events("GameCompleted"));
        Engine.Advance(5f);
        Assert.Contains("[ads] showing rewarded video 'continue'", Output.ToString());
        Assert.Equal(new[] { "placement=continue" }, Events("WatchedRewardedVideo"));
    }

    [Fact]
    public void ARespawnOfferThatRunsOutEndsTheRound()
    {
        StartRound();
        player.TakeDamage(1000f);
        // The offer expires between 4.8 and 5.1 seconds after death, and only then is the round
        // reported and the player removed.
        Engine.Advance(4.8f);
        Assert.Empty(Events("GameCompleted"));
        Engine.Advance(0.3f);

        Assert.False(Find("RespawnPanel").activeSelf);
        Assert.Single(Events("GameCompleted"));
        Assert.Null(Find("Player"));
    }

    [Fact]
    public void TheRoundAfterTheStartBiggerAdBeginsAtLevelOne()
    {
        StartMenu();
        // The click plays the 'start-bigger' rewarded video, recorded after one step.
        Program.Click("StartBigger");
        Engine.Step();
        Assert.Equal(new[] { "placement=start-bigger" }, Events("WatchedRewardedVideo"));
        PlayRound(GameMode.Classic);
        // The boosted round starts at level 1 with radius 1.2.
        Assert.Equal((1, 1.2f), (player.Level, player.Radius));
        Find<RespawnController>("Player").Die();
        Engine.Advance(5f);

        // The next round is back at level 0, so the boost lasts one round.
        PlayRound(GameMode.Classic);
        Assert.Equal(0, player.Level);
    }
}
