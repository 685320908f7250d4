/// <summary>
/// Unlocks after the running total of player kills reaches the target. While set up, it hooks the
/// kill event of each registered player dragon and unhooks it when that dragon unregisters.
/// Non-player dragons are ignored, and each kill adds one to the stored progress. Setup and Destroy
/// must be called in pairs.
/// </summary>
public class CumulativeSkin : Skin
{
    public CumulativeSkin(string name, Spine.Unity.SkeletonDataAsset skeletonAsset, int target) : base(skeletonAsset, name, $"Get {target} total kills", target, false, true, false) { }

    public override void Setup()
    {
        Drakesio.Dragons.Registered += OnNewDragon;
        Drakesio.Dragons.Unregistered += OnDragonDestroyed;
    }

    public override void Destroy()
    {
        Drakesio.Dragons.Registered -= OnNewDragon;
        Drakesio.Dragons.Unregistered -= OnDragonDestroyed;
    }

    void OnNewDragon(Dragon dragon)
    {
        if (!dragon.IsPlayer)
        {
            return;
        }

        dragon.KillDragon += OnKill;
    }

    void OnDragonDestroyed(Dragon dragon)
    {
        if (!dragon.IsPlayer)
        {
            return;
        }

        dragon.KillDragon -= OnKill;
    }

    void OnKill(Dragon other)
    {
        Progress++;
    }
}
