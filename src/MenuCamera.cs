using UnityEngine;

/// <summary>
/// Make the UI always be viewed entirely in the camera
/// </summary>
public class MenuCamera : MonoBehaviour
{
	[SerializeField] private float m_LandscapeDistance = 250f;
	[SerializeField] private float m_PortraitDistance = 350f;

	private float landscapeDistance => m_LandscapeDistance;
	private float portraitDistance => m_PortraitDistance;

	/// <summary>
	/// The screen shape is sampled once, so rotating later does not move the camera. Square screens
	/// get the portrait distance, and the camera sits on the negative z side.
	/// </summary>
	private void Start()
	{
		var position = transform.position;

		// landscape orientation
		if (Screen.width > Screen.height)
		{
			position.z = -landscapeDistance;
		}
		// portrait orientation
		else
		{
			position.z = -portraitDistance;
		}

		// move the camera to the right distance
		transform.position = position;
	}
}
