/*
 * Base for unlockable skins. Progress is an int stored under the name plus "-skin" and is read
 * lazily on first access. Once a skin is done, writes are ignored; otherwise each write is stored
 * and raises Unlocked when progress meets the target, approaching it from above for reversed
 * skins. Subclasses attach their listeners in Setup and detach them in Destroy.
 */
using DG.Tweening;
using Spine.Unity;

public abstract class Skin
{
    public readonly SkeletonDataAsset SkeletonAsset;
    public readonly string Name;
    readonly string key;
    public readonly string Description;
    public readonly int Target;
    readonly bool reversed;
    public readonly bool Progressive;
    public readonly bool Secret;

    public event System.Action Unlocked;

    int progress = -1;
    public int Progress
    {
        get
        {
            if (progress == -1)
            {
                progress = Drakesio.Local.GetInt(key);
            }

            return progress;
        }
        set
        {
            if (Done)
            {
                return;
            }

            Drakesio.Local.SetInt(key, value);
            progress = value;

            if (!reversed && Progress >= Target || reversed && Progress <= Target)
            {
                Unlocked?.Invoke();
            }
        }
    }

    public bool Done
    {
        get
        {
            // Zero means not started, so a reversed skin with target 1 is not done at 0, while a
            // skin with target 0 is done at once.
            if (Progress == 0 && Target != 0)
            {
                return false;
            }
            if (!reversed)
            {
                return Progress >= Target;
            }

            return Progress <= Target;
        }
    }

    public Skin(SkeletonDataAsset skeletonAsset, string name, string description, int target, bool reversed, bool progressive, bool secret)
    {
        SkeletonAsset = skeletonAsset;
        Name = name;
        key = $"{name}-skin";
        Description = description;
        Target = target;
        this.reversed = reversed;
        Progressive = progressive;
        Secret = secret;
    }

    public void Unlock()
    {
        // Goes through the setter, so it stores the value and raises Unlocked, and it does nothing
        // if the skin is already done.
        Progress = Target;
    }

    public abstract void Setup();
    public abstract void Destroy();
}
