// Stand-in for the engine's serializer as Instantiate and AddComponent use it (UnityEngine): hierarchy cloning with reference remapping, serialized-field defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly StandIns = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        /// <summary>
        /// Copying and default-filling stop once this nesting depth is passed, and deeper values
        /// come back null, whereas Unity's serializer allows ten levels.
        /// </summary>
        const int MaxDepth = 7;

        // Serialized fields: project classes: public or [SerializeField], not static/readonly/[NonSerialized];
        // stand-in classes: every instance field not [NonSerialized]. The core object model's own state is never copied.
        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var fs)) return fs;
            var l = new List<FieldInfo>();
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
            {
                if (bt == typeof(Object) || bt == typeof(Component) || bt == typeof(Behaviour) || bt == typeof(MonoBehaviour)
                    || bt == typeof(Transform) || bt == typeof(RectTransform) || bt == typeof(GameObject)) continue;
                foreach (var f in bt.GetFields(Inst))
                {
                    if (f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute)) && typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (bt.Assembly == StandIns) { if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) l.Add(f); continue; }
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) l.Add(f);
                }
            }
            return fieldCache[t] = l.ToArray();
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
            && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
            && !t.IsArray && !(t.IsGenericType && !typeof(UnityEventBase).IsAssignableFrom(t));

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // What the engine's serializer keeps: primitives, enums, strings, engine objects, engine structs,
        // [Serializable] classes/structs, UnityEvents, and one-level arrays/lists of those.
        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return !t.IsAbstract;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (IsList(t)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsValueType) return !t.IsGenericType && (t.Assembly == StandIns || (t.Attributes & TypeAttributes.Serializable) != 0);
            return IsSerializableClass(t);
        }

        static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // Fields of list, array, UnityEvent or [Serializable] class type are never left null.
        internal static void FillDefaults(object o) => FillDefaults(o, 0);
        static void FillDefaults(object o, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (var f in Fields(o.GetType()))
            {
                if (f.DeclaringType.Assembly == StandIns) continue;
                if (f.IsInitOnly || f.GetValue(o) != null) continue;
                Type t = f.FieldType;
                object v = null;
                if (!IsSerializableType(t, true)) continue;
                if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (IsList(t)) v = Activator.CreateInstance(t);
                else if (typeof(UnityEventBase).IsAssignableFrom(t)) v = Activator.CreateInstance(t, true);
                else if (IsSerializableClass(t)) { v = NewInstance(t); FillDefaults(v, depth + 1); }
                if (v != null) f.SetValue(o, v);
            }
        }

        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Objects that are neither GameObjects nor components, apart from Material, get a
                // shallow memberwise copy with a new id. Their lists, arrays and nested class
                // instances stay shared with the original, whereas Unity's Instantiate clones that
                // serialized data.
                Object copy = original is Material m ? new Material(m) : (Object)CopyPlain(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            var ct = clone.tr;
            ct.lpos = srcGo.tr.position; ct.lrot = srcGo.tr.rotation; ct.lscale = srcGo.tr.lossyScale;
            foreach (var kv in map)
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map, 0);
            foreach (var kv in map)
                if (kv.Value is Component cc && !(cc is Transform)) FillDefaults(cc);
            Engine.ActiveChanged(clone, false);
            return map[original];
        }

        static object CopyPlain(Object o)
        {
            var c = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
            c.id = Object.NextId();
            return c;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            Transform st = src.tr;
            Transform nt = st is RectTransform srt
                ? new RectTransform { aMin = srt.aMin, aMax = srt.aMax, piv = srt.piv, size = srt.size }
                : new Transform();
            nt.lpos = st.lpos; nt.lrot = st.lrot; nt.lscale = st.lscale;
            var g = new GameObject(src.name, nt) { selfActive = src.selfActive, tag = src.tag };
            map[src] = g; map[st] = nt;
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                if (c is Behaviour b) ((Behaviour)n).SetEnabledSilently(b.enabled);
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var ch in st.children)
            {
                var cg = CloneTree(ch.go, map);
                cg.tr.parentT = nt;
                nt.children.Add(cg.tr);
            }
            foreach (var c in g.comps) if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType()))
            {
                object v = f.GetValue(src);
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && v is UnityEventBase ev)
                {
                    var ne = f.GetValue(dst) as UnityEventBase ?? (UnityEventBase)Activator.CreateInstance(v.GetType(), true);
                    ne.CopyPersistentFrom(ev, t => Remap(t, map));
                    f.SetValue(dst, ne);
                    continue;
                }
                bool standIn = f.DeclaringType.Assembly == StandIns;
                if (!standIn && !IsSerializableType(f.FieldType, true)) continue;
                f.SetValue(dst, CopyValue(v, map, depth, standIn));
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map) => v is Object o && map.TryGetValue(o, out var m) ? m : v;

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool standIn)
        {
            if (v == null) return null;
            if (v is Object) return Remap(v, map);
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsValueType)
            {
                if (t.IsGenericType && t.FullName.StartsWith("System.ValueTuple"))
                {
                    var fs = t.GetFields();
                    object boxed = v;
                    foreach (var f in fs) f.SetValue(boxed, CopyValue(f.GetValue(boxed), map, depth + 1, standIn));
                    return boxed;
                }
                return v;
            }
            if (depth > MaxDepth) return null;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1, standIn), i);
                return na;
            }
            if (IsList(t))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1, standIn));
                return nl;
            }
            if (v is UnityEventBase ev)
            {
                var ne = (UnityEventBase)Activator.CreateInstance(t, true);
                ne.CopyPersistentFrom(ev, x => Remap(x, map));
                return ne;
            }
            // The copy is built from the value's runtime type, so a derived instance in a
            // base-typed [Serializable] field keeps its derived type and fields. Unity's default
            // serializer rebuilds such a field as its declared type.
            if (IsSerializableClass(t))
            {
                var n = NewInstance(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return standIn && !(v is Delegate) ? v : null;
        }
    }
}
