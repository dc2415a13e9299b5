// Stand-in for the Spine runtime (Spine, Spine.Unity, Spine.Unity.MeshGeneration): skeletons with named animations of a set duration and an animation state that ends one-shot animations; art is blank.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        int count;

        // Stand-in only: the host adds the animations.
        public void Add(T item)
        {
            if (count == Items.Length) Array.Resize(ref Items, count * 2);
            Items[count++] = item;
        }
    }

    public class Animation
    {
        internal readonly float duration;
        // Stand-in only: made by the host; the name is not kept.
        public Animation(string name, float duration) { this.duration = duration; }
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

    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);

        // Raised when a track's animation ends: a one-shot one has run its duration, or it is replaced.
        public event StartEndDelegate End;

        sealed class Track { internal Animation animation; internal bool loop; internal float time; }
        readonly List<Track> tracks = new List<Track>();

        public void SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation));
            ClearTrack(trackIndex);
            tracks[trackIndex] = new Track { animation = animation, loop = loop };
        }

        void ClearTrack(int trackIndex)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            if (tracks[trackIndex] == null) return;
            tracks[trackIndex] = null;
            End?.Invoke(this, trackIndex);
        }

        internal void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var t = tracks[i];
                if (t == null) continue;
                t.time += delta;
                if (!t.loop && t.time >= t.animation.duration) ClearTrack(i);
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

    public class SkeletonAnimation : MonoBehaviour
    {
        // Stand-in for the skeleton data asset: shared by clones; the host adds the animations.
        public SkeletonData skeletonData = new SkeletonData();
        [NonSerialized] Skeleton skeleton;
        [NonSerialized] AnimationState animState;

        public Skeleton Skeleton => skeleton ??= new Skeleton(skeletonData);

        public AnimationState state => animState ??= new AnimationState();

        void Update() => animState?.Update(Time.deltaTime);
    }
}

namespace Spine.Unity.MeshGeneration
{
    public class MeshAndMaterials { }

    public class SubmeshedMeshInstruction { }
}
