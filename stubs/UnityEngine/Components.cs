// Stand-in for the engine's built-in components and assets (UnityEngine): Camera, Canvas, CanvasGroup, Animator, audio, particles, materials, sprites, colliders, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Orthographic: screen = (world - position) * (Screen.height / (2 * orthographicSize)) + screen centre.
    public class Camera : Behaviour
    {
        /// <summary>
        /// These defaults differ from a new Unity camera, which is perspective with an orthographic
        /// size of 5.
        /// </summary>
        public float orthographicSize { get; set; } = 960f;
        public bool orthographic { get; set; } = true;

        /// <summary>
        /// With no enabled camera tagged MainCamera, this falls back to the first enabled camera
        /// found, where Unity returns null.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var o in Engine.FindAll(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (!c.enabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float Scale => Screen.height / (2f * orthographicSize);
        /// <summary>
        /// The mapping ignores camera rotation and the orthographic flag, so even a perspective
        /// camera is projected orthographically, unlike Unity.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position, d = position - p;
            return new Vector3(d.x * Scale + Screen.width / 2f, d.y * Scale + Screen.height / 2f, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - Screen.width / 2f) / Scale + p.x, (position.y - Screen.height / 2f) / Scale + p.y, p.z + position.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        /// <summary>
        /// This does nothing in this stub, whereas Unity brings all canvases up to date here.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Play(state) leaves the current state's behaviours and enters the new state's; the host registers behaviours with AddBehaviour.
    public class Animator : Behaviour
    {
        readonly List<(string state, StateMachineBehaviour b)> behaviours = new List<(string, StateMachineBehaviour)>();
        [NonSerialized] string state = "";

        public void AddBehaviour(string stateName, StateMachineBehaviour b) => behaviours.Add((stateName, b));
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (var e in behaviours) if (e.b is T t) return t;
            return null;
        }
        /// <summary>
        /// Exit and enter callbacks run synchronously inside Play here, while Unity calls
        /// OnStateExit and OnStateEnter during the Animator's own update.
        /// </summary>
        public void Play(string stateName)
        {
            if (stateName == state) return;
            string old = state;
            state = stateName;
            foreach (var e in behaviours.ToArray())
                if (e.state == old) Call(() => e.b.OnStateExit(this, default, 0));
            foreach (var e in behaviours.ToArray())
                if (e.state == stateName) Call(() => e.b.OnStateEnter(this, default, 0));
        }
        static void Call(Action a) { try { a(); } catch (Exception ex) { Debug.LogException(ex); } }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; } = 1f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    // Prints "[Sound] <clip>" for each one-shot and keeps the clip names in Played.
    public class AudioSource : Behaviour
    {
        public static readonly List<string> Played = new List<string>();
        public void PlayOneShot(AudioClip clip)
        {
            string n = clip != null ? clip.name : "null";
            Played.Add(n);
            Debug.Log("[Sound] " + n);
        }
    }

    // Alive for one second (scaled time) after Play.
    public class ParticleSystem : Component
    {
        const float Duration = 1f;
        [NonSerialized] float until = float.NegativeInfinity;
        public void Play() => until = Time.time + Duration;
        public void Stop() => until = Time.time;
        bool Playing => Time.time < until;
        public bool IsAlive(bool withChildren)
        {
            if (Playing) return true;
            if (withChildren && gameObject != null)
                foreach (var p in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                    if (p != this && p.Playing) return true;
            return false;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { name = "Material"; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.clear;
        public void SetColor(string name, Color value) => colors[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0f;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
    }

    public class Mesh : Object { }

    public class Skybox : Behaviour
    {
        public Material material { get; set; }
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>
        /// The box ignores rotation and has no offset, whereas Unity's Collider2D.bounds is the
        /// world-space box around the rotated shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
