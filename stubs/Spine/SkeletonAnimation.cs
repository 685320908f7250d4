// Stand-in for Spine's Unity runtime (Spine.Unity): a blank placeholder skeleton asset and the component that runs its animations.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : Object
    {
        internal SkeletonData data;

        // Host side: an asset with the given skin names and animations (name, seconds); nothing is drawn.
        public static SkeletonDataAsset CreatePlaceholder(string name, string[] skins, params (string name, float duration)[] animations)
        {
            var asset = new SkeletonDataAsset();
            asset.name = name;
            asset.data = new SkeletonData(skins, animations);
            return asset;
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        Skeleton skeleton;
        AnimationState state;

        // Built from the asset on first access.
        public Skeleton Skeleton => skeleton ??= new Skeleton(skeletonDataAsset.data);

        public AnimationState AnimationState => state ??= new AnimationState();

        void Update()
        {
            state?.Update(Time.deltaTime);
        }
    }
}
