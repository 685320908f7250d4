/*
 * Fades a canvas group in over one second and raises Shown once it is fully visible. Hiding fades
 * it out over one second and then deactivates the object.
 */
using UnityEngine;
using DG.Tweening;

public class PreloaderController : MonoBehaviour
{
    [SerializeField] CanvasGroup m_CanvasGroup;

    public event System.Action Shown;

    CanvasGroup canvasGroup => m_CanvasGroup;

    public void Show()
    {
        gameObject.SetActive(true);

        canvasGroup.alpha = 0;

        canvasGroup.DOFade(1, 1).OnComplete(() => Shown?.Invoke());
    }

    public void Hide()
    {
        canvasGroup.DOFade(0, 1).OnComplete(() => gameObject.SetActive(false));
    }
}
