// Stand-in for the Spine runtime (spine-csharp and spine-unity), a renderer: skeletons play named
// animations on tracks; a non-looping one completes after a second and raises Complete. Nothing is
// drawn, so a skeleton knows every animation name. The types src/Spine defines are not here.
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace Spine
{
    public class Animation
    {
        public string name;
        public float duration = 1f;

        public Animation(string name)
        {
            this.name = name;
        }
    }

    public class TrackEntry
    {
        public Animation animation;
        public bool loop;
        internal float delay;
        internal float time;
        internal bool completed;
    }

    public class SkeletonData
    {
        public string imagesPath = "";

        public Animation FindAnimation(string animationName)
        {
            // Any non-empty name gives a new animation here; Spine returns null for a name the
            // skeleton data does not hold.
            return string.IsNullOrEmpty(animationName) ? null : new Animation(animationName);
        }
    }

    public class AnimationStateData
    {
        public SkeletonData skeletonData = new SkeletonData();
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
        private readonly Dictionary<int, Queue<TrackEntry>> queued = new Dictionary<int, Queue<TrackEntry>>();

        public AnimationStateData Data { get; } = new AnimationStateData();

        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry e = new TrackEntry { animation = new Animation(animationName), loop = loop };
            current[trackIndex] = e;
            Queue(trackIndex).Clear();
            return e;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry e = new TrackEntry { animation = new Animation(animationName), loop = loop, delay = delay };
            TrackEntry now;
            if (!current.TryGetValue(trackIndex, out now) || now == null)
            {
                current[trackIndex] = e;
            }
            else
            {
                Queue(trackIndex).Enqueue(e);
            }
            return e;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry e;
            return current.TryGetValue(trackIndex, out e) ? e : null;
        }

        public void ClearTracks()
        {
            current.Clear();
            queued.Clear();
        }

        private Queue<TrackEntry> Queue(int track)
        {
            Queue<TrackEntry> q;
            if (!queued.TryGetValue(track, out q))
            {
                q = new Queue<TrackEntry>();
                queued[track] = q;
            }
            return q;
        }

        internal void Update(float delta)
        {
            foreach (int track in new List<int>(current.Keys))
            {
                TrackEntry e = current[track];
                if (e.delay > 0)
                {
                    e.delay -= delta;
                    continue;
                }
                e.time += delta;
                // Complete fires once, and only for a non-looping entry; Spine also raises it at
                // the end of every loop.
                if (!e.loop && !e.completed && e.time >= e.animation.duration)
                {
                    e.completed = true;
                    Complete?.Invoke(e);
                }
                Queue<TrackEntry> q = Queue(track);
                if (q.Count > 0 && (e.completed || e.loop))
                {
                    current[track] = q.Dequeue();
                }
            }
        }
    }

    public class Skeleton
    {
    }

    public class AtlasPage
    {
    }

    public class Event
    {
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        public AtlasAsset[] atlasAssets = new AtlasAsset[0];
        private readonly SkeletonData data = new SkeletonData();

        public bool IsLoaded
        {
            get { return true; }
        }

        public SkeletonData GetSkeletonData(bool quiet)
        {
            return data;
        }
    }

    public class AtlasAsset : UnityEngine.Object
    {
        public TextAsset atlasFile;
        public Material[] materials = new Material[0];

        public bool IsLoaded
        {
            get { return true; }
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
    }

    public class MeshGenerator
    {
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();

        public Spine.AnimationState AnimationState { get; private set; } = new Spine.AnimationState();

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }

        internal override void CopyTo(Component copy, Cloner cloner)
        {
            ((SkeletonGraphic)copy).skeletonDataAsset = skeletonDataAsset;
        }
    }
}
