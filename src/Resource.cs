/*
 * Runs a damageable map resource through a build, destroy and respawn cycle. Start registers the
 * resource and builds it: health resets and the graphics play their build animation, whose end
 * raises Built. At zero health the graphics play their destroy animation, and its end raises
 * Destroyed and starts a coroutine that rebuilds after timeToRespawn seconds. The game's Finished
 * event stops that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Resource : MonoBehaviour, Entity
{
    [SerializeField]
    float m_Radius;
    [SerializeField]
    float m_InitialHealth = 10f;
    [SerializeField]
    int m_Xp;
    [SerializeField]
    float m_TimeToRespawn;
    [SerializeField]
    int m_MinLevel;

    ResourceGraphics m_Graphics;

    float m_Health;

    public event System.Action Built;

    public event System.Action Destroyed;

    public event System.Action Damaged;

    public float Radius => m_Radius;

    public float InitalHealth => m_InitialHealth;

    public int XP => m_Xp;

    float timeToRespawn => m_TimeToRespawn;

    public int MinLevel => m_MinLevel;

    public Vector2 Position => transform.position;

    public float SqrRadius { get; private set; }

    public ResourceGraphics Graphics
    {
        get
        {
            if (m_Graphics == null)
                m_Graphics = GetComponentInChildren<ResourceGraphics>();

            return m_Graphics;
        }
    }

    public float Health
    {
        get => m_Health;
        private set
        {
            // Clamping at zero keeps Health from going negative, so IsAlive is just Health > 0.
            // Reaching zero starts the destroy animation before the value is stored.
            value = Mathf.Max(0f, value);

            if (value <= 0f)
                Destroy();

            m_Health = value;
        }
    }

    public bool IsAlive => Health > 0f;

    void Awake()
    {
        SqrRadius = Radius * Radius;
    }

    void OnEnable()
    {
        Graphics.Shown += OnShown;
        Graphics.Hidden += OnHidden;
        Drakesio.Finished += StopAllCoroutines;
    }

    void OnDisable()
    {
        Graphics.Shown -= OnShown;
        Graphics.Hidden -= OnHidden;
        Drakesio.Finished -= StopAllCoroutines;
    }

    void Start()
    {
        Drakesio.Resources.Register(this);
        Build();
    }

    void OnDestroy()
    {
        Drakesio.Resources.Unregister(this);
    }

    void Build()
    {
        Health = InitalHealth;
        Graphics.Show();
    }

    void Destroy()
    {
        Graphics.Hide();
    }

    public bool CanDamage(Dragon dragon) => dragon.Level >= MinLevel;

    public int TakeDamage(float damage)
    {
        // A dead resource ignores further hits and raises no Damaged event.
        if (Health <= 0f)
            return 0;

        Health -= damage;
        Damaged?.Invoke();

        // XP is paid only on the killing hit. With 10 health, a 4-damage hit leaves 6 and returns
        // 0, and a following 7-damage hit clamps to 0 and returns XP.
        return Health <= 0f ? XP : 0;
    }

    IEnumerator Rebuild(float delay)
    {
        yield return new WaitForSeconds(delay);
        Build();
    }

    void OnShown()
    {
        Built?.Invoke();
    }

    void OnHidden()
    {
        Destroyed?.Invoke();
        StartCoroutine(Rebuild(timeToRespawn));
    }

    void OnDrawGizmos()
    {
        OwnDebug.DrawCircle(Position, Radius, new Color(0f, 1f, 1f, 0.7f), 30);
    }
}
