/*
 * Drives one fixed-rank row of the leaderboard while enabled, reacting to the leaderboard's
 * Changed and Shrink events and to the game's Finished event. When a change arrives for this row's
 * rank, the row rewrites its text in the player's color. If a different player ID now holds the
 * rank, it also shakes and tints its background white for the user or black for anyone else. When
 * the leaderboard shrinks below this rank, or the game finishes, the row slides out to the hide X
 * with a DOTween ease.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardUI : MonoBehaviour
{
	[SerializeField] private float m_HideX;
	[Space]
	[SerializeField] private int m_Position;
	[SerializeField] private TextMeshProUGUI m_PositionText;
	[SerializeField] private TextMeshProUGUI m_Text;
	[Space]
	[SerializeField] private Leaderboard m_Leaderboard;

	private Image m_BackgroundImage;
	private RectTransform m_RectTransform;
	private Vector2 m_InitialPosition = new Vector2(float.NaN, float.NaN);

	private float hideX => m_HideX;
	private int position => m_Position;
	private TextMeshProUGUI positionText => m_PositionText;
	private TextMeshProUGUI text => m_Text;
	private Leaderboard leaderboard => m_Leaderboard;
	private Image backgroundImage
	{
		get
		{
			if (m_BackgroundImage == null)
			{
				m_BackgroundImage = GetComponent<Image>();
			}
			return m_BackgroundImage;
		}
	}
	private RectTransform rectTransform
	{
		get
		{
			if (m_RectTransform == null)
			{
				m_RectTransform = transform as RectTransform;
			}
			return m_RectTransform;
		}
	}
	private Vector2 initialPosition
	{
		get
		{
			if (float.IsNaN(m_InitialPosition.x))
			{
				m_InitialPosition = rectTransform.anchoredPosition;
			}
			return m_InitialPosition;
		}
	}
	/// <summary>
	/// ID of the player last written into this row. It starts at 0, so a first occupant with ID 0
	/// gets new text but no shake or tint.
	/// </summary>
	private int id { get; set; }

	private void OnEnable()
	{
		// Each subscription here is removed in OnDisable, so a disabled row ignores all three
		// events.
		leaderboard.Changed += OnLeaderboardChange;
		leaderboard.Shrink += OnLeaderboardSize;
		Drakesio.Finished += OnGameOver;
	}
	private void OnDisable()
	{
		leaderboard.Changed -= OnLeaderboardChange;
		leaderboard.Shrink -= OnLeaderboardSize;
		Drakesio.Finished -= OnGameOver;
	}

	private void OnLeaderboardChange(Player player)
	{
		// Every row receives every change, and only the row whose rank matches acts on it.
		if (position != player.Position) return;

		SetText(player);

		// If the same player keeps the rank, only the text refreshes. A new occupant also gets the
		// shake and the tint.
		if (id != player.ID)
		{
			Shake();

			if (player.IsUser)
			{
				TintWhite();
			}
			else
			{
				TintBlack();
			}
		}

		id = player.ID;
	}
	private void OnLeaderboardSize(int size)
	{
		// A leaderboard of size n fills ranks 0 to n-1. With position 2, the row stays for size 3
		// or more and hides at size 2 or less.
		if (size >= position + 1) return;

		Hide();
	}
	private void OnGameOver()
	{
		Hide();
	}
	
	private void SetText(Player player)
	{
		positionText.color = player.Color;
		text.color = player.Color;

		// Battle royale rows show only the name. Other modes prefix the XP.
		if (Drakesio.Game.Mode == GameMode.BattleRoyale)
		{
			text.text = player.Name;
			return;
		}

		text.text = $"{player.XP} {player.Name}";
	}

	private void Shake()
	{
		// Completing any running tween on the rect first keeps a shake and a slide from fighting
		// over the anchored position.
		DOTween.Kill(rectTransform, complete: true);
		rectTransform.DOShakeAnchorPos(0.2f, 10f, 100, 90f, fadeOut: true);
	}
	private void Hide()
	{
		DOTween.Kill(rectTransform, complete: true);
		rectTransform.DOAnchorPosX(hideX, 0.3f, false).SetEase(Ease.InBack);
	}

	private void TintWhite()
	{
		DOTween.Kill(backgroundImage);
		// Only the RGB channels change, and the current alpha is carried over. The same holds in
		// TintBlack.
		backgroundImage.DOColor(new Color(1f, 1f, 1f, backgroundImage.color.a), 0.3f);
	}
	private void TintBlack()
	{
		DOTween.Kill(backgroundImage);
		backgroundImage.DOColor(new Color(0f, 0f, 0f, backgroundImage.color.a), 0.3f);
	}
}
