using DG.Tweening;
using UnityEngine;

/// <summary>
/// Fades a CanvasGroup: Intro fades it in, Outro fades it out and then raises Hidden.
/// </summary>
public class FadeTransition : TransitionElement
{
	[SerializeField] private float m_Duration = 0.3f;

	private CanvasGroup m_CanvasGroup;

	private float duration => m_Duration;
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

	public override void Intro()
	{
		canvasGroup.DOKill();
		canvasGroup.DOFade(1f, duration);
	}
	public override void Outro()
	{
		canvasGroup.DOKill();
		canvasGroup.DOFade(0f, duration).OnComplete(RaiseHidden);
	}

	/// <summary>
	/// Puts the element at once in its hidden state, with no Hidden event.
	/// </summary>
	public void SetOff()
	{
		canvasGroup.DOKill();
		canvasGroup.alpha = 0f;
	}
}
