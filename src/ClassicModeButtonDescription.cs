/*
 * On wake, sets the attached text to a best-score prompt showing the remote PlayTime divided by
 * 60, followed by "mn".
 */
using UnityEngine;
using TMPro;

public class ClassicModeButtonDescription : MonoBehaviour
{
	private void Awake()
	{
		var textMesh = GetComponent<TextMeshProUGUI> ();
		textMesh.text = "Get the best score in " + (Drakesio.Remote.PlayTime / 60) + "mn";
	}
}
