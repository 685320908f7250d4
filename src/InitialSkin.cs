/*
 * A skin with target 0, so it counts as done whenever its stored progress is non-negative. Setup
 * and Destroy do nothing.
 */
using DG.Tweening;
using Spine.Unity;

public class InitialSkin : Skin
{
    public InitialSkin(string name, Spine.Unity.SkeletonDataAsset skeletonAsset) : base(skeletonAsset, name, null, 0, false, false, false) { }

    public override void Setup()
    {
    }

    public override void Destroy()
    {
    }
}
