/*
 * Holds a dragon's health, XP, level and stats, moves it inside the circular map while the game is
 * playing, and raises events that controllers and graphics subscribe to. Level changes drive the
 * stats: the Level setter fires LevelUp, and the dragon's own handler loads the matching
 * LevelInfo, refills health and sets the radius. Start registers the dragon, sets the starting
 * level and then spawns it, so LevelInfo is loaded before Spawn reads it. DragonInfo and LevelInfo
 * copy the remote JSON configuration into read-only fields.
 */
using System;
using UnityEngine;

public class Dragon : MonoBehaviour, Entity
{
	[SerializeField]
	private DragonController m_Controller = default;
	[SerializeField]
	private Transform m_Graphics = default;

	private Map m_Map = default;

	public DragonController Controller
	{
		get
		{
			if (m_Controller == null)
				m_Controller = GetComponent<DragonController>();

			return m_Controller;
		}
	}

	private Transform graphics
	{
		get
		{
			if (m_Graphics == null)
				m_Graphics = GetComponentInChildren<Spine.Unity.SkeletonAnimation>().transform;

			return m_Graphics;
		}
	}

	public Vector2 PrevDirection => Controller.PrevDirection;
	public Vector2 Direction => Controller.Direction;

	private Map map
	{
		get
		{
			if (m_Map == null)
				m_Map = Map.Current;

			return m_Map;
		}
	}

	private float smoothness { get; set; }
	private float rotationSmoothness { get; set; }
	private float tiltAngle { get; set; }

	//the biggest values
	public LevelInfo LevelInfo { get; private set; }

	public string Name { get; private set; }
	public Color Color { get; private set; }

	//event { to change SightCone, FireCone, Size and maxXP }
	public event Action<int> LevelUp;
	//rukes: { XP can increase level only once }; { XP and Levels are gained only while moving }; { level must not exceed XP }

	private int m_XP;
	public int XP
	{
		get => m_XP;
		private set
		{
			// XP only rises, and equal or lower values are ignored.
			if (value <= m_XP)
				return;

			// One XP change raises the level by at most one, even when it passes several
			// thresholds; for example, MaxXP 100 and new XP 350 still gives a single level.
			if (value > LevelInfo.MaxXP)
				Level++;

			m_XP = value;
			EarnXP?.Invoke(value);
		}
	}

	public int KillsCount { get; private set; }

	public event Action ReachBoundaries;

	//Level can be restarted to 0
	//this is the level recorded in the current Map instance

	private int m_Level = -1;
	/// <summary>
	/// The backing field starts at -1, so setting level 0 in Start counts as a change and fires
	/// LevelUp; repeats and indexes outside LevelsInfo are ignored.
	/// </summary>
	public int Level
	{
		get => m_Level;
		private set
		{
			//invalid value ?
			if (m_Level == value || value < 0 || value >= Drakesio.Remote.DragonInfo.LevelsInfo.Length)
				return;

			//set it
			m_Level = value;

			//invoke an event about that
			LevelUp?.Invoke(value);
		}
	}

	private Vector3 velocity { get; set; }

	//event { to remove it from the map }
	public event Action<Dragon> KillDragon;

	public event Action<Resource> DestroyResource;

	public event Action<int> EarnXP;

	public event Action Spawned;

	private float m_Health;
	public float Health
	{
		get => m_Health;
		set
		{
			// Died is raised on any assignment of zero or less, but TakeDamage stops subtracting
			// once health is gone, so damage raises it once.
			if (value <= 0)
				Died?.Invoke();

			// Only a drop counts as damage, so refills from Spawn or a level-up don't raise
			// Damaged.
			var damaged = value < m_Health;

			m_Health = value;

			if (damaged)
				Damaged?.Invoke();
		}
	}
	public event Action Died;
	public event Action Damaged;

	private bool playing { get; set; }

	public bool IsPlayer => Controller is PlayerDragonController;

	public Vector2 Position
	{
		get => transform.position;
		private set => transform.position = value;
	}
	public bool IsAlive => Health > 0;
	public float Radius { get; private set; }
	public float SqrRadius { get; private set; }

	private void Awake()
	{
		smoothness = Drakesio.Remote.DragonInfo.Smoothness;
		rotationSmoothness = Drakesio.Remote.DragonInfo.RotationSmoothness;
		tiltAngle = Drakesio.Remote.DragonInfo.TiltAngle;
	}

	private void OnEnable()
	{
		LevelUp += OnLevelUp;
		KillDragon += OnKill;
		Drakesio.Started += Continue;
		Drakesio.Finished += Stop;
	}

	private void OnDisable()
	{
		LevelUp -= OnLevelUp;
		KillDragon -= OnKill;
		Drakesio.Started -= Continue;
		Drakesio.Finished -= Stop;
	}

	private void Start()
	{
		if (Controller is PlayerDragonController)
		{
			if (string.IsNullOrEmpty(Drakesio.Names.Username))
				Name = "Player";
			else
				Name = Drakesio.Names.Username;
		}
		else
			Name = Drakesio.Names.GetRandomName();

		Color = ColorUtils.RandomPleasing();

		Drakesio.Dragons.Register(this);

		// This triggers LevelUp, whose handler loads LevelInfo before Spawn reads its health.
		if (IsPlayer && Drakesio.Game.BiggerStart)
			Level = 1;
		else
			Level = 0;

		Spawn();
	}

	private void OnDestroy()
	{
		Drakesio.Dragons.Unregister(this);
	}

	private void Update()
	{
		if (playing == false)
			return;

		Translate();
	}

	private void Translate()
	{
		// With zero steering the position holds, and the stored velocity is kept for the next
		// move.
		if (Direction == Vector2.zero)
			return;

		Vector2 direction;
		float speed;

		if (IsAlive)
		{
			// A live dragon blends 40 percent of its graphics' facing with 60 percent of the
			// steering direction, so turns follow the smoothed graphics rotation; a dead one
			// follows Direction directly at 2.5 times its speed.
			direction = graphics.up * 0.4f;
			direction += Direction * 0.6f;
			speed = LevelInfo.Speed;
		}
		else
		{
			direction = Direction;
			speed = LevelInfo.Speed * 2.5f;
		}

		var roughtVelocity = direction * speed * Time.deltaTime;

		// Velocity eases toward the target step by smoothness times frame time instead of jumping
		// to it.
		velocity = Vector2.Lerp(velocity, roughtVelocity, smoothness * Time.deltaTime);
		Vector2 position = transform.position + velocity;

		// A position outside the map circle is pulled back onto its edge, and ReachBoundaries
		// fires on every frame this happens.
		if (position.sqrMagnitude > map.SqrRadius)
		{
			position = Vector2.ClampMagnitude(position, map.Radius);
			ReachBoundaries?.Invoke();
		}

		transform.position = position;
	}

	public void Damage(Resource resource)
	{
		if (resource == null)
			return;

		// Damage is per second, scaled by frame time; a nonzero return means the resource was
		// finished, and its value is added as XP.
		var increaseXP = resource.TakeDamage(LevelInfo.Damage * Time.deltaTime);

		if (increaseXP > 0)
			DestroyResource?.Invoke(resource);

		XP += increaseXP;
	}

	public void Damage(Dragon dragon)
	{
		if (dragon == null || dragon == this)
			return;


		// A nonzero return marks a kill, and KillDragon then raises KillsCount through OnKill.
		var increaseXP = dragon.TakeDamage(LevelInfo.Damage * Time.deltaTime);

		if (increaseXP > 0)
			KillDragon?.Invoke(dragon);

		XP += increaseXP;
	}

	public int TakeDamage(float damage)
	{
		// The level's value is returned only on the hit that takes health to zero; later hits
		// return 0, so the XP is awarded once.
		if (Health <= 0)
			return 0;

		Health -= damage;

		if (Health <= 0)
			return LevelInfo.Value;

		return 0;
	}

	public void Spawn()
	{
		Health = LevelInfo.Health;
		Spawned?.Invoke();
	}

	private void OnLevelUp(int level)
	{
		LevelInfo = Drakesio.Remote.DragonInfo.LevelsInfo[level];

		// Leveling refills health to the new level's maximum.
		Health = LevelInfo.Health;
		Radius = LevelInfo.Size;
		SqrRadius = Radius * Radius;
	}

	private void OnKill(Dragon otherDragon)
	{
		KillsCount++;
	}

	public void Continue()
	{
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}

	private void OnDrawGizmos()
	{
		OwnDebug.DrawCircle(Position, Radius, new Color(0f, 1f, 1f, 0.7f), 30);
	}
}

public class DragonInfo
{
	public readonly float Smoothness;
	public readonly float RotationSmoothness;
	public readonly float TiltAngle;
	public readonly float SightFieldOfView;
	public readonly float FireFieldOfView;

	public readonly LevelInfo[] LevelsInfo;

	public DragonInfo(DragonInfo.Json json)
	{
		Smoothness = json.smoothness;
		RotationSmoothness = json.rSmoothness;
		TiltAngle = json.tilt;
		SightFieldOfView = json.sFov;
		FireFieldOfView = json.fFov;
		LevelsInfo = new LevelInfo[json.levels.Length];

		for (int s = 0, S = LevelsInfo.Length; s < S; s++)
			LevelsInfo[s] = new LevelInfo(json.levels[s]);
	}

	[Serializable]
	public class Json
	{
		public float smoothness;
		public float rSmoothness;
		public float tilt;
		public float sFov;
		public float fFov;

		public LevelInfo.Json[] levels;
	}
}

public class LevelInfo
{
	public readonly int MaxXP;
	public readonly int Health;
	public readonly int Damage;
	public readonly int Speed;
	public readonly float Size;
	public readonly float SightDistance;
	public readonly float FireDistance;
	public readonly int Value;

	public LevelInfo(LevelInfo.Json json)
	{
		MaxXP = json.maxXP;
		Health = json.health;
		Damage = json.dps;
		// Integer division, so a JSON speed of 25 becomes 2.
		Speed = json.speed / 10;
		Size = json.size;
		SightDistance = json.sight;
		FireDistance = json.fire;
		Value = json.xp;
	}

	[Serializable]
	public class Json
	{
		public int maxXP;
		public int health;
		public int dps;
		public int speed;
		public float size;
		public float sight;
		public float fire;
		public int xp;
	}
}
