/*
 * Drives a single modal dialog with either one button or a left and right pair. Show fills in the
 * text and buttons, activates the root and fades the group in over 0.2 seconds. Pressing a button
 * runs its stored callback, and Hide then fades the dialog out and deactivates the root. The shown
 * flag blocks a second dialog while one is open, and the Error variants play the error sound
 * first.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogController : MonoBehaviour
{
    public delegate void ButtonCallback();

    [SerializeField] private GameObject m_Root;
    private GameObject root => m_Root;

    [SerializeField] private CanvasGroup m_DialogGroup;
    private CanvasGroup dialogGroup => m_DialogGroup;

    private RectTransform m_DialogTransform;

    private RectTransform dialogTransform
    {
        get
        {
            if (m_DialogTransform == null)
            {
                m_DialogTransform = dialogGroup.transform as RectTransform;
            }

            return m_DialogTransform;
        }
    }

    [SerializeField] private TextMeshProUGUI m_TextMesh;
    private TextMeshProUGUI textMesh => m_TextMesh;

    [SerializeField] private Button m_Button0;
    private Button button0 => m_Button0;

    private TextMeshProUGUI m_Button0TextMesh;

    private TextMeshProUGUI button0TextMesh
    {
        get
        {
            if (m_Button0TextMesh == null)
            {
                // Takes the first TextMeshProUGUI under the button and caches it.
                m_Button0TextMesh = button0.GetComponentInChildren<TextMeshProUGUI>();
            }

            return m_Button0TextMesh;
        }
    }

    [SerializeField] private Button m_Button1;
    private Button button1 => m_Button1;

    private TextMeshProUGUI m_Button1TextMesh;

    private TextMeshProUGUI button1TextMesh
    {
        get
        {
            if (m_Button1TextMesh == null)
            {
                m_Button1TextMesh = button1.GetComponentInChildren<TextMeshProUGUI>();
            }

            return m_Button1TextMesh;
        }
    }

    [SerializeField] private Button m_Button2;
    private Button button2 => m_Button2;

    private TextMeshProUGUI m_Button2TextMesh;

    private TextMeshProUGUI button2TextMesh
    {
        get
        {
            if (m_Button2TextMesh == null)
            {
                m_Button2TextMesh = button2.GetComponentInChildren<TextMeshProUGUI>();
            }

            return m_Button2TextMesh;
        }
    }

    private bool shown { get; set; }

    private ButtonCallback callback0 { get; set; }
    private ButtonCallback callback1 { get; set; }

    //
    // MonoBehaviour functions
    //

    private void Start()
    {
        // Clears listeners added from script before wiring: the single button and the left button
        // both run callback0, and the right button runs callback1.
        button0.onClick.RemoveAllListeners();
        button1.onClick.RemoveAllListeners();
        button2.onClick.RemoveAllListeners();

        button0.onClick.AddListener(Button0);
        button1.onClick.AddListener(Button0);
        button2.onClick.AddListener(Button1);
    }

    //
    // Functions
    //

    public void Error(string text, string button)
    {
        Drakesio.Audio.PlayError();
        Show(text, button);
    }

    public void Show(string text, string button)
    {
        // A Show while a dialog is open is dropped, not queued. This includes a Show made from a
        // button callback, because the callback runs before Hide clears the flag.
        if (shown)
        {
            return;
        }

        root.SetActive(true);
        textMesh.text = text;

        // Killing running tweens first stops a pending fade-out whose completion would otherwise
        // deactivate the root right after this dialog opens.
        dialogGroup.DOKill();
        dialogGroup.alpha = 0;
        dialogGroup.DOFade(1, 0.2f);

        // With no callbacks, the single button only closes the dialog.
        callback0 = null;
        callback1 = null;

        button0.gameObject.SetActive(true);
        button0TextMesh.text = button;

        button1.gameObject.SetActive(false);
        button2.gameObject.SetActive(false);

        shown = true;
    }

    public void Error(string text, string left, ButtonCallback leftCallback, string right, ButtonCallback rightCallback)
    {
        Drakesio.Audio.PlayError();
        Show(text, left, leftCallback, right, rightCallback);
    }

    public void Show(string text, string left, ButtonCallback leftCallback, string right, ButtonCallback rightCallback)
    {
        if (shown)
        {
            return;
        }

        root.SetActive(true);
        textMesh.text = text;

        dialogGroup.DOKill();
        dialogGroup.alpha = 0;
        dialogGroup.DOFade(1, 0.2f);

        // The left text and callback go to button1 and the right ones to button2, matching the
        // listeners wired in Start.
        callback0 = leftCallback;
        callback1 = rightCallback;

        button0.gameObject.SetActive(false);

        button1.gameObject.SetActive(true);
        button1TextMesh.text = left;

        button2.gameObject.SetActive(true);
        button2TextMesh.text = right;

        shown = true;
    }

    private void Hide()
    {
        if (!shown)
        {
            return;
        }

        dialogGroup.DOKill();
        dialogGroup.DOFade(0f, 0.2f).OnComplete(delegate { root.SetActive(false); });

        // The flag clears at once, before the fade ends, so a new Show can open during the
        // fade-out and cancel it.
        shown = false;
    }

    public void Shake()
    {
        // Completing any running shake first returns the anchor to rest; the new shake lasts 0.6
        // seconds with strength 15 and vibrato 80.
        dialogTransform.DOKill(true);
        dialogTransform.DOShakeAnchorPos(0.6f, 15f, 80);
    }

    private void Button0()
    {
        callback0?.Invoke();
        Hide();
    }

    private void Button1()
    {
        callback1?.Invoke();
        Hide();
    }
}
