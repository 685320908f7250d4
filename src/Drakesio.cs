/*
 * Serves as the game's static access point. One instance, set in its constructor, lends its
 * sibling components through properties that find them with GetComponent on first use and cache
 * them. The resource and dragon registries and the PlayInfo are static objects, while Names is
 * built only after remote settings complete. The static Started and Finished events are raised
 * through Starts and Finishes, and Update opens an exit confirmation on the Escape key.
 */
using UnityEngine;

public class Drakesio : MonoBehaviour
{
    public static event System.Action Started;
    public static event System.Action Finished;

    private static AdsManager m_Ads;
    private static Scenes m_Scenes;
    private static RemoteSettingsManager m_Remote;
    private static Clock m_Clock;
    private static DragonsCounter m_DragonsCounter;
    private static AudioManager m_Audio;
    private static SkinsManager m_Skins;
    private static LocalData m_Local;
    private static PurchasesManager m_IAP;
    private static DialogController m_Dialog;

    /// <summary>
    /// Only the first constructed instance is kept.
    /// </summary>
    private static Drakesio instance { get; set; }

    public static AdsManager Ads
    {
        get
        {
            // Each accessor returns null while no instance exists or when the component is not on
            // the instance's GameObject; a null result is looked up again on the next access.
            if (m_Ads == null && instance != null)
            {
                m_Ads = instance.GetComponent<AdsManager>();
            }

            return m_Ads;
        }
    }

    public static Scenes Scenes
    {
        get
        {
            if (m_Scenes == null && instance != null)
            {
                m_Scenes = instance.GetComponent<Scenes>();
            }

            return m_Scenes;
        }
    }

    public static RemoteSettingsManager Remote
    {
        get
        {
            if (m_Remote == null && instance != null)
            {
                m_Remote = instance.GetComponent<RemoteSettingsManager>();
            }

            return m_Remote;
        }
    }

    public static Clock Clock
    {
        get
        {
            if (m_Clock == null && instance != null)
            {
                m_Clock = instance.GetComponent<Clock>();
            }

            return m_Clock;
        }
    }

    /// <summary>
    /// Static registries exist from class load and do not depend on the instance.
    /// </summary>
    public static readonly ComponentsManager<Resource> Resources = new ComponentsManager<Resource>();

    public static readonly ComponentsManager<Dragon> Dragons = new ComponentsManager<Dragon>();

    public static DragonsCounter Counter
    {
        get
        {
            if (m_DragonsCounter == null && instance != null)
            {
                m_DragonsCounter = instance.GetComponent<DragonsCounter>();
            }

            return m_DragonsCounter;
        }
    }

    public static AudioManager Audio
    {
        get
        {
            if (m_Audio == null && instance != null)
            {
                m_Audio = instance.GetComponent<AudioManager>();
            }

            return m_Audio;
        }
    }

    public static SkinsManager Skins
    {
        get
        {
            if (m_Skins == null && instance != null)
            {
                m_Skins = instance.GetComponent<SkinsManager>();
            }

            return m_Skins;
        }
    }

    public static LocalData Local
    {
        get
        {
            if (m_Local == null && instance != null)
            {
                m_Local = instance.GetComponent<LocalData>();
            }

            return m_Local;
        }
    }

    /// <summary>
    /// Null until remote settings complete.
    /// </summary>
    public static NamesManager Names { get; private set; }

    public static readonly PlayInfo Game = new PlayInfo();

    public static PurchasesManager IAP
    {
        get
        {
            if (m_IAP == null && instance != null)
            {
                m_IAP = instance.GetComponent<PurchasesManager>();
            }

            return m_IAP;
        }
    }

    public static DialogController Dialog
    {
        get
        {
            if (m_Dialog == null && instance != null)
            {
                m_Dialog = instance.GetComponent<DialogController>();
            }

            return m_Dialog;
        }
    }

    //
    // Monobehaviour functions
    //

    public Drakesio()
    {
        // The constructor runs before this object's Awake and OnEnable.
        if (instance == null)
        {
            instance = this;
        }
    }

    private void OnEnable()
    {
        Remote.Completed += OnRemoteCompleted;
    }

    private void OnDisable()
    {
        Remote.Completed -= OnRemoteCompleted;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Audio.PlayButton();
            // Dialog.Show ignores this while any dialog is open, so repeated presses do not stack;
            // Yes quits the app and No only closes the dialog.
            Dialog.Show("Are you sure you want to exit?", "Yes", delegate { Application.Quit(); }, "No", null);
        }
    }

    private void OnRemoteCompleted()
    {
        // Recreated on each completion, which also refills the name pool from the new list.
        Names = new NamesManager(Remote.FakeNames);
    }

    //
    // Functions
    //

    public static void Starts()
    {
        // Called by Clock and DragonsCounter when a round starts or ends.
        Started?.Invoke();
    }

    public static void Finishes()
    {
        Finished?.Invoke();
    }
}
