// Stand-in for the Spine runtime (Spine, Spine.Unity, Spine.Unity.MeshGeneration): skeletons with named animations of a set duration and an animation state that ends one-shot animations; art is blank.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items;
        public int Count;

        public ExposedList(int capacity = 4) { Items = new T[capacity]; }

        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Math.Max(4, Count * 2));
            Items[Count++] = item;
        }
    }

    public class Animation
    {
        public string Name { get; }
        // Stand-in only: settable by the host; 1 s unless given.
        public float Duration { get; set; }
        public Animation(string name, float duration = 1f) { Name = name; Duration = duration; }
    }

    public class SkeletonData
    {
        // Stand-in only: the host adds the animations, e.g. Animations.Add(new Spine.Animation("confetti", 2f)).
        public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();
    }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        public Skeleton(SkeletonData data) { Data = data; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float Time { get; set; }
    }

    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);

        // Raised when a track's animation ends: a one-shot one has run its duration, or it is replaced or cleared.
        public event StartEndDelegate End;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation));
            ClearTrack(trackIndex);
            var entry = new TrackEntry { Animation = animation, Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            if (tracks[trackIndex] == null) return;
            tracks[trackIndex] = null;
            End?.Invoke(this, trackIndex);
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var e = tracks[i];
                if (e == null) continue;
                e.Time += delta;
                if (!e.Loop && e.Time >= e.Animation.Duration) ClearTrack(i);
            }
        }
    }

    public class Event { }

    public class Slot { }

    public class AtlasPage { }
}

namespace Spine.Unity
{
    public struct SubmeshInstruction { }

    public class SkeletonRenderer : MonoBehaviour
    {
        // Stand-in for the skeleton data asset: shared by clones; the host adds the animations.
        public SkeletonData skeletonData = new SkeletonData();
        [NonSerialized] Skeleton skeleton;

        public Skeleton Skeleton => skeleton ??= new Skeleton(skeletonData);
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] AnimationState animState;

        public AnimationState state => animState ??= new AnimationState();

        void Update() => animState?.Update(Time.deltaTime);
    }
}

namespace Spine.Unity.MeshGeneration
{
    public class MeshAndMaterials { }

    public class SubmeshedMeshInstruction { }
}
