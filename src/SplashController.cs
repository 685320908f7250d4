/*
 * Keeps the splash up until a fixed delay has passed and remote settings have completed; whichever
 * finishes last loads the initial scene. When a scene finishes loading, the splash fades out over
 * one second and destroys itself.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class SplashController : MonoBehaviour
{
    [SerializeField] int m_InitialTarget;

    [SerializeField] float m_Delay;

    [Space, SerializeField] CanvasGroup m_CanvasGroup;

    int initialTarget => m_InitialTarget;
    float delay => m_Delay;
    CanvasGroup canvasGroup => m_CanvasGroup;

    bool remoteLoaded { get; set; }
    bool delayDone { get; set; }

    void OnEnable()
    {
        Drakesio.Remote.Completed += OnRemoteComplete;
        Drakesio.Scenes.Loaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        Drakesio.Remote.Completed -= OnRemoteComplete;
        Drakesio.Scenes.Loaded -= OnSceneLoaded;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(delay);

        delayDone = true;
        LoadScene();
    }

    void OnRemoteComplete()
    {
        remoteLoaded = true;
        LoadScene();
    }

    void OnSceneLoaded(int index)
    {
        canvasGroup.DOFade(0, 1).OnComplete(() => Destroy(gameObject));
    }

    void LoadScene()
    {
        // Both flags must be set, so the first of the two callbacks to arrive returns here.
        if (!(remoteLoaded && delayDone))
        {
            return;
        }

        Drakesio.Scenes.Load(initialTarget);
    }
}
