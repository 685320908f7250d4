/*
 * Drives a resource's Spine skeleton through a build and a destroy animation and reports when each
 * one ends. Show and Hide set the animation on track 0, and the Complete callback compares the
 * finished animation with the cached instances to raise Shown or Hidden. When the game finishes,
 * the tracks are cleared.
 */
using UnityEngine;

public class ResourceGraphics : MonoBehaviour
{
    Spine.Unity.SkeletonAnimation m_SkeletonAnimation;

    Spine.Skeleton m_Skeleton;

    Spine.SkeletonData m_SkeletonData;

    Spine.Animation m_BuildAnimation;

    Spine.Animation m_DestroyAnimation;

    Spine.AnimationState m_AnimationState;

    public event System.Action Shown;

    public event System.Action Hidden;

    Spine.Unity.SkeletonAnimation skeletonAnimation
    {
        get
        {
            if (m_SkeletonAnimation == null)
                m_SkeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();

            return m_SkeletonAnimation;
        }
    }

    public Spine.Skeleton Skeleton
    {
        get
        {
            if (m_Skeleton is null)
                m_Skeleton = skeletonAnimation.Skeleton;

            return m_Skeleton;
        }
    }

    public Spine.SkeletonData SkeletonData
    {
        get
        {
            if (m_SkeletonData is null)
                m_SkeletonData = Skeleton.Data;

            return m_SkeletonData;
        }
    }

    Spine.Animation buildAnimation
    {
        get
        {
            if (m_BuildAnimation is null)
            {
                m_BuildAnimation = SkeletonData.FindAnimation("build");

                // A skeleton with no build animation gets an empty zero-length one, so Show still
                // completes and Shown still fires.
                if (m_BuildAnimation is null)
                    m_BuildAnimation = new Spine.Animation("build", new Spine.ExposedList<Spine.Timeline>(), 0f);
            }

            return m_BuildAnimation;
        }
    }

    Spine.Animation destroyAnimation
    {
        get
        {
            if (m_DestroyAnimation is null)
            {
                m_DestroyAnimation = SkeletonData.FindAnimation("destroy");

                // The same fallback for destroy, so Hide still leads to Hidden and to the respawn
                // that Resource drives from it.
                if (m_DestroyAnimation is null)
                    m_DestroyAnimation = new Spine.Animation("destroy", new Spine.ExposedList<Spine.Timeline>(), 0f);
            }

            return m_DestroyAnimation;
        }
    }

    public Spine.AnimationState AnimationState
    {
        get
        {
            if (m_AnimationState is null)
                m_AnimationState = skeletonAnimation.AnimationState;

            return m_AnimationState;
        }
    }

    void OnEnable()
    {
        AnimationState.Complete += OnAnimationComplete;
        Drakesio.Finished += OnGameOver;
    }

    void OnDisable()
    {
        AnimationState.Complete -= OnAnimationComplete;
        Drakesio.Finished -= OnGameOver;
    }

    public void Show()
    {
        AnimationState.SetAnimation(0, buildAnimation, false);
    }

    public void Hide()
    {
        AnimationState.SetAnimation(0, destroyAnimation, false);
    }

    void OnAnimationComplete(Spine.TrackEntry trackEntry)
    {
        Spine.Animation animation = trackEntry.Animation;

        // Reference comparison works because Show and Hide pass these same cached instances to
        // SetAnimation. Any other animation that completes on the track raises nothing.
        if (animation == buildAnimation)
        {
            Shown?.Invoke();
            return;
        }

        if (animation == destroyAnimation)
            Hidden?.Invoke();
    }

    void OnGameOver()
    {
        // Clearing the tracks stops a pending build or destroy animation before it completes, so
        // no Shown or Hidden follows after the game ends.
        AnimationState.ClearTracks();
    }
}
