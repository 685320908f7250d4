using UnityEngine;

/// <summary>
/// A dragon's way out of death: one respawn per round, else it leaves the round. A rival leaves as
/// soon as it dies; the player's dragon waits for the RespawnPopup.
/// </summary>
public class RespawnController : MonoBehaviour
{
	private Dragon m_Dragon;

	private Dragon dragon
	{
		get
		{
			if (m_Dragon == null)
			{
				m_Dragon = GetComponent<Dragon>();
			}
			return m_Dragon;
		}
	}

	public bool CanRespawn { get; private set; } = true;

	private void OnEnable()
	{
		dragon.Died += OnDied;
	}

	private void OnDisable()
	{
		dragon.Died -= OnDied;
	}

	public void Respawn()
	{
		CanRespawn = false;
		dragon.Spawn();
	}

	/// <summary>
	/// Destroying the dragon unregisters it everywhere.
	/// </summary>
	public void Die()
	{
		Destroy(gameObject);
	}

	private void OnDied()
	{
		if (!dragon.IsPlayer)
		{
			Die();
		}
	}
}
