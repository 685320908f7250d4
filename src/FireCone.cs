using UnityEngine;

/// <summary>
/// The dragon's fire: while the round plays and its dragon lives, it burns the resources its dragon
/// may damage and the other dragons that lie inside it.
/// </summary>
public class FireCone : Cone
{
	private bool playing { get; set; }

	private void OnEnable()
	{
		dragon.LevelUp += OnLevelUp;
		Drakesio.Started += OnStarted;
		Drakesio.Finished += OnFinished;
	}

	private void OnDisable()
	{
		dragon.LevelUp -= OnLevelUp;
		Drakesio.Started -= OnStarted;
		Drakesio.Finished -= OnFinished;
	}

	private void Update()
	{
		if (!playing || !dragon.IsAlive)
			return;

		for (int r = 0, R = Drakesio.Resources.List.Count; r < R; r++)
		{
			var resource = Drakesio.Resources.List[r];

			if (resource.CanDamage(dragon) && Inside(resource))
				dragon.Damage(resource);
		}

		for (int d = 0, D = Drakesio.Dragons.List.Count; d < D; d++)
		{
			var otherDragon = Drakesio.Dragons.List[d];

			if (otherDragon != dragon && Inside(otherDragon))
				dragon.Damage(otherDragon);
		}
	}

	private void OnLevelUp(int level)
	{
		radius = Drakesio.Remote.DragonInfo.LevelsInfo[level].FireDistance;
		fov = Drakesio.Remote.DragonInfo.FireFieldOfView;
	}

	private void OnStarted()
	{
		playing = true;
	}

	private void OnFinished()
	{
		playing = false;
	}
}
