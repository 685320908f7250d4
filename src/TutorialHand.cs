/*
 * Destroys the tutorial hand's parent object when the clock's countdown tick reports zero or fewer
 * seconds. It listens for ticks only while enabled.
 */
using UnityEngine;

public class TutorialHand : MonoBehaviour
{
	private GameObject m_ParentGO;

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

	private void OnEnable()
	{
		Drakesio.Clock.CountdownTick += Tick;
	}
	private void OnDisable()
	{
		Drakesio.Clock.CountdownTick -= Tick;
	}

	public void Tick(int seconds)
	{
		if (seconds > 0) return;

		Destroy(parentGO);
	}
}
