/*
 * Settings panel. It opens by hiding the main menu and fading in, and closes by showing the main
 * menu and fading out. It deactivates itself once the fade reports it hidden, and forwards
 * restore-purchases to the IAP service.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
	[SerializeField] private FadeTransition m_Element;

	[Space]
	[SerializeField] private Main m_Main;

	private FadeTransition element => m_Element;

	private Main main => m_Main;


	private void OnEnable()
	{
		element.Hidden += OnHidden;
	}

	private void OnDisable()
	{
		element.Hidden -= OnHidden;
	}

	private void Start()
	{
		// Starts closed without waiting for a fade. Open reactivates it, which resubscribes to
		// Hidden before Intro runs.
		OnHidden();
	}

	public void Open()
	{
		main.Hide();

		gameObject.SetActive(true);
		element.Intro();
	}
	public void Close()
	{
		main.Show();

		element.Outro();
	}

	public void RestorePurchases()
	{
		Drakesio.IAP.RestorePurchases();
	}

	private void OnHidden()
	{
		element.SetOff();
		gameObject.SetActive(false);
	}
}
