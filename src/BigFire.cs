/*
 * Plays a one-shot fire sequence on a Spine skeleton when the parent Resource is destroyed, and
 * stops it when the game finishes. The Resource and each Spine object are looked up on first use
 * and cached. OnEnable subscribes to the Resource's Damaged event and the global Finished event,
 * and OnDisable removes both. A hit that leaves health at zero queues start, loop and stop on
 * track 0.
 */
using UnityEngine;

public class BigFire : MonoBehaviour
{
    Resource m_Resource;

    Spine.Unity.SkeletonAnimation m_SkeletonAnimation;

    Spine.Skeleton m_Skeleton;

    Spine.SkeletonData m_SkeletonData;

    Spine.Animation m_StartAnimation;

    Spine.Animation m_LoopAnimation;

    Spine.Animation m_StopAnimation;

    Spine.AnimationState m_AnimationState;

    /// <summary>
    /// Searches this object and its ancestors, so the fire can sit on a child of the Resource.
    /// </summary>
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
            // FindAnimation returns null when the skeleton has no animation of that name, and then
            // the null check repeats the lookup on every read.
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
        Drakesio.Finished += OnGameOver;
    }

    void OnDisable()
    {
        resource.Damaged -= OnDamage;
        Drakesio.Finished -= OnGameOver;
    }

    void OnDamage()
    {
        // Resource raises Damaged only from TakeDamage, which ignores calls once health is zero,
        // so this passes once per destruction, on the killing hit.
        if (resource.Health > 0f)
            return;

        // SetAnimation replaces whatever track 0 is playing. The two AddAnimation calls with zero
        // delay queue loop (played once, not looped) and then stop, each following the one before.
        animationState.SetAnimation(0, startAnimation, false);
        animationState.AddAnimation(0, loopAnimation, false, 0f);
        animationState.AddAnimation(0, stopAnimation, false, 0f);
    }

    void OnGameOver()
    {
        // Clearing every track halts the sequence partway through when the game ends.
        animationState.ClearTracks();
    }
}
