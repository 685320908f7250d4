/*
 * Plays interface and gameplay clips as one-shots on two separate AudioSources. The overloads
 * either default volume and pitch to 1 or pick a random pitch within a range, and a null clip is
 * ignored.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	#region UI
	[SerializeField]
	private AudioSource m_UISoundsSource = default;
	[SerializeField]
	private AudioClip m_ErrorSound = default;
	[SerializeField]
	private AudioClip m_ButtonSound = default;

	private AudioSource uiSoundsSource => m_UISoundsSource;
	private AudioClip errorSound => m_ErrorSound;
	private AudioClip buttonSound => m_ButtonSound;
	#endregion

	[Space]
	[SerializeField]
	private AudioSource m_GameSoundsSource = default;

	private AudioSource gameSoundsSource => m_GameSoundsSource;

	#region UI
	public void PlayError()
	{
		PlayUI(errorSound);
	}

	public void PlayButton()
	{
		// Button clicks play at 0.7 volume with a pitch drawn between 0.7 and 1.3, so repeated
		// clicks vary.
		PlayUI(buttonSound, .7f, .7f, 1.3f);
	}

	public void PlayUI(AudioClip sound)
	{
		PlayUI(sound, 1f, 1f);
	}

	public void PlayUI(AudioClip sound, float volume, float minPitch, float maxPitch)
	{
		PlayUI(sound, volume, Random.Range(minPitch, maxPitch));
	}

	public void PlayUI(AudioClip sound, float volume, float pitch)
	{
		if (sound == null)
			return;

		// Volume and pitch are written to the shared source before each one-shot, so every call
		// overrides the values left by the previous one.
		uiSoundsSource.volume = volume;
		uiSoundsSource.pitch = pitch;
		uiSoundsSource.PlayOneShot(sound);
	}
	#endregion

	#region Game
	public void PlayGame(AudioClip sound)
	{
		PlayGame(sound, 1f, 1f);
	}

	public void PlayGame(AudioClip sound, float volume, float minPitch, float maxPitch)
	{
		PlayGame(sound, volume, Random.Range(minPitch, maxPitch));
	}

	public void PlayGame(AudioClip sound, float volume, float pitch)
	{
		if (sound == null)
			return;

		// The game source follows the same pattern, kept apart from the interface source so their
		// settings don't overwrite each other.
		gameSoundsSource.volume = volume;
		gameSoundsSource.pitch = pitch;
		gameSoundsSource.PlayOneShot(sound);
	}
	#endregion
}
