/*
 * Builds the menu scene: a camera, the Main object whose title and button group are its fade
 * elements, the mode selector and the settings panel, then the menu buttons. Both panels are
 * separate root objects built before the buttons, because the Mode and Settings buttons call their
 * Open methods. Both panels also get a link back to Main.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

/// <summary>
/// Scene 1: the main menu with its buttons, the mode selector and the settings panel.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        var camera = Make<Camera>("MenuCamera");
        camera.gameObject.tag = "MainCamera";
        camera.gameObject.AddComponent<MenuCamera>();

        var main = Make<Main>("Main");
        var title = Fade("Title", main.transform);
        Text("Text", title.transform, "Dragon arena");
        var buttons = Fade("Buttons", main.transform);
        // Only the title and the button group are Main's elements; the two panels fade on their
        // own.
        main.Set("m_Elements", new TransitionElement[] { title, buttons });

        var modeSelector = BuildModeSelector(main);
        var settings = BuildSettings(main);

        // Play goes through Scenes.Load, so the game scene is swapped behind the preloader.
        Button("Play", buttons.transform, () => Drakesio.Scenes.Load(2));
        Button("Mode", buttons.transform, modeSelector.Open);
        Button("Settings", buttons.transform, settings.Open);
        Button("NoAds", buttons.transform, () => Drakesio.Ads.PurchaseNoAds());
        // This button is made with no listener. Watch is added once the StartBigger component
        // exists on the same object, and the label defaults to the name.
        var startBigger = Button("StartBigger", buttons.transform, null).gameObject.AddComponent<StartBigger>();
        startBigger.GetComponent<Button>().onClick.AddListener(startBigger.Watch);

        // The version label has no parent and is a root object.
        Text("VersionLabel", null).gameObject.AddComponent<VersionLabel>();
    }

    private static ModeSelector BuildModeSelector(Main main)
    {
        var element = Fade("ModeSelector");
        var modeSelector = element.gameObject.AddComponent<ModeSelector>();
        var classic = BuildModeButton("Classic", element.transform, new Color(1f, 0.5f, 0.1f), modeSelector.SelectClassic);
        // Find depends on BuildModeButton naming this text Description. Classic gets a description
        // component, while BattleRoyale gets fixed text.
        classic.transform.Find("Description").gameObject.AddComponent<ClassicModeButtonDescription>();
        var battle = BuildModeButton("BattleRoyale", element.transform, new Color(0.6f, 0.1f, 0.1f), modeSelector.SelectBattleRoyale);
        battle.transform.Find("Description").GetComponent<TextMeshProUGUI>().text = "Be the last dragon standing";
        Button("Close", element.transform, modeSelector.Close);

        return modeSelector.Set("m_ClassicButton", classic).Set("m_BattleButton", battle).Set("m_Element", element).Set("m_Main", main);
    }

    private static ModeButton BuildModeButton(string name, Transform parent, Color color, UnityEngine.Events.UnityAction select)
    {
        // The label is empty, so the Title text shows the mode's name; clicking by name still
        // matches the object's name.
        var button = Button(name, parent, select, "");
        return button.gameObject.AddComponent<ModeButton>()
            .Set("m_Color", color)
            .Set("m_Title", Text("Title", button.transform, name))
            .Set("m_Description", Text("Description", button.transform))
            .Set("m_Icon", Make<Image>("Icon", button.transform))
            .Set("m_Background", button.gameObject.AddComponent<Image>());
    }

    private static Settings BuildSettings(Main main)
    {
        var element = Fade("Settings");
        var settings = element.gameObject.AddComponent<Settings>().Set("m_Element", element).Set("m_Main", main);
        Button("Restore", element.transform, settings.RestorePurchases);
        Button("Close", element.transform, settings.Close);
        return settings;
    }
}
