// Stand-in for Pool Manager (PathologicalGames): named spawn pools that reuse despawned prefab instances.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly List<SpawnPool> pools = new List<SpawnPool>();

        // Looked up by each pool's current poolName, so a name set after AddComponent counts.
        public SpawnPool this[string key]
        {
            get
            {
                pools.RemoveAll(p => p == null);
                for (int i = pools.Count - 1; i >= 0; i--)
                    if (pools[i].poolName == key) return pools[i];
                throw new KeyNotFoundException("No SpawnPool named '" + key + "'");
            }
        }

        internal void Add(SpawnPool pool) { if (!pools.Contains(pool)) pools.Add(pool); }
        internal void Remove(SpawnPool pool) { pools.Remove(pool); }
    }

    public class PrefabsDict
    {
        readonly SpawnPool pool;
        internal PrefabsDict(SpawnPool pool) { this.pool = pool; }

        public Transform this[string key]
        {
            get
            {
                foreach (var p in pool.prefabList)
                    if (p != null && p.name == key) return p;
                throw new KeyNotFoundException("SpawnPool '" + pool.poolName + "' has no prefab named '" + key + "'");
            }
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        internal readonly List<Transform> prefabList = new List<Transform>();

        [NonSerialized] readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        [NonSerialized] readonly List<Transform> despawned = new List<Transform>();

        public PrefabsDict prefabs { get { return new PrefabsDict(this); } }

        // Stand-in only: registers a prefab (made with Engine.CreatePrefab) to be looked up by its name.
        public void AddPrefab(Transform prefab)
        {
            if (prefab != null && !prefabList.Contains(prefab)) prefabList.Add(prefab);
        }

        void Awake() { PoolManager.Pools.Add(this); }

        void OnDestroy() { PoolManager.Pools.Remove(this); }

        public Transform Spawn(Transform prefab) { return Spawn(prefab, transform); }

        public Transform Spawn(Transform prefab, Transform parent)
        {
            if (prefab == null) throw new ArgumentNullException("prefab");
            AddPrefab(prefab);
            despawned.RemoveAll(t => t == null);
            var inst = despawned.Find(t => prefabOf[t] == prefab);
            if (inst != null) despawned.Remove(inst);
            else
            {
                foreach (var dead in new List<Transform>(prefabOf.Keys))
                    if (dead == null) prefabOf.Remove(dead);
                inst = Instantiate(prefab);
                inst.name = prefab.name + "(Clone)";
                prefabOf[inst] = prefab;
            }
            inst.SetParent(parent != null ? parent : transform, false);
            inst.localPosition = prefab.localPosition;
            inst.localRotation = prefab.localRotation;
            inst.gameObject.SetActive(true);
            inst.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance, Transform parent)
        {
            if (instance == null || !prefabOf.ContainsKey(instance))
            {
                Debug.Log("[PoolManager] " + poolName + ": Despawn of an instance this pool did not spawn: " + (instance == null ? "null" : instance.name));
                return;
            }
            if (despawned.Contains(instance)) return;
            instance.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent != null ? parent : transform, false);
            despawned.Add(instance);
        }
    }
}
