/*
 * Shows the user's own rank in an extra row, only while the user sits outside the top three. On
 * wake it records its on-screen position, then slides off to the hide X. On each leaderboard
 * change for the user it compares the previous rank with the new one. Dropping into the top three
 * slides the row away, leaving the top three slides it back, and a new rank outside the top three
 * shakes it. The game's Finished event also hides it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PlayerLeaderboardUI : MonoBehaviour
{
	[SerializeField] private float m_HideX;
	[Space]
	[SerializeField] private TextMeshProUGUI m_Text;
	[Space]
	[SerializeField] private Leaderboard m_Leaderboard;

	private RectTransform m_RectTransform;

	private float hideX => m_HideX;
	private TextMeshProUGUI text => m_Text;
	private Leaderboard leaderboard => m_Leaderboard;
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
	private Vector2 initialPosition { get; set; }
	/// <summary>
	/// -1 means "no rank seen yet": Awake hid the row, so the first update counts as coming from
	/// inside the top three.
	/// </summary>
	private int prevPosition { get; set; } = -1;

	private void Awake()
	{
		// Captured before Hide moves the row, so Show has the on-screen X to return to.
		initialPosition = rectTransform.anchoredPosition;
		Hide();
	}
	private void OnEnable()
	{
		leaderboard.Changed += OnLeaderboardChange;
		Drakesio.Finished += OnGameOver;
	}
	private void OnDisable()
	{
		leaderboard.Changed -= OnLeaderboardChange;
		Drakesio.Finished -= OnGameOver;
	}

	private void OnLeaderboardChange(Player player)
	{
		// Changes for other players are handled by the fixed-rank rows.
		if (player.IsUser == false) return;

		// The text refreshes when either rank is outside the top three. It also refreshes just
		// before sliding away, and is left alone while the row stays hidden.
		if (prevPosition >= 3 || player.Position >= 3)
		{
			SetText(player);
		}

		// Examples: 4 to 2 hides, -1 to 5 shows, 5 to 6 shakes, 1 to 2 does nothing.
		if (prevPosition >= 3 && player.Position < 3)
		{
			Hide();
		}
		else if (prevPosition < 3 && player.Position >= 3)
		{
			Show();
		}
		else if (prevPosition >= 3 && prevPosition != player.Position)
		{
			Shake();
		}

		prevPosition = player.Position;
	}
	private void OnGameOver()
	{
		Hide();
	}

	private void SetText(Player player)
	{
		text.color = player.Color;

		if (Drakesio.Game.Mode == GameMode.BattleRoyale)
		{
			// Position is zero-based, so adding 1 shows rank 0 as "1-".
			text.text = $"{player.Position + 1}- {player.Name}";
			return;
		}

		text.text = $"{player.Position + 1}- {player.XP} {player.Name}";
	}

	private void Show()
	{
		DOTween.Kill(rectTransform, complete: true);
		rectTransform.DOAnchorPosX(initialPosition.x, 0.3f, false).SetEase(Ease.OutBack);
	}
	private void Hide()
	{
		DOTween.Kill(rectTransform, complete: true);
		rectTransform.DOAnchorPosX(hideX, 0.3f, false).SetEase(Ease.InBack);
	}
	private void Shake()
	{
		DOTween.Kill(rectTransform, complete: true);
		rectTransform.DOShakeAnchorPos(0.2f, 10f, 100, 90f, fadeOut: true);
	}
}
