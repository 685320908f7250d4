/// <summary>
/// Unlocks when a finished game in the matching mode ends in first place. Progress holds the best
/// finish seen so far, and the reversed flag makes a lower value count as better.
/// </summary>
public class ObjectiveSkin : Skin
{
    readonly GameMode mode;

    public ObjectiveSkin(string name, Spine.Unity.SkeletonDataAsset skeletonAsset, GameMode mode) : base(skeletonAsset, name, $"End a {(mode == GameMode.Classic ? "classic" : "battle")} game in first place", 1, true, false, false)
{
    this.mode = mode;
}

public override void Setup()
{
    Drakesio.Game.Finished += OnGameFinished;
}

public override void Destroy()
{
    Drakesio.Game.Finished -= OnGameFinished;
}

void OnGameFinished(int position, int xp, int kills, int level, GameMode mode)
{
    if (this.mode != mode)
    {
        return;
    }

    // Position 0 is stored as 1 to match Target 1, because a stored 0 means no finish has been
    // recorded yet.
    position++;

    if (Progress > 0 & (position > Progress))
    {
        return;
    }

    Progress = position;
}
}
