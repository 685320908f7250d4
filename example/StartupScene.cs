/*
 * Builds scene 0: a hub object with the splash, preloader and dialog beneath it, then the manager
 * components added to the hub. Scenes' Awake keeps the hub, and so everything under it, across
 * scene loads. The preloader and the dialog start inactive, and the managers that use them get
 * them through Set. The clock's events are logged.
 */
using UnityEngine;
using static Compose;

/// <summary>
/// Scene 0: the hub with every manager, and beneath it (kept across loads) the splash, the
/// preloader and the dialog.
/// </summary>
public static class StartupScene
{
    public static void Build()
    {
        var hub = Make("Drakesio");

        var splash = Make<CanvasGroup>("Splash", hub.transform);
        splash.gameObject.AddComponent<SplashController>().Set("m_InitialTarget", 1).Set("m_Delay", 2f).Set("m_CanvasGroup", splash);

        var preloaderGroup = Make<CanvasGroup>("Preloader", hub.transform);
        var preloader = preloaderGroup.gameObject.AddComponent<PreloaderController>().Set("m_CanvasGroup", preloaderGroup);
        // The preloader starts hidden; Scenes.Load shows it and waits for its Shown event before
        // swapping scenes.
        preloaderGroup.gameObject.SetActive(false);

        var dialogRoot = Make("Dialog", hub.transform);
        var window = Make<RectTransform>("Window", dialogRoot.transform).gameObject;
        var dialogGroup = window.AddComponent<CanvasGroup>();
        var dialogText = Text("Text", window.transform);
        // The dialog's buttons start with empty labels and no listeners.
        var button0 = Button("Button0", window.transform, null, "");
        var button1 = Button("Button1", window.transform, null, "");
        var button2 = Button("Button2", window.transform, null, "");
        // The whole dialog starts inactive; DialogController gets its root as m_Root.
        dialogRoot.SetActive(false);

        hub.AddComponent<Drakesio>();
        // Each top-level JSON property sets the field named m_ plus the name with its first letter
        // capitalised, so a property mapInfo would set m_MapInfo; objects and arrays are passed as
        // compact JSON text.
        LoadRemoteDefaults(hub.AddComponent<RemoteSettingsManager>());
        hub.AddComponent<Scenes>().Set("m_Preloader", preloader);
        var clock = hub.AddComponent<Clock>();
        hub.AddComponent<DragonsCounter>();
        hub.AddComponent<AudioManager>()
            .Set("m_UISoundsSource", Make<AudioSource>("UISounds", hub.transform))
            .Set("m_ErrorSound", new AudioClip("error"))
            .Set("m_ButtonSound", new AudioClip("button"))
            .Set("m_GameSoundsSource", Make<AudioSource>("GameSounds", hub.transform));
        // SkinsManager names each skin after its asset. When local data has no stored "skin",
        // Current falls back to the first skin, the one from m_InitialAsset.
        hub.AddComponent<SkinsManager>()
            .Set("m_InitialAsset", Placeholders.Dragon("Ember"))
            .Set("m_CumulativeAsset", Placeholders.Dragon("Hunter"))
            .Set("m_ClassicAsset", Placeholders.Dragon("Champion"))
            .Set("m_BattleRoyaleAsset", Placeholders.Dragon("Survivor"))
            .Set("m_RetentionAsset", Placeholders.Dragon("Faithful"));
        hub.AddComponent<LocalData>();
        hub.AddComponent<PurchasesManager>();
        hub.AddComponent<DialogController>()
            .Set("m_Root", dialogRoot)
            .Set("m_DialogGroup", dialogGroup)
            .Set("m_TextMesh", dialogText)
            .Set("m_Button0", button0)
            .Set("m_Button1", button1)
            .Set("m_Button2", button2);
        hub.AddComponent<AdsManager>();
        hub.AddComponent<AnalyticsManager>();

        // The round's time and countdown, as a label in the game scene would show them.
        clock.CountdownTick += seconds => Debug.Log($"[countdown] {seconds}");
        clock.Tick += seconds => Debug.Log($"[clock] {seconds}");
    }
}
