/*
 * Builds the game scene in code: a camera, the map with its fog, masks and resource prefabs, the
 * player's dragon, a rival used as a prefab, the leaderboard rows, the respawn popup, the rival
 * pointers, the tutorial hand and the Round. Components are linked by setting their serialized
 * fields by name through chained Set calls. The player's Dragon is handed to the popup, the
 * pointers and the Round. Round then places that dragon and instantiates copies of the rival at
 * the map's spawners.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

/// <summary>
/// Scene 2: the map with its resources, the player's dragon and the rivals' prefab, the leaderboard,
/// the respawn popup, the pointers at rivals, the tutorial hand and the round.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        var camera = Make<Camera>("Main Camera");
        // Camera.main finds its camera by the MainCamera tag.
        camera.gameObject.tag = "MainCamera";
        camera.orthographic = true;
        camera.orthographicSize = 10f;
        // The orthographic camera sits at z -10, in front of sprites at z 0, and with size 10 it
        // shows 20 world units vertically.
        camera.transform.position = new Vector3(0f, 0f, -10f);

        var map = Make<SpriteRenderer>("Map").gameObject;
        map.tag = "Map";
        Make("Resources", map.transform);
        Make<SpriteRenderer>("Fog", Make("Fogs", map.transform).transform);
        var masks = Make("Masks", map.transform);
        Make("Mask1", masks.transform);
        Make("Mask2", masks.transform);
        // Arguments follow ResourcePrefab's order: Tree has radius 1, health 10, 5 xp, a 10 second
        // respawn and minimum level 0; House has radius 2, health 40, 20 xp, 20 seconds and
        // minimum level 2.
        map.AddComponent<Map>().Set("m_AvailableResources", new[]
        {
            ResourcePrefab("Tree", 1f, 10f, 5, 10f, 0),
            ResourcePrefab("House", 2f, 40f, 20, 20f, 2),
        });

        var player = BuildDragon("Player");
        player.AddComponent<PlayerDragonController>();
        player.AddComponent<RespawnController>();
        // BuildDragon has already added the Dragon, so this finds it. The player's dragon stays in
        // the scene, while the rival only serves as a template.
        var playerDragon = player.GetComponent<Dragon>();

        var rival = BuildDragon("Rival");
        // The rival is never placed as it is: Round instantiates copies of it at the spawners.
        Engine.MakePrefab(rival);
        // The path has to match the names BuildDragon gives; if one of them is renamed, Find
        // returns null and the AI gets no head.
        rival.AddComponent<AIDragonController>().Set("m_Head", rival.transform.Find("DragonGraphics/Spine/Head"));
        rival.AddComponent<RespawnController>();

        var leaderboard = Make<Leaderboard>("Leaderboard");
        for (int i = 0; i < 3; i++)
        {
            // Rows are named Row1 to Row3, while m_Position takes the zero-based index: the first
            // row has position 0 and shows the text "1".
            var row = Make<RectTransform>($"Row{i + 1}", leaderboard.transform).gameObject;
            row.AddComponent<Image>();
            row.AddComponent<LeaderboardUI>()
                .Set("m_HideX", -400f)
                .Set("m_Position", i)
                .Set("m_PositionText", Text("Position", row.transform, $"{i + 1}"))
                .Set("m_Text", Text("Text", row.transform))
                .Set("m_Leaderboard", leaderboard);
        }
        // The user's own row has no position index, unlike the three ranked rows.
        var playerRow = Make<RectTransform>("PlayerRow", leaderboard.transform).gameObject;
        playerRow.AddComponent<PlayerLeaderboardUI>()
            .Set("m_HideX", -400f)
            .Set("m_Text", Text("Text", playerRow.transform))
            .Set("m_Leaderboard", leaderboard);

        var respawnPanel = Make("RespawnPanel");
        var popup = Make<CanvasGroup>("RespawnPopup", respawnPanel.transform).gameObject.AddComponent<RespawnPopup>();
        // The popup gets a 5 second time, a Fill rect and the player's dragon.
        popup.Set("m_Time", 5f).Set("m_Fill", Make<RectTransform>("Fill", popup.transform)).Set("m_PlayerDragon", playerDragon);
        // Each button calls a popup method; Program.Click finds these buttons by name.
        Button("ShowAd", popup.transform, popup.ShowAd);
        Button("Cancel", popup.transform, popup.Cancel);

        var pointer = Make<EnemyPointer>("Pointer");
        Engine.MakePrefab(pointer.gameObject);
        // The name is a world-space TextMeshPro, not a UI text, and a Billboard sits on it.
        var name = Make<TextMeshPro>("Name", pointer.transform);
        name.gameObject.AddComponent<Billboard>();
        pointer.Set("m_Arrow", Make<SpriteRenderer>("Arrow", pointer.transform)).Set("m_TextMesh", name);
        // EnemyPointers receives the pointer template, a count of 3 and the player's dragon.
        Make<EnemyPointers>("EnemyPointers").Set("m_Prefab", pointer.gameObject).Set("m_Count", 3).Set("m_PlayerDragon", playerDragon);

        Make<TutorialHand>("Hand", Make("Tutorial").transform);

        Make<Round>("Round").Set("m_PlayerDragon", playerDragon).Set("m_RivalPrefab", rival).Set("m_Leaderboard", leaderboard);
    }

    /// <summary>
    /// A dragon: the body, its graphics whose first child holds the skeleton, and the head and the
    /// fire cone beneath it.
    /// </summary>
    private static GameObject BuildDragon(string name)
    {
        var dragon = Make(name);
        var graphics = Make<DragonGraphics>("DragonGraphics", dragon.transform);
        // The dragon skeleton is built with no data asset.
        var spine = Skeleton("Spine", graphics.transform, null);
        spine.gameObject.AddComponent<MeshRenderer>();
        // Head sits 0.8 units and FireCone 0.5 units above the Spine object, in its local space.
        Make("Head", spine.transform).transform.localPosition = new Vector3(0f, 0.8f, 0f);
        Make<FireCone>("FireCone", spine.transform).transform.localPosition = new Vector3(0f, 0.5f, 0f);
        dragon.AddComponent<Dragon>();
        return dragon;
    }

    /// <summary>
    /// A resource prefab: its graphics, health bar and both fires.
    /// </summary>
    private static GameObject ResourcePrefab(string name, float radius, float health, int xp, float respawn, int minLevel)
    {
        var resource = Make(name);
        // Each resource is a template that Map receives in its list of available resources.
        Engine.MakePrefab(resource);
        resource.AddComponent<Resource>()
            .Set("m_Radius", radius)
            .Set("m_InitialHealth", health)
            .Set("m_Xp", xp)
            .Set("m_TimeToRespawn", respawn)
            .Set("m_MinLevel", minLevel);
        Skeleton("Graphics", resource.transform, Placeholders.Resource(name)).gameObject.AddComponent<ResourceGraphics>();
        Make<MeshRenderer>("HealthBar", resource.transform).gameObject.AddComponent<ResourceHealthBar>();
        // Of the two fires, only SmallFire gets m_StartAt, set to 0.5.
        Skeleton("SmallFire", resource.transform, Placeholders.Fire("SmallFire")).gameObject.AddComponent<SmallFire>().Set("m_StartAt", 0.5f);
        Skeleton("BigFire", resource.transform, Placeholders.Fire("BigFire")).gameObject.AddComponent<BigFire>();
        return resource;
    }
}
