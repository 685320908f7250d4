/*
 * Drives a dragon's Spine skeleton. Awake picks the skeleton asset: the current skin for the
 * player, a random one otherwise. Each frame the skeleton turns toward the dragon's Direction. The
 * dragon's events play the spawn and die animations, switch skin, sorting order and scale on
 * level-up, and stop everything when the game finishes. Every Spine object is fetched on first use
 * and cached, and missing animations are replaced with empty ones.
 */
using DG.Tweening;
using UnityEngine;
using Spine;
using Spine.Unity;

public class DragonGraphics : MonoBehaviour
{
	private Dragon m_Dragon;
	private Transform m_SpineTransform;
	private MeshRenderer m_MeshRenderer;
	private SkeletonAnimation m_SkeletonAnimation;
	private Skeleton m_Skeleton;
	private SkeletonData m_SkeletonData;
	private Spine.Skin[] m_Skins;
	private Spine.Animation m_SpawnAnimation;
	private Spine.Animation m_DieAnimation;
	private Spine.Animation m_FlyAnimation;
	private Spine.AnimationState m_AnimationState;

	private Dragon dragon
	{
		get
		{
			if (m_Dragon == null)
				m_Dragon = GetComponentInParent<Dragon>();

			return m_Dragon;
		}
	}
	private Transform spineTransform
	{
		get
		{
			if (m_SpineTransform == null)
				m_SpineTransform = transform.GetChild(0);

			return m_SpineTransform;
		}
	}
	private MeshRenderer meshRenderer
	{
		get
		{
			if (m_MeshRenderer == null)
				m_MeshRenderer = spineTransform.GetComponent<MeshRenderer>();

			return m_MeshRenderer;
		}
	}
	private SkeletonAnimation skeletonAnimation
	{
		get
		{
			if (m_SkeletonAnimation == null)
				m_SkeletonAnimation = spineTransform.GetComponent<SkeletonAnimation>();

			return m_SkeletonAnimation;
		}
	}
	private Skeleton skeleton
	{
		get
		{
			if (m_Skeleton == null)
				m_Skeleton = skeletonAnimation.Skeleton;

			return m_Skeleton;
		}
	}
	private SkeletonData skeletonData
	{
		get
		{
			if (m_SkeletonData == null)
				m_SkeletonData = skeleton.Data;

			return m_SkeletonData;
		}
	}
	private Spine.Skin[] skins
	{
		get
		{
			if (m_Skins == null)
			{
				// Skins "01" to "03" sit at indexes 0 to 2, which OnLevelUp picks by level tier.
				m_Skins = new Spine.Skin[3];
				m_Skins[0] = skeletonData.FindSkin("01");
				m_Skins[1] = skeletonData.FindSkin("02");
				m_Skins[2] = skeletonData.FindSkin("03");
			}

			return m_Skins;
		}
	}
	private Spine.Animation spawnAnimation
	{
		get
		{
			if (m_SpawnAnimation == null)
			{
				m_SpawnAnimation = skeletonData.FindAnimation("spawn");

				// A missing animation becomes an empty, zero-length one with the same name, so the
				// animation calls never receive null.
				if (m_SpawnAnimation == null)
					m_SpawnAnimation = new Spine.Animation("spawn", new ExposedList<Spine.Timeline>(), 0f);
			}

			return m_SpawnAnimation;
		}
	}
	private Spine.Animation dieAnimation
	{
		get
		{
			if (m_DieAnimation == null)
			{
				m_DieAnimation = skeletonData.FindAnimation("die");

				if (m_DieAnimation == null)
					m_DieAnimation = new Spine.Animation("die", new ExposedList<Spine.Timeline>(), 0f);
			}

			return m_DieAnimation;
		}
	}
	private Spine.Animation flyAnimation
	{
		get
		{
			if (m_FlyAnimation == null)
			{
				m_FlyAnimation = skeletonData.FindAnimation("fly");

				if (m_FlyAnimation == null)
					m_FlyAnimation = new Spine.Animation("fly", new ExposedList<Spine.Timeline>(), 0f);
			}

			return m_FlyAnimation;
		}
	}
	private Spine.AnimationState animationState
	{
		get
		{
			if (m_AnimationState == null)
				m_AnimationState = skeletonAnimation.AnimationState;

			return m_AnimationState;
		}
	}

	private float rotationSmoothness { get; set; }

	private bool playing { get; set; } = true;

	private void Awake()
	{
		rotationSmoothness = Drakesio.Remote.DragonInfo.RotationSmoothness;

		Skin skin;

		if (dragon.IsPlayer)
			skin = Drakesio.Skins.Current;
		else
			skin = Drakesio.Skins.List[Random.Range(0, Drakesio.Skins.Count)];

		// The asset is assigned in Awake, before the skeleton, data and animation getters first
		// run and cache from it.
		skeletonAnimation.skeletonDataAsset = skin.SkeletonAsset;
	}

	private void OnEnable()
	{
		dragon.LevelUp += OnLevelUp;
		dragon.Spawned += OnSpawn;
		dragon.Died += OnDie;
		Drakesio.Finished += OnGameOver;
	}

	private void OnDisable()
	{
		dragon.LevelUp -= OnLevelUp;
		dragon.Spawned -= OnSpawn;
		dragon.Died -= OnDie;
		Drakesio.Finished -= OnGameOver;
	}

	private void Update()
	{
		if (playing == false || dragon.IsAlive == false)
			return;

		Rotate();
	}

	private void Rotate()
	{
		if (dragon.Direction == Vector2.zero)
			return;

		var from = spineTransform.localRotation;
		// The target keeps the current forward axis and turns the up axis toward Direction, which
		// Dragon reads as its facing.
		var to = Quaternion.LookRotation(spineTransform.forward, dragon.Direction);
		// The turn rate drops 8 percent per level: level 0 turns at the full rotationSmoothness,
		// level 5 at 60 percent.
		var factor = (-0.08f * dragon.Level + 1f) * rotationSmoothness;

		// Each frame closes a fraction of the remaining angle, so the turn eases out.
		spineTransform.localRotation = Quaternion.Slerp(from, to, factor * Time.deltaTime);
	}

	private void OnSpawn()
	{
		animationState.SetAnimation(0, spawnAnimation, false);
		// The looping fly animation is queued on the same track to follow once spawn finishes.
		animationState.AddAnimation(0, flyAnimation, true, 0f);
	}

	private void OnDie()
	{
		animationState.SetAnimation(0, dieAnimation, false);
	}

	private void OnGameOver()
	{
		playing = false;
		animationState.ClearTracks();
	}

	private void OnLevelUp(int level)
	{
		var levelInfo = Drakesio.Remote.DragonInfo.LevelsInfo[level];

		// Levels 0 to 3 use the first skin, 4 to 7 the second, and 8 and up the third.
		if (level >= 8)
			skeleton.SetSkin(skins[2]);
		else if (level >= 4)
			skeleton.SetSkin(skins[1]);
		else
			skeleton.SetSkin(skins[0]);

		// Sorting order equals the level, so higher-level dragons draw over lower ones.
		meshRenderer.sortingOrder = level;

		//scale
		transform.DOKill();
		// The running scale tween is killed first so back-to-back level-ups don't overlap; the
		// scale then eases to the level's Size over 0.3 seconds.
		transform.DOScale(levelInfo.Size, 0.3f).SetEase(Ease.InOutQuad);
	}
}
