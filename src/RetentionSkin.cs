/*
 * Counts consecutive days played. Setup compares today's date with the stored date of the last
 * session: it adds one on the next day, restarts at 1 after a gap and leaves progress unchanged on
 * the same day.
 */
using System;

public class RetentionSkin : Skin
{
    readonly string key;

    DateTime lastSession
    {
        get
        {
            // MinValue means the date has not been read yet; if parsing fails, the field stays
            // MinValue and the store is read again on the next access.
            if (m_LastSession == DateTime.MinValue)
            {
                DateTime.TryParse(Drakesio.Local.GetString(key), out m_LastSession);
            }

            return m_LastSession;
        }
        set
        {
            if (m_LastSession == value)
            {
                return;
            }

            Drakesio.Local.SetString(key, value.ToString());
            m_LastSession = value;
        }
    }
    DateTime m_LastSession = DateTime.MinValue;

    public RetentionSkin(string name, Spine.Unity.SkeletonDataAsset skeletonAsset, int target) : base(skeletonAsset, name, target == 2 ? "Play again tomorrow" : $"Play {target} consecutive days", target, false, true, target == 2)
    {
        key = name + "-ls";
    }

    public override void Setup()
    {
        var currentSession = DateTime.Now.Date;
        // On the first run the stored date reads as MinValue, which gives a large delta and sets
        // progress to 1.
        var delta = (currentSession - lastSession).Days;
        if (delta == 1)
        {
            Progress += 1;
        }
        else if (delta > 1)
        {
            Progress = 1;
        }

        lastSession = currentSession;
    }

    public override void Destroy()
    {
    }
}
