using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Holds the dragon skins, one of each kind, each named after its skeleton asset. The selected skin
/// is kept in local data under "skin"; the initial skin is selected by default.
/// </summary>
public class SkinsManager : MonoBehaviour
{
	[SerializeField] private SkeletonDataAsset m_InitialAsset;
	[SerializeField] private SkeletonDataAsset m_CumulativeAsset;
	[SerializeField] private int m_KillsTarget = 50;
	[SerializeField] private SkeletonDataAsset m_ClassicAsset;
	[SerializeField] private SkeletonDataAsset m_BattleRoyaleAsset;
	[SerializeField] private SkeletonDataAsset m_RetentionAsset;
	[SerializeField] private int m_RetentionDays = 2;

	public event System.Action<Skin> Changed;

	private List<Skin> m_List;

	private List<Skin> list
	{
		get
		{
			if (m_List == null)
			{
				m_List = new List<Skin>
				{
					new InitialSkin(m_InitialAsset.name, m_InitialAsset),
					new CumulativeSkin(m_CumulativeAsset.name, m_CumulativeAsset, m_KillsTarget),
					new ObjectiveSkin(m_ClassicAsset.name, m_ClassicAsset, GameMode.Classic),
					new ObjectiveSkin(m_BattleRoyaleAsset.name, m_BattleRoyaleAsset, GameMode.BattleRoyale),
					new RetentionSkin(m_RetentionAsset.name, m_RetentionAsset, m_RetentionDays),
				};
			}
			return m_List;
		}
	}

	public IReadOnlyList<Skin> List => list;
	public int Count => list.Count;

	public Skin Current
	{
		get
		{
			var name = Drakesio.Local.GetString("skin");
			return list.Find(skin => skin.Name == name) ?? list[0];
		}
	}

	private void OnEnable()
	{
		list.ForEach(skin => skin.Setup());
	}

	private void OnDisable()
	{
		list.ForEach(skin => skin.Destroy());
	}

	/// <summary>
	/// Only an unlocked skin can be selected; a locked one changes nothing.
	/// </summary>
	public void Select(Skin skin)
	{
		if (!skin.Done)
		{
			return;
		}

		Drakesio.Local.SetString("skin", skin.Name);
		Changed?.Invoke(skin);
	}
}
