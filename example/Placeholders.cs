using Spine.Unity;

/// <summary>
/// Blank skeleton art with the animation and skin names that the scripts look up.
/// </summary>
public static class Placeholders
{
    public static SkeletonDataAsset Dragon(string name)
    {
        return SkeletonDataAsset.CreatePlaceholder(name, new[] { "01", "02", "03" }, ("spawn", 0.5f), ("die", 0.6f), ("fly", 0.8f));
    }

    public static SkeletonDataAsset Resource(string name)
    {
        return SkeletonDataAsset.CreatePlaceholder(name, new string[0], ("build", 0.5f), ("destroy", 0.5f));
    }

    public static SkeletonDataAsset Fire(string name)
    {
        return SkeletonDataAsset.CreatePlaceholder(name, new string[0], ("start", 0.3f), ("loop", 0.6f), ("stop", 0.3f));
    }
}
