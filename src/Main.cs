/*
 * Treats a set of transition elements as one menu screen. Show activates the object and starts
 * every element's intro. Hide starts every element's outro, and each element's Hidden event then
 * adds one to a counter. Once that counter equals the number of outros launched, the object
 * deactivates itself.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
	[SerializeField] private TransitionElement[] m_Elements;

	private int m_HiddenCount;

	private TransitionElement[] elements => m_Elements;
	/// <summary>
	/// Number of non-null elements whose outro the latest Hide started.
	/// </summary>
	private int targetCount { get; set; }
	private int hiddenCount
	{
		get { return m_HiddenCount; }
		set
		{
			// Values outside 0 to targetCount are dropped. Before any Hide the target is 0, so
			// stray Hidden events change nothing.
			if (value < 0 || value > targetCount) return;

			m_HiddenCount = value;

			// The value > 0 check stops Hide's reset to zero from deactivating at once. With no
			// non-null elements the target stays 0, so this path never deactivates.
			if (value > 0 && value == targetCount)
			{
				gameObject.SetActive(false);
			}
		}
	}

	private void OnEnable()
	{
		for (int i = 0, count = elements.Length; i < count; ++i)
		{
			var element = elements[i];
			if (element == null) continue;
			
			element.Hidden += OnElementHidden;
		}
	}
	private void OnDisable()
	{
		for (int i = 0, count = elements.Length; i < count; ++i)
		{
			var element = elements[i];
			if (element == null) continue;

			element.Hidden -= OnElementHidden;
		}
	}
	
	public void Show()
	{
		gameObject.SetActive(true);

		for (int i = 0, count = elements.Length; i < count; ++i)
		{
			var element = elements[i];
			if (element == null) continue;

			element.Intro();
		}
	}
	public void Hide()
	{
		// Resetting both before counting starts a fresh tally for this Hide.
		targetCount = 0;
		hiddenCount = 0;

		// Launch outro for each element
		for (int i = 0, count = elements.Length; i < count; ++i)
		{
			var element = elements[i];
			if (element == null) continue;

			targetCount++;
			element.Outro();
		}
	}

	private void OnElementHidden()
	{
		hiddenCount++;
	}
}
