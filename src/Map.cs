/*
 * Sizes the map art from a radius and spawns resource prefabs, both read from
 * Drakesio.Remote.MapInfo in Awake. Setting Radius resizes the map sprite, each fog sprite and
 * each mask before it stores the radius and its square.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
    [SerializeField]
    GameObject[] m_AvailableResources;

    [SerializeField, HideInInspector]
    float m_Radius;

    /// <summary>
    /// Searches for the object tagged Map on every read; the result is not cached.
    /// </summary>
    public static Map Current => GameObject.FindGameObjectWithTag("Map").GetComponent<Map>();

    GameObject[] availableResources => m_AvailableResources;

    public float Radius
    {
        get => m_Radius;
        private set
        {
            SetMapSize(value);
            SetFogsSize(value);
            SetMasksSize(value);

            SqrRadius = value * value;
            m_Radius = value;
        }
    }

    public float SqrRadius { get; private set; }

    void Awake()
    {
        Radius = Drakesio.Remote.MapInfo.Radius;
        BuildMap(Drakesio.Remote.MapInfo.Resources);
    }

    void BuildMap(MapObjectInfo[] resources)
    {
        Transform root = transform.Find("Resources");
        int count = resources.Length;

        for (int i = 0; i < count; ++i)
        {
            MapObjectInfo info = resources[i];
            // info.Index selects a prefab from availableResources, so each index must lie inside
            // that array. Each instance is rotated about z and parented to the Resources child.
            Instantiate(availableResources[info.Index], info.Position, Quaternion.AngleAxis(info.Angle, Vector3.forward), root);
        }
    }

    void SetMapSize(float radius)
    {
        GetComponent<SpriteRenderer>().size = new Vector2(radius, radius) * 5f;
    }

    void SetFogsSize(float radius)
    {
        Transform fogsRoot = transform.Find("Fogs");

        if (fogsRoot != null)
        {
            int count = fogsRoot.childCount;

            for (int i = 0; i < count; ++i)
                fogsRoot.GetChild(i).GetComponent<SpriteRenderer>().size = new Vector2(radius, radius) * 5f;
        }
    }

    void SetMasksSize(float radius)
    {
        Transform masksRoot = transform.Find("Masks");

        if (masksRoot != null)
        {
            int count = masksRoot.childCount;

            for (int i = 0; i < count; ++i)
            {
                Transform child = masksRoot.GetChild(i);
                // Each mask is slightly larger than the one before it. With radius 10, the first
                // three get scales 10.1, 10.2 and 10.3.
                float value = radius + (0.1f * (i + 1));

                child.localScale = new Vector3(value, value, 1f);
            }
        }
    }
}
