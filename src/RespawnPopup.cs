/*
 * Offers a rewarded ad so the player's dragon can continue after dying. Start requests a
 * continue-segment rewarded ad, hides the parent object, and listens for the dragon's death. On
 * death, the popup appears with a draining countdown bar if the respawn controller allows a
 * respawn and the ad is loaded; otherwise Die is called at once. Choosing the ad schedules it and
 * respawns, while cancelling or letting the countdown expire calls Die.
 */
using DG.Tweening;
using UnityEngine;

public class RespawnPopup : MonoBehaviour
{
	/// <summary>
	/// Countdown length in seconds, which is also the fill bar's full width.
	/// </summary>
	[SerializeField] private float m_Time;
	[SerializeField] private RectTransform m_Fill;
	[Space]
	[SerializeField] private Dragon m_PlayerDragon;

	private RespawnController m_PlayerRespawn;
	private CanvasGroup m_CanvasGroup;
	private GameObject m_ParentGO;

	private float m_Countdown;

	private float time => m_Time;
	private RectTransform fill => m_Fill;
	private Dragon playerDragon => m_PlayerDragon;
	private RespawnController playerRespawn
	{
		get
		{
			if (m_PlayerRespawn == null)
			{
				m_PlayerRespawn = playerDragon.GetComponent<RespawnController>();
			}
			return m_PlayerRespawn;
		}
	}
	private CanvasGroup canvasGroup
	{
		get
		{
			if (m_CanvasGroup == null)
			{
				m_CanvasGroup = GetComponent<CanvasGroup>();
			}
			return m_CanvasGroup;
		}
	}
	private GameObject parentGO
	{
		get
		{
			if (m_ParentGO == null)
			{
				m_ParentGO = transform.parent.gameObject;
			}
			return m_ParentGO;
		}
	}

	private float countdown
	{
		get { return m_Countdown; }
		set
		{
			// Clamped to 0 to time. The fill's X scale is the remaining fraction, so time 5 with
			// 2.5 left gives 0.5.
			value = Mathf.Clamp(value, 0f, time);

			fill.localScale = new Vector3(value / time, 1f, 1f);

			m_Countdown = value;

			// Reaching zero behaves as if the player pressed cancel.
			if (value <= 0f)
			{
				Cancel();
			}
		}
	}

	private void Start()
	{
		Drakesio.Ads.LoadRewardedAd(AdsManager.RewardedSegment.Continue);

		parentGO.SetActive(false);

		// Subscribed in Start and removed in OnDestroy, not tied to enable state, because the
		// popup is inactive when the death happens.
		playerDragon.Died += OnDeath;
	}
	private void OnDestroy()
	{
		playerDragon.Died -= OnDeath;
	}
	private void Update()
	{
		// Update runs only while the parent is active, so the countdown drains only while the
		// popup is shown.
		countdown -= Time.deltaTime;
	}

	public void ShowAd()
	{
		// Hiding first stops Update, so the countdown cannot expire and call Die during the
		// respawn.
		Hide();

		Drakesio.Ads.RewardedAdScheduled = true;

		playerRespawn.Respawn();
	}
	public void Cancel()
	{
		Hide();

		playerRespawn.Die();
	}

	private void Show()
	{
		parentGO.SetActive(true);

		// Every show restarts the countdown from the full time and fills the bar.
		countdown = time;
	}
	private void Hide()
	{
		parentGO.SetActive(false);
	}

	private void OnDeath()
	{
		if (playerRespawn.CanRespawn == false || Drakesio.Ads.IsRewardedAdLoaded(AdsManager.RewardedSegment.Continue) == false)
		{
			playerRespawn.Die();
		}
		else
		{
			Show();
		}
	}
}
