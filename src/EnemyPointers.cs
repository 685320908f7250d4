/*
 * Keeps a fixed pool of pointers that mark the nearest rival dragons outside the camera view.
 * Dragons arrive and leave through the Drakesio.Dragons Registered and Unregistered events. Rivals
 * go into a list that Update sorts by distance to the player every updateDelay seconds, and
 * pointers are paired by index with the nearest rivals. The player dragon stays out of the list,
 * and its LevelUp event rescales the whole pointer container.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class EnemyPointers : MonoBehaviour
{
    [SerializeField]
    GameObject m_Prefab;

    [SerializeField]
    int m_Count;

    [SerializeField]
    float m_UpdateDelay = 0.5f;

    [Space]
    [SerializeField]
    Dragon m_PlayerDragon;

    Camera m_MainCamera;

    GameObject prefab => m_Prefab;

    int count => m_Count;

    float updateDelay => m_UpdateDelay;

    Dragon playerDragon => m_PlayerDragon;

    Camera mainCamera
    {
        get
        {
            if (m_MainCamera == null)
                m_MainCamera = Camera.main;

            return m_MainCamera;
        }
    }

    EnemyPointer[] pointers
    {
        get;
        set;
    }

    float accum
    {
        get;
        set;
    }

    void Awake()
    {
        pointers = new EnemyPointer[count];

        for (int i = 0; i < count; ++i)
        {
            EnemyPointer pointer = Instantiate(prefab, transform).GetComponent<EnemyPointer>();
            pointer.Hide();

            pointers[i] = pointer;
        }
    }

    void OnEnable()
    {
        Drakesio.Dragons.Registered += OnNewDragon;
        Drakesio.Dragons.Unregistered += OnDragonDeleted;
    }

    void OnDisable()
    {
        Drakesio.Dragons.Registered -= OnNewDragon;
        Drakesio.Dragons.Unregistered -= OnDragonDeleted;
    }

    void Update()
    {
        if (playerDragon == null)
            return;

        accum += Time.deltaTime;

        // Sorting only on a timer limits the work, but between sorts the order can lag behind
        // movement, so the pairing can be briefly stale.
        if (accum >= updateDelay)
        {
            dragons.Sort(CompareDragons);
            accum = 0f;
        }

        // Only the nearest count rivals get a pointer. A pool of 3 with 5 rivals shows at most 3,
        // and with 2 rivals only pointers 0 and 1 are touched.
        int actives = Mathf.Min(count, dragons.Count);

        for (int i = 0; i < actives; ++i)
        {
            Dragon dragon = dragons[i];
            EnemyPointer pointer = pointers[i];

            Vector2 position = dragon.Position;
            Vector2 viewportPoint = mainCamera.WorldToViewportPoint(position);

            // Si está en la cámara
            if (viewportPoint.x >= 0f && viewportPoint.x <= 1f && viewportPoint.y >= 0f && viewportPoint.y <= 1f)
            {
                pointer.Hide();
                continue;
            }

            // Mostramos la flecha
            pointer.Show(dragon);

            // Obtenemos el punto al que apunta la flecha
            Vector2 direction = dragon.Position - playerDragon.Position;
            float angle = Vector2.SignedAngle(Vector2.up, direction);

            // Ajustamos el punto si se saldría de la cámara
            viewportPoint = (viewportPoint - new Vector2(0.5f, 0.5f)) * 2f;

            float factor = Mathf.Max(Mathf.Abs(viewportPoint.x), Mathf.Abs(viewportPoint.y));
            viewportPoint = viewportPoint / (factor * 2f) + new Vector2(0.5f, 0.5f);

            Vector3 worldPoint = viewportPoint;
            // ViewportToWorldPoint reads z as distance from the camera, so negating the camera's z
            // lands the point on world z = 0 when the camera sits at negative z facing +z.
            worldPoint.z = -mainCamera.transform.position.z;
            worldPoint = mainCamera.ViewportToWorldPoint(worldPoint);

            pointer.transform.position = worldPoint;
            pointer.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }

    void OnNewDragon(Dragon dragon)
    {
        if (dragon == playerDragon)
        {
            dragon.LevelUp += OnLevelUp;
            return;
        }

        dragons.Add(dragon);
    }

    void OnDragonDeleted(Dragon dragon)
    {
        if (dragon == playerDragon)
        {
            dragon.LevelUp -= OnLevelUp;
            return;
        }

        int removeIndex = dragons.FindIndex(other => other.GetInstanceID() == dragon.GetInstanceID());
        dragons.RemoveAt(removeIndex);

        // Once rivals drop below the pool size, the pointer at the first unused index is hidden
        // and kept for a later rival. Update only reads indices below the smaller of count and
        // dragons.Count.
        if (dragons.Count < count)
            pointers[dragons.Count].Hide();
    }

    void OnLevelUp(int level)
    {
        DOTween.Kill(transform, false);

        // Grows the container by 0.4 per level on top of 1, so level 2 gives 1.8. Killing earlier
        // tweens first stops quick level-ups from fighting over the scale.
        float scale = (level * 0.4f) + 1f;
        transform.DOScale(scale, 0.3f).SetEase(Ease.OutQuad);
    }

    List<Dragon> dragons { get; } = new List<Dragon>();

    int CompareDragons(Dragon first, Dragon second)
    {
        float d1 = (first.Position - playerDragon.Position).sqrMagnitude;
        float d2 = (second.Position - playerDragon.Position).sqrMagnitude;

        return d1.CompareTo(d2);
    }
}
