// Stand-in for the Spine runtime's skeleton data (Spine namespace): named skins and timed animations, no art.
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T> : List<T>
    {
    }

    public class Timeline
    {
    }

    public class Animation
    {
        /// <summary>
        /// The timelines are dropped here; Spine's Animation keeps them to pose the skeleton.
        /// </summary>
        public Animation(string name, ExposedList<Timeline> timelines, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }

        public float Duration { get; }
    }

    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class SkeletonData
    {
        readonly List<Skin> skins = new List<Skin>();
        readonly List<Animation> animations = new List<Animation>();

        internal SkeletonData(string[] skinNames, (string name, float duration)[] animationInfos)
        {
            foreach (var skinName in skinNames)
                skins.Add(new Skin(skinName));

            foreach (var info in animationInfos)
                animations.Add(new Animation(info.name, new ExposedList<Timeline>(), info.duration));
        }

        public Animation FindAnimation(string animationName)
        {
            return animations.Find(a => a.Name == animationName);
        }

        public Skin FindSkin(string skinName)
        {
            return skins.Find(s => s.Name == skinName);
        }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; }

        public Skin Skin { get; private set; }

        /// <summary>
        /// Only records the skin here; Spine's SetSkin also attaches its parts.
        /// </summary>
        public void SetSkin(Skin newSkin)
        {
            Skin = newSkin;
        }
    }
}
