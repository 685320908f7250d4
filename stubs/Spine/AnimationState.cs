// Stand-in for the Spine runtime's AnimationState and TrackEntry: timed tracks with queues, nothing is posed.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry next;
        internal float delay;
        internal bool completed;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; }

        public bool Loop { get; }

        public float TrackTime { get; internal set; }
    }

    public class AnimationState
    {
        // Current entry per track index; queued entries hang off it through next.
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event Action<TrackEntry> Complete;

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            while (tracks.Count <= trackIndex)
                tracks.Add(null);

            var entry = new TrackEntry(animation, loop);
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            var last = trackIndex < tracks.Count ? tracks[trackIndex] : null;

            if (last == null)
                return SetAnimation(trackIndex, animation, loop);

            while (last.next != null)
                last = last.next;

            // A delay of 0 or less counts from the end of the previous entry, a positive one from its start.
            var entry = new TrackEntry(animation, loop);
            entry.delay = delay <= 0f ? delay + last.Animation.Duration : delay;
            last.next = entry;
            return entry;
        }

        public void ClearTracks()
        {
            tracks.Clear();
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var entry = tracks[i];
                var step = delta;

                while (entry != null)
                {
                    var before = entry.TrackTime;
                    var duration = entry.Animation.Duration;
                    entry.TrackTime += step;

                    int completions = 0;
                    if (entry.Loop)
                        completions = duration > 0f ? (int)(entry.TrackTime / duration) - (int)(before / duration) : 1;
                    else if (!entry.completed && entry.TrackTime >= duration)
                        completions = 1;

                    entry.completed |= completions > 0;

                    for (int c = 0; c < completions && tracks.Count > i && tracks[i] == entry; c++)
                        Complete?.Invoke(entry);

                    // A handler may have replaced or cleared the track.
                    if (tracks.Count <= i || tracks[i] != entry)
                        break;

                    var next = entry.next;
                    if (next == null || entry.TrackTime < next.delay)
                        break;

                    // The time past the switch carries into the next entry.
                    step = entry.TrackTime - next.delay;
                    tracks[i] = next;
                    entry = next;
                }
            }
        }
    }
}
