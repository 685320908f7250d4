/*
 * Starts a looping fire on a Spine skeleton once the parent Resource's health drops to a set
 * fraction, and plays a stop animation when the resource is destroyed. The Resource and Spine
 * objects are cached on first use. Damaged drives the animation, and Built clears the started flag
 * so the next life can ignite again. The game's Finished event clears all tracks.
 */
using UnityEngine;

public class SmallFire : MonoBehaviour
{
    /// <summary>
    /// Fraction of initial health at or below which the fire starts. A value of 1 ignites on the
    /// first hit, and 0 never ignites before death.
    /// </summary>
    [SerializeField, Range(0f, 1f)]
    float m_StartAt;

    Resource m_Resource;

    Spine.Unity.SkeletonAnimation m_SkeletonAnimation;

    Spine.Skeleton m_Skeleton;

    Spine.SkeletonData m_SkeletonData;

    Spine.Animation m_StartAnimation;

    Spine.Animation m_LoopAnimation;

    Spine.Animation m_StopAnimation;

    Spine.AnimationState m_AnimationState;

    float startAt => m_StartAt;

    Resource resource
    {
        get
        {
            if (m_Resource == null)
                m_Resource = GetComponentInParent<Resource>();

            return m_Resource;
        }
    }

    Spine.Unity.SkeletonAnimation skeletonAnimation
    {
        get
        {
            if (m_SkeletonAnimation == null)
                m_SkeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();

            return m_SkeletonAnimation;
        }
    }

    Spine.Skeleton skeleton
    {
        get
        {
            if (m_Skeleton is null)
                m_Skeleton = skeletonAnimation.Skeleton;

            return m_Skeleton;
        }
    }

    Spine.SkeletonData skeletonData
    {
        get
        {
            if (m_SkeletonData is null)
                m_SkeletonData = skeleton.Data;

            return m_SkeletonData;
        }
    }

    Spine.Animation startAnimation
    {
        get
        {
            if (m_StartAnimation is null)
                m_StartAnimation = skeletonData.FindAnimation("start");

            return m_StartAnimation;
        }
    }

    Spine.Animation loopAnimation
    {
        get
        {
            if (m_LoopAnimation is null)
                m_LoopAnimation = skeletonData.FindAnimation("loop");

            return m_LoopAnimation;
        }
    }

    Spine.Animation stopAnimation
    {
        get
        {
            if (m_StopAnimation is null)
                m_StopAnimation = skeletonData.FindAnimation("stop");

            return m_StopAnimation;
        }
    }

    Spine.AnimationState animationState
    {
        get
        {
            if (m_AnimationState is null)
                m_AnimationState = skeletonAnimation.AnimationState;

            return m_AnimationState;
        }
    }

    bool started { get; set; }

    void OnEnable()
    {
        resource.Damaged += OnDamage;
        resource.Built += OnBuilt;
        Drakesio.Finished += OnGameOver;
    }

    void OnDisable()
    {
        resource.Damaged -= OnDamage;
        resource.Built -= OnBuilt;
        Drakesio.Finished -= OnGameOver;
    }

    void OnDamage()
    {
        if (resource.Health > 0f)
        {
            // started stops later hits from restarting the start animation over a running loop.
            if (started) return;

            float percentage = resource.Health / resource.InitalHealth;

            // With startAt 0.5 and 10 initial health, health 6 gives 0.6 and nothing plays, while
            // health 4 gives 0.4 and the fire starts.
            if (startAt >= percentage)
            {
                animationState.SetAnimation(0, startAnimation, false);
                // The loop repeats until the stop animation replaces it on death or the tracks are
                // cleared.
                animationState.AddAnimation(0, loopAnimation, true, 0f);
                started = true;
            }
        }
        else
            animationState.SetAnimation(0, stopAnimation, false);
    }

    void OnBuilt()
    {
        started = false;
    }

    void OnGameOver()
    {
        animationState.ClearTracks();
    }
}
