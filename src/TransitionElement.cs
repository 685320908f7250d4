using UnityEngine;

/// <summary>
/// A menu element that plays an intro and an outro, and reports when the outro has hidden it.
/// </summary>
public abstract class TransitionElement : MonoBehaviour
{
	public event System.Action Hidden;

	public abstract void Intro();
	public abstract void Outro();

	protected void RaiseHidden()
	{
		Hidden?.Invoke();
	}
}
