using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs a round in the game scene: places the dragons at the map's spawners and starts the mode's
/// timer; once the round has finished, it reports the result and goes back to the menu.
/// </summary>
public class Round : MonoBehaviour
{
	[SerializeField] private Dragon m_PlayerDragon;
	[SerializeField] private GameObject m_RivalPrefab;
	[SerializeField] private Leaderboard m_Leaderboard;
	[SerializeField] private float m_MenuDelay = 3f;

	private Dragon playerDragon => m_PlayerDragon;
	private GameObject rivalPrefab => m_RivalPrefab;
	private Leaderboard leaderboard => m_Leaderboard;
	private float menuDelay => m_MenuDelay;

	/// <summary>
	/// The player's last known rank, kept as the leaderboard reports it (in a classic round).
	/// </summary>
	private int position { get; set; }
	private bool finished { get; set; }

	private void OnEnable()
	{
		leaderboard.Changed += OnLeaderboardChange;
		Drakesio.Finished += OnFinished;
	}

	private void OnDisable()
	{
		leaderboard.Changed -= OnLeaderboardChange;
		Drakesio.Finished -= OnFinished;
	}

	private void Start()
	{
		Drakesio.Names.Reset();

		// The player's dragon takes the first spawner, the rivals the next ones.
		var spawners = Drakesio.Remote.MapInfo.Spawners;
		var first = Random.Range(0, spawners.Length);

		playerDragon.transform.position = spawners[first];

		for (int i = 1; i < Drakesio.Remote.BattleCount; i++)
		{
			Instantiate(rivalPrefab, spawners[(first + i) % spawners.Length], Quaternion.identity, transform);
		}

		if (Drakesio.Game.Mode == GameMode.Classic)
			Drakesio.Clock.Run();
		else
			Drakesio.Counter.Run();
	}

	private void OnLeaderboardChange(Player player)
	{
		if (player.IsUser)
			position = player.Position;
	}

	private void OnFinished()
	{
		if (finished)
			return;

		finished = true;

		// In a battle royale the place is the number of rivals still in the round: 0 for the last dragon left.
		if (Drakesio.Game.Mode == GameMode.BattleRoyale)
			position = Drakesio.Dragons.List.Count(dragon => !dragon.IsPlayer);

		Drakesio.Game.GameFinished(position, playerDragon.XP, playerDragon.KillsCount, playerDragon.Level);
		StartCoroutine(BackToMenu());
	}

	private IEnumerator BackToMenu()
	{
		yield return new WaitForSeconds(menuDelay);
		Drakesio.Scenes.Load(1);
	}
}
