/*
 * Keeps a ranking of players, one per registered dragon, as a list whose index order is the
 * ranking, plus a map for lookup by ID. New dragons join at the bottom, XP gains bubble a player
 * past lower-XP neighbours, and removals close the gap. Moved players are reported through
 * Changed, and Shrink reports the count after a removal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class Leaderboard : MonoBehaviour {
	/// <summary>
	/// The wrapper is built once and reads the live list, so later reordering shows without
	/// rebuilding it.
	/// </summary>
	public ReadOnlyCollection<Player> Players {
		get {
			if (m_Players == null) {
				m_Players = players.AsReadOnly();
			}
			return m_Players;
		}
	}
	public event Action<Player> Changed;
	public event Action<int> Shrink;
	private readonly List<Player> players = new List<Player>();
	private readonly Dictionary<int, Player> playersMap = new Dictionary<int, Player>();
	private ReadOnlyCollection<Player> m_Players;

	void OnEnable() {
		Drakesio.Dragons.Registered += OnNewDragon;
		Drakesio.Dragons.Unregistered += OnDragonDeleted;
	}
	void OnDisable() {
		Drakesio.Dragons.Registered -= OnNewDragon;
		Drakesio.Dragons.Unregistered -= OnDragonDeleted;
	}
	public Player GetPlayer(Dragon dragon) {
		// Throws if the dragon was never registered or was already removed.
		return playersMap[dragon.GetInstanceID()];
	}
	void OnNewDragon(Dragon dragon) {
		int position = players.Count;
		Player player = new Player(dragon, position);
		player.EarnXP += OnPlayerXP;
		players.Add(player);
		playersMap.Add(player.ID, player);
		Changed?.Invoke(player);
	}
	void OnDragonDeleted(Dragon dragon) {
		int id = dragon.GetInstanceID();
		Player player = playersMap[id];
		int position = player.Position;
		player.EarnXP -= OnPlayerXP;
		player.Destroy();
		// Relies on Position matching the list index, and every later entry shifts up one slot.
		players.RemoveAt(position);
		playersMap.Remove(id);
		for (int a = position, total = players.Count; a < total; a++) {
			Player adjacent = players[a];
			adjacent.MoveUp();
			Changed?.Invoke(adjacent);
		}
		Shrink?.Invoke(players.Count);
	}
	void OnPlayerXP(Player player, int xp) {
		int position = player.Position;
		if (position <= 0) {
			Changed?.Invoke(player);
			return;
		}
		// Example: a player at index 2 whose xp beats index 1 but not index 0 swaps once and stops
		// at index 1.
		do {
			Player adjacent = players[position - 1];
			if (xp > adjacent.XP) {
				players[position - 1] = player;
				players[position] = adjacent;
				player.MoveUp();
				adjacent.MoveDown();
				Changed?.Invoke(adjacent);
				position--;
			} else {
				position = -1;
			}
		} while (position > 0);
		Changed?.Invoke(player);
	}
}
