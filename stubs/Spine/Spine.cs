// Stand-in for the Spine runtime (namespace Spine): no skeleton is drawn; it only keeps the animation tracks with their
// queued entries, advanced by time, firing Complete when an animation's duration is over.
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public class Animation
    {
        internal Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        internal string Name { get; }

        public float Duration { get; }
    }

    /// <summary>The skeleton's data: there are no exported files here, so each animation lasts DefaultDuration.</summary>
    public class SkeletonData
    {
        internal const float DefaultDuration = 1f;
        private readonly Dictionary<string, Animation> _animations = new Dictionary<string, Animation>();

        public Animation FindAnimation(string animationName)
        {
            if (!_animations.TryGetValue(animationName, out var animation))
            {
                animation = new Animation(animationName, DefaultDuration);
                _animations[animationName] = animation;
            }
            return animation;
        }
    }

    public class Skeleton
    {
        internal Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; }

        /// <summary>Changes the attachments' skin: the stand-in draws no attachments, so there is nothing to change.</summary>
        public void SetSkin(string skinName)
        {
        }

        /// <summary>Puts the slots back to the setup pose: the stand-in draws no slots, so there is nothing to reset.</summary>
        public void SetSlotsToSetupPose()
        {
        }
    }

    public class TrackEntry
    {
        internal TrackEntry(Animation animation, bool loop, float delay)
        {
            Animation = animation;
            Loop = loop;
            Delay = delay;
        }

        internal Animation Animation { get; }
        internal bool Loop { get; }
        internal float Delay { get; }
        internal float TrackTime { get; set; }
        internal TrackEntry Next { get; set; }

        public bool IsComplete => TrackTime >= Animation.Duration;

        public override string ToString() => Animation.Name;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly SkeletonData _data;
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        internal AnimationState(SkeletonData data)
        {
            _data = data;
        }

        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(_data.FindAnimation(animationName), loop, 0f);
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            _tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Queues an animation after the track's last one; a delay of 0 or less counts from that one's end.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                return SetAnimation(trackIndex, animationName, loop);
            }
            while (last.Next != null)
            {
                last = last.Next;
            }
            if (delay <= 0)
            {
                delay += last.Animation.Duration;
            }
            last.Next = new TrackEntry(_data.FindAnimation(animationName), loop, delay);
            return last.Next;
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < _tracks.Count ? _tracks[trackIndex] : null;

        internal void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                var entry = _tracks[i];
                if (entry == null)
                {
                    continue;
                }
                float before = entry.TrackTime;
                float duration = entry.Animation.Duration;
                entry.TrackTime += delta;
                if (duration > 0 && (entry.Loop || before < duration) && (int)(entry.TrackTime / duration) > (int)(before / duration))
                {
                    Complete?.Invoke(entry);
                }
                if (_tracks[i] == entry && entry.Next != null && entry.TrackTime >= entry.Next.Delay)
                {
                    _tracks[i] = entry.Next;
                }
            }
        }

        public override string ToString()
        {
            var names = _tracks.Where(t => t != null).Select(t => t.ToString()).ToList();
            return names.Count > 0 ? string.Join(", ", names) : "<none>";
        }
    }
}
