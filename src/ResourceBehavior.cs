/*
 * Base for per-resource logic on the same object as the Resource. Subclasses get Built and
 * Destroyed callbacks, plus a per-frame ResourceUpdated that runs only while the resource has
 * health and the game has not finished. Spine objects come from the Resource's graphics.
 */
using UnityEngine;

public abstract class ResourceBehavior : MonoBehaviour
{
    Resource m_Resource;
    public Resource Resource
    {
        get
        {
            if (m_Resource == null)
                m_Resource = GetComponent<Resource>();

            return m_Resource;
        }
    }

    protected Spine.Skeleton skeleton
    {
        get => Resource.Graphics.Skeleton;
    }

    protected Spine.SkeletonData skeletonData
    {
        get => Resource.Graphics.SkeletonData;
    }

    protected Spine.AnimationState animationState
    {
        get => Resource.Graphics.AnimationState;
    }

    protected bool alive => Resource.Health > 0f;

    void OnEnable()
    {
        Resource.Built += ResourceBuilded;
        Resource.Destroyed += ResourceDestroyed;
        Drakesio.Finished += OnGameOver;
    }

    void OnDisable()
    {
        Resource.Built -= ResourceBuilded;
        Resource.Destroyed -= ResourceDestroyed;
        Drakesio.Finished -= OnGameOver;
    }

    void OnGameOver()
    {
        playing = false;
    }

    void Update()
    {
        if (!playing || !alive) return;

        ResourceUpdated();
    }

    /// <summary>
    /// Nothing here sets this back after Finished clears it, so updates stop for the rest of the
    /// component's life.
    /// </summary>
    bool playing = true;

    protected abstract void ResourceBuilded();
    protected abstract void ResourceDestroyed();
    protected abstract void ResourceUpdated();
}
