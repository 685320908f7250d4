/*
 * Panel for choosing between classic and battle royale. Start applies the stored game mode to both
 * buttons and closes the panel immediately. Open hides the main menu and plays the fade intro.
 * Close shows the main menu and plays the outro, and the outro's Hidden event switches the fade
 * off and deactivates the panel.
 */
using UnityEngine;

public class ModeSelector : MonoBehaviour
{
	[SerializeField] private ModeButton m_ClassicButton;
	[SerializeField] private ModeButton m_BattleButton;
	[SerializeField] private FadeTransition m_Element;

	[Space]
	[SerializeField] private Main m_Main;

	private ModeButton classicButton => m_ClassicButton;
	private ModeButton battleButton => m_BattleButton;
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
		Select(Drakesio.Game.Mode);
		// Calling the handler directly starts the panel closed without waiting for a transition.
		OnHidden();
	}

	public void Open()
	{
		main.Hide();

		// Deactivating ran OnDisable and dropped the Hidden subscription, so activating here
		// resubscribes before Intro runs.
		gameObject.SetActive(true);
		element.Intro();
	}
	public void Close()
	{
		main.Show();

		element.Outro();
	}

	public void SelectClassic()
	{
		Select(GameMode.Classic);
	}

	public void SelectBattleRoyale()
	{
		Select(GameMode.BattleRoyale);
	}

	private void Select(GameMode mode)
	{
		// Writes the shared game mode, which the leaderboard rows read to choose their text
		// format.
		Drakesio.Game.Mode = mode;

		if (mode == GameMode.Classic)
		{
			classicButton.Select();
			battleButton.Deselect();
		}
		else
		{
			classicButton.Deselect();
			battleButton.Select();
		}
	}

	private void OnHidden()
	{
		element.SetOff();
		gameObject.SetActive(false);
	}
}
