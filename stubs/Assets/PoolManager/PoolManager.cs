// Stand-in for PathologicalGames' PoolManager (object pooling): named pools of reusable instances;
// Spawn reuses a despawned instance of the same prefab, Despawn deactivates and keeps it, now or
// after a delay. Pools live on scene objects, so a scene load clears them.
using System.Collections;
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
        private readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (!TryGetValue(key, out pool))
                {
                    throw new KeyNotFoundException("No spawn pool named " + key);
                }
                return pool;
            }
        }

        public SpawnPool Create(string poolName)
        {
            SpawnPool pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
            pool.poolName = poolName;
            _pools[poolName] = pool;
            return pool;
        }

        /// <summary>Pools destroyed with their scene are dropped here.</summary>
        public bool TryGetValue(string poolName, out SpawnPool spawnPool)
        {
            if (_pools.TryGetValue(poolName, out spawnPool) && spawnPool)
            {
                return true;
            }
            _pools.Remove(poolName);
            spawnPool = null;
            return false;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;

        private readonly Dictionary<Transform, List<Transform>> _despawned = new Dictionary<Transform, List<Transform>>();
        private readonly Dictionary<Transform, Transform> _prefabOf = new Dictionary<Transform, Transform>();
        private readonly Dictionary<Transform, int> _spawnCount = new Dictionary<Transform, int>();
        private readonly HashSet<Transform> _spawned = new HashSet<Transform>();

        /// <summary>A despawned instance of the prefab if there is one, else a new instance (a child of
        /// the pool), placed and activated.</summary>
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            List<Transform> free;
            if (!_despawned.TryGetValue(prefab, out free))
            {
                free = new List<Transform>();
                _despawned[prefab] = free;
            }
            free.RemoveAll(t => !t);

            Transform instance;
            if (free.Count > 0)
            {
                instance = free[0];
                free.RemoveAt(0);
                instance.position = pos;
                instance.rotation = rot;
                instance.gameObject.SetActive(true);
            }
            else
            {
                instance = Instantiate(prefab.gameObject, pos, rot).transform;
                instance.SetParent(transform);
                _prefabOf[instance] = prefab;
            }

            _spawned.Add(instance);
            int count;
            _spawnCount.TryGetValue(instance, out count);
            _spawnCount[instance] = count + 1;
            return instance;
        }

        /// <summary>Deactivates the instance and keeps it for the next Spawn of its prefab.</summary>
        public void Despawn(Transform instance)
        {
            if (!instance || !_spawned.Remove(instance))
            {
                return;
            }
            instance.gameObject.SetActive(false);
            Transform prefab;
            if (_prefabOf.TryGetValue(instance, out prefab))
            {
                _despawned[prefab].Add(instance);
            }
        }

        /// <summary>Despawns the instance after the delay (scaled time), unless it was despawned and
        /// spawned again meanwhile.</summary>
        public void Despawn(Transform instance, float seconds)
        {
            int count;
            _spawnCount.TryGetValue(instance, out count);
            StartCoroutine(DespawnLater(instance, count, seconds));
        }

        private IEnumerator DespawnLater(Transform instance, int spawnCount, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            int count;
            if (instance && _spawnCount.TryGetValue(instance, out count) && count == spawnCount)
            {
                Despawn(instance);
            }
        }
    }
}
