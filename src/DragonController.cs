/*
 * Base for dragon controllers: holds the steering Direction that Dragon and DragonGraphics read,
 * along with the value it replaced, and finds the Dragon on the same object on first use.
 */
using UnityEngine;

public abstract class DragonController : MonoBehaviour
{
	private Dragon m_Dragon = default;

	private Vector2 m_Direction;

	public Vector2 PrevDirection { get; private set; }
	public Vector2 Direction
	{
		get => m_Direction;
		set
		{
			PrevDirection = m_Direction;

			// Vectors with a squared length above 0.1 are normalized, while shorter ones, zero
			// included, are kept as they are and give slower movement.
			if (value.sqrMagnitude > 0.1f)
				value = value.normalized;

			m_Direction = value;
		}
	}

	public Dragon Dragon
	{
		get
		{
			if (m_Dragon == null)
				m_Dragon = GetComponent<Dragon>();

			return m_Dragon;
		}
	}
}
