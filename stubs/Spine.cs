// Stand-in for the Spine runtime (Spine, Spine.Unity): SkeletonAnimation keeps the animation set on
// each track and, on the frame after SetAnimation, fires the events that the animation holds in its
// skeleton data, a table that the host fills in place of the asset Unity would load.
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public class EventData
    {
        public string Name;
    }

    public class Event
    {
        public EventData Data;
    }

    public class TrackEntry
    {
        public int TrackIndex;
        internal string animation;
        internal int frame;
    }

    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class AnimationState
    {
        internal Dictionary<string, string[]> events;
        readonly SortedDictionary<int, TrackEntry> tracks = new SortedDictionary<int, TrackEntry>();
        readonly List<TrackEntry> pending = new List<TrackEntry>();
        public event TrackEntryEventDelegate Event;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { TrackIndex = trackIndex, animation = animationName, frame = UnityEngine.Engine.frame + 1 };
            tracks[trackIndex] = entry;
            pending.Add(entry);
            return entry;
        }

        internal void Fire()
        {
            foreach (var entry in pending.Where(p => p.frame <= UnityEngine.Engine.frame).ToArray())
            {
                pending.Remove(entry);
                if (events != null && events.TryGetValue(entry.animation, out var names))
                    foreach (var name in names) Event?.Invoke(entry, new Event { Data = new EventData { Name = name } });
            }
        }

        public override string ToString() => string.Join(", ", tracks.Values.Select(t => "track " + t.TrackIndex + " " + t.animation));
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        /// <summary>The skeleton data: for each animation, the events it fires.</summary>
        public Dictionary<string, string[]> skeletonEvents = new Dictionary<string, string[]>();
        AnimationState state;
        public AnimationState AnimationState => state ??= new AnimationState { events = skeletonEvents };
        internal override void Tick(float deltaTime) => state?.Fire();
    }
}
