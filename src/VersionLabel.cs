/*
 * Sets the attached label to the application version, prefixed with "v".
 */
using TMPro;
using UnityEngine;

public class VersionLabel : MonoBehaviour
{
	private void Awake()
	{
		var textMesh = GetComponent<TextMeshProUGUI>();
		textMesh.text = $"v{Application.version}";
	}
}
