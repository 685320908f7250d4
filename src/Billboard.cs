/*
 * Each frame, turns the object to look along the line from the main camera, with an up axis
 * perpendicular to that line and the camera's right axis; it does nothing if Awake found no main
 * camera.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	private Camera mainCamera { get; set; }

	private void Awake()
	{
		mainCamera = Camera.main;
	}

	private void Update()
	{
		if (mainCamera == null)
			return;

		var camTransform = mainCamera.transform;
		var direction = transform.position - camTransform.position;
		direction.Normalize();
		var up = Vector3.Cross(direction, camTransform.right);
		transform.rotation = Quaternion.LookRotation(direction, up);
	}
}
