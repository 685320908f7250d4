/*
 * Draws a resource's health as a fill value in a mesh shader, placed above the parent Resource.
 * The bar stays hidden until the resource takes a hit it survives. Damage updates and shows the
 * bar, death hides it, and rebuilding refreshes the fill.
 */
using UnityEngine;

public class ResourceHealthBar : MonoBehaviour
{
    MeshRenderer m_MeshRenderer;

    Resource m_Resource;

    MeshRenderer meshRenderer
    {
        get
        {
            if (m_MeshRenderer == null)
                m_MeshRenderer = GetComponent<MeshRenderer>();

            return m_MeshRenderer;
        }
    }

    MaterialPropertyBlock matBlock { get; set; }

    Resource resource
    {
        get
        {
            if (m_Resource == null)
                m_Resource = GetComponentInParent<Resource>();

            return m_Resource;
        }
    }

    void Awake()
    {
        matBlock = new MaterialPropertyBlock();

        meshRenderer.sortingLayerName = "Bars";
        meshRenderer.enabled = false;
    }

    void OnEnable()
    {
        resource.Damaged += OnDamage;
        resource.Built += OnBuild;
    }

    void OnDisable()
    {
        resource.Damaged -= OnDamage;
        resource.Built -= OnBuild;
    }

    void Start()
    {
        float radius = resource.Radius;

        // Size follows the resource radius: radius 2 puts the bar at height 2.1 with scale 3 by
        // 0.15.
        transform.localPosition = new Vector2(0f, radius * 1.05f);
        transform.localScale = new Vector3(radius * 1.5f, radius * 0.075f, 1f);
    }

    void UpdateParams()
    {
        // Reading the block first keeps other per-renderer properties. _Fill is health over
        // initial health, so 4 of 10 gives 0.4.
        meshRenderer.GetPropertyBlock(matBlock);
        matBlock.SetFloat("_Fill", resource.Health / resource.InitalHealth);
        meshRenderer.SetPropertyBlock(matBlock);
    }

    void OnDamage()
    {
        if (!resource.IsAlive)
        {
            meshRenderer.enabled = false;
            return;
        }

        meshRenderer.enabled = true;
        UpdateParams();
    }

    void OnBuild()
    {
        // Refreshes the fill, but the renderer stays off until the next hit.
        UpdateParams();
    }
}
