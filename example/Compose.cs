using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds GameObjects in code as Unity's scene files would hold them.
/// </summary>
public static class Compose
{
    public static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var textMesh = Make<TextMeshProUGUI>(name, parent);
        textMesh.text = text;
        return textMesh;
    }

    /// <summary>
    /// A button with its label, wired to a public method as the inspector would.
    /// </summary>
    public static Button Button(string name, Transform parent, UnityAction onClick, string label = null)
    {
        var button = Make<Button>(name, parent);
        Text("Label", button.transform, label ?? name);
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>
    /// A menu element: a CanvasGroup that fades in and out.
    /// </summary>
    public static FadeTransition Fade(string name, Transform parent = null)
    {
        var group = Make<CanvasGroup>(name, parent);
        return group.gameObject.AddComponent<FadeTransition>();
    }

    public static SkeletonAnimation Skeleton(string name, Transform parent, SkeletonDataAsset asset)
    {
        var skeleton = Make<SkeletonAnimation>(name, parent);
        skeleton.skeletonDataAsset = asset;
        return skeleton;
    }

    /// <summary>
    /// Loads src/RemoteSettings.json into the manager's serialized fields: objects and arrays as
    /// JSON text, numbers as they are.
    /// </summary>
    public static void LoadRemoteDefaults(RemoteSettingsManager remote)
    {
        var json = JObject.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "RemoteSettings.json")));
        foreach (var property in json.Properties())
        {
            var value = property.Value;
            var field = "m_" + char.ToUpperInvariant(property.Name[0]) + property.Name.Substring(1);
            remote.Set(field, value is JContainer ? value.ToString(Formatting.None) : value.ToObject<object>());
        }
    }
}
