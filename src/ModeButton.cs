/*
 * Shows one game-mode choice as selected or not. Selected means full scale and the configured
 * color on the background. Deselected shrinks X and Y to 0.9 and shows the same RGB at 0.4 alpha.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModeButton : MonoBehaviour
{
	[SerializeField] private Color m_Color;

	[SerializeField] private TextMeshProUGUI m_Title;
	[SerializeField] private TextMeshProUGUI m_Description;
	[SerializeField] private Image m_Icon;
	[SerializeField] private Image m_Background;

	private Color color => m_Color;

	private TextMeshProUGUI title => m_Title;
	private TextMeshProUGUI description => m_Description;
	private Image icon => m_Icon;
	private Image background => m_Background;

	public void Select()
	{
		transform.localScale = new Vector3(1f, 1f, 1f);
		background.color = color;
	}
	public void Deselect()
	{
		transform.localScale = new Vector3(0.9f, 0.9f, 1f);
		background.color = new Color(color.r, color.g, color.b, 0.4f);
	}
}
