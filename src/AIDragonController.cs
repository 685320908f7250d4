/*
 * Steers a computer-run dragon: each frame it scans the living resources and other dragons within
 * sight, scores them as prey or threats, and sets the inherited Direction. The dragon flees from
 * the weighted threat point or heads for the best prey. CheckSurrondings refills the shared Threat
 * and Prey holders from scratch on every call, so their values hold only for the current frame.
 * Sight range comes from level data through the Dragon's LevelUp event. Until the first LevelUp,
 * the squared range is zero and only entities whose radius reaches the dragon pass the range
 * check.
 */
using UnityEngine;

public class AIDragonController : DragonController
{
	[SerializeField]
	private Transform m_Head = default;

	public readonly Threat Threat = new Threat();
	public readonly Prey Prey = new Prey();

	private float m_Sight;

	private Transform head => m_Head;

	public Vector2 HeadPosition => head.position;
	
	private float sightDistance
	{
		get => m_Sight;
		set
		{
			// The squared range is cached so that the range checks in CheckSurrondings can compare
			// squared distances without a square root.
			SqrSightDistance = value * value;
			m_Sight = value;
		}
	}
	public float SqrSightDistance { get; private set; }

	private void OnEnable()
	{
		Dragon.LevelUp += OnLevelUp;
	}

	private void OnDisable()
	{
		Dragon.LevelUp -= OnLevelUp;
	}

	/// <summary>
	/// Flees from the threats when they outweigh the prey, else heads for the prey; with neither,
	/// the heading stays.
	/// </summary>
	private void Update()
	{
		if (Dragon.IsAlive == false)
			return;

		CheckSurrondings();

		// Fleeing needs a positive threat that strictly beats the prey score, so on a tie the
		// dragon goes for the prey; the vector runs from the threat point to the dragon, that is,
		// away from it.
		if (Threat.Interest > 0f && Threat.Interest > Prey.Interest)
			Direction = Dragon.Position - Threat.Point;
		else if (Prey.Interest > 0f)
			Direction = Prey.Point - HeadPosition;
	}

	public void CheckSurrondings()
	{
		Threat.Clear();
		Prey.Clear();

		// Resources can only become prey, never threats; a later resource replaces the current
		// prey only with a strictly higher score, so the first of equal scores wins.
		for (int r = 0, R = Drakesio.Resources.List.Count; r < R; r++)
		{
			var resource = Drakesio.Resources.List[r];

			if (resource.IsAlive == false)
				continue;

			var sqrDistance = (resource.transform.position - transform.position).sqrMagnitude;
			// The target's squared radius is added to the squared sight, so larger targets are
			// seen farther away; for example, sight 10 and radius 2 allow a squared distance up to
			// 104.
			var sightDistance = SqrSightDistance + resource.SqrRadius;

			if (sqrDistance > sightDistance)
				continue;

			var interest = GetPreyLevel(resource, sqrDistance);
			if (interest > Prey.Interest)
				Prey.Set(resource, interest);
		}

		for (int d = 0, D = Drakesio.Dragons.List.Count; d < D; d++)
		{
			var otherDragon = Drakesio.Dragons.List[d];

			if (otherDragon == Dragon)
				continue;

			if (otherDragon.IsAlive == false)
				continue;

			var sqrDistance = (otherDragon.Position - Dragon.Position).sqrMagnitude;
			var sightDistance = SqrSightDistance + otherDragon.SqrRadius;

			if (sqrDistance > sightDistance)
				continue;

			// A dragon of the same level passes both the prey and the threat checks, so it can be
			// scored as both in the same frame.
			var interest = GetPreyLevel(otherDragon);
			if (interest > Prey.Interest)
				Prey.Set(otherDragon, interest);

			var threatInterest = GetThreatLevel(otherDragon);
			if (threatInterest > 0)
				Threat.Add(otherDragon, threatInterest);
		}
	}

	private float GetPreyLevel(Resource resource, float sqrDistance)
	{
		var preyLevel = 0f;

		if (resource.MinLevel <= Dragon.Level)
		{
			// This factor is 1 at the dragon's center and 0 at the plain sight edge, and it goes
			// negative for targets admitted only through their radius.
			var distanceFactor = 1f - (sqrDistance / SqrSightDistance);
			// The two XP factors blend across levels 0 to 9: at level 0 only the first counts and
			// favours low-XP resources, at level 9 only the second counts and favours high-XP
			// ones; for example, XP 10 at level 0 gives 0.85 and 0.
			var lowLevelXpFactor = (-0.02f * resource.XP + 1.05f) * (1f - Dragon.Level / 9f);
			var highLevelXpFactor = (0.02f * resource.XP + 0.2f) * (Dragon.Level / 9f);
			// The factor is 0 at full health and rises to 1 as the resource is worn down.
			var closeFactor = 1f - resource.Health / resource.InitalHealth;

			preyLevel = distanceFactor * 0.2f
				+ (lowLevelXpFactor * 0.3f + highLevelXpFactor * 0.7f) * 0.6f
				+ closeFactor * 0.2f;
		}

		return preyLevel;
	}

	private float GetPreyLevel(Dragon otherDragon)
	{
		var preyLevel = 0f;

		if (otherDragon.Level <= Dragon.Level)
		{
			//level, other
			var levelFactor = ((otherDragon.Level + 1f) / (Dragon.Level + 1));

			var otherDragonHealth = otherDragon.Health / otherDragon.LevelInfo.Health;
			//healt, other (score increases with lower healthLevel)
			var healthFactor = 1f - otherDragonHealth;

			var myHealth = Dragon.Health / Dragon.LevelInfo.Health;

			//xp, level, me (score increases with higher myLevel)
			var xpFactor = (Dragon.Level / 9f) * 0.4f + 0.6f;

			//healthRatio (score increases with lower otherDragon's healthLevel)
			var closeFactor = myHealth / otherDragonHealth;

			// Classic mode cuts prey interest in dragons to 40 percent.
			var modeFactor = Drakesio.Game.Mode == GameMode.Classic ? 0.4f : 1f;

			preyLevel = (
				levelFactor * 0.4f
				+ healthFactor * 0.2f
				+ xpFactor * 0.2f
				+ closeFactor * 0.2f
				) * modeFactor;
		}

		return preyLevel;
	}

	private float GetThreatLevel(Dragon otherDragon)
	{
		var threatLevel = 0f;

		if (otherDragon.Level >= Dragon.Level)
		{
			//level, other
			var levelFactor = ((otherDragon.Level + 1f) / (Dragon.Level + 1));

			var otherDragonHealth = otherDragon.Health / otherDragon.LevelInfo.Health;
			var myHealth = Dragon.Health / Dragon.LevelInfo.Health;

			//healthRatio
			var closeFactor = otherDragonHealth / myHealth;

			// The factor falls from 1 at level 0 to 0.6 at level 9, so low-level dragons weigh
			// threats more heavily.
			var xpFactor = ((-Dragon.Level / 9f) + 1f) * .4f + .6f;

			var modeFactor = Drakesio.Game.Mode == GameMode.Classic ? 0.6f : 0.8f;

			threatLevel = (
				levelFactor * 0.3f
				+ closeFactor * 0.55f
				+ xpFactor * 0.15f
				) * modeFactor;
		}

		return threatLevel;
	}

	private void OnLevelUp(int level)
	{
		var levelInfo = Drakesio.Remote.DragonInfo.LevelsInfo[level];
		// The AI sees 3.2 times the sight distance given in the level data.
		sightDistance = levelInfo.SightDistance * 3.2f;
	}
}
