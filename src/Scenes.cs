using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by build index behind the preloader. The hub it sits on is kept across scene loads.
/// </summary>
public class Scenes : MonoBehaviour
{
	[SerializeField] private PreloaderController m_Preloader;

	public event System.Action<int, int> Change;
	public event System.Action<int> Loaded;

	private PreloaderController preloader => m_Preloader;

	/// <summary>
	/// -1 until a scene has been loaded through Load.
	/// </summary>
	private int current { get; set; } = -1;

	private bool shown { get; set; }

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void OnEnable()
	{
		preloader.Shown += OnPreloaderShown;
	}

	private void OnDisable()
	{
		preloader.Shown -= OnPreloaderShown;
	}

	public void Load(int index)
	{
		StartCoroutine(LoadCoroutine(index));
	}

	private IEnumerator LoadCoroutine(int index)
	{
		Change?.Invoke(current, index);

		// The scene is swapped only once the preloader covers the screen.
		shown = false;
		preloader.Show();
		while (!shown)
		{
			yield return null;
		}

		SceneManager.LoadScene(index);
		current = index;
		Loaded?.Invoke(index);

		preloader.Hide();
	}

	private void OnPreloaderShown()
	{
		shown = true;
	}
}
