// Stand-in for the PathologicalGames PoolManager plug-in (see README): named spawn pools that reuse despawned instances,
// sending OnSpawned/OnDespawned (with the pool) to the instance and its children.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class PrefabPool
	{
		public Transform prefab;
		public int preloadAmount = 1;
		public bool limitInstances = false;
		public bool limitFIFO = false;
		public int limitAmount = 100;
		/// <summary>
		/// The four cull settings are read nowhere in this stub, so despawned instances are kept
		/// for good, unlike PoolManager, which destroys despawned instances above cullAbove after
		/// cullDelay seconds.
		/// </summary>
		public bool cullDespawned = false;
		public int cullAbove = 50;
		public int cullDelay = 60;
		public int cullMaxPerPass = 5;
		internal readonly List<Transform> spawned = new List<Transform>();
		internal readonly List<Transform> despawned = new List<Transform>();

		public PrefabPool(Transform prefab) { this.prefab = prefab; }
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
		readonly List<PrefabPool> m_prefabPools = new List<PrefabPool>();
		readonly List<Transform> m_spawned = new List<Transform>();

		void Awake()
		{
			if (poolName == "") poolName = name.Replace("Pool", "").Replace("(Clone)", "");
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool registered;
			if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this) PoolManager.Pools.Remove(poolName);
		}

		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			m_prefabPools.Add(prefabPool);
			for (int i = prefabPool.spawned.Count + prefabPool.despawned.Count; i < prefabPool.preloadAmount; i++)
			{
				Transform inst = NewInstance(prefabPool, Vector3.zero, Quaternion.identity);
				inst.gameObject.SetActive(false);
				prefabPool.despawned.Add(inst);
			}
		}

		Transform NewInstance(PrefabPool pp, Vector3 pos, Quaternion rot)
		{
			Transform inst = ((GameObject)Object.Instantiate(pp.prefab.gameObject, pos, rot)).transform;
			inst.name = pp.prefab.name + (pp.spawned.Count + pp.despawned.Count + 1).ToString("#000");
			inst.parent = transform;
			return inst;
		}

		public Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity, null); }

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			PrefabPool pp = m_prefabPools.Find(p => p.prefab == prefab);
			if (pp == null) CreatePrefabPool(pp = new PrefabPool(prefab));
			Transform inst = null;
			while (inst == null && pp.despawned.Count > 0) { inst = pp.despawned[0]; pp.despawned.RemoveAt(0); }
			if (inst == null)
			{
				// At the limit this stub returns null even when limitFIFO is set, unlike
				// PoolManager, where limitFIFO despawns the oldest spawned instance and reuses it.
				if (pp.limitInstances && pp.spawned.Count >= pp.limitAmount) return null;
				inst = NewInstance(pp, pos, rot);
			}
			inst.position = pos;
			inst.rotation = rot;
			inst.gameObject.SetActive(true);
			inst.parent = parent != null ? parent : transform;
			pp.spawned.Add(inst);
			m_spawned.Add(inst);
			inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			PrefabPool pp = m_prefabPools.Find(p => p.spawned.Contains(instance));
			if (pp == null)
			{
				Debug.LogError(string.Format("SpawnPool {0}: {1} not found in SpawnPool", poolName, instance.name));
				return;
			}
			pp.spawned.Remove(instance);
			m_spawned.Remove(instance);
			pp.despawned.Add(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
		}

		public void Despawn(Transform instance, Transform parent)
		{
			instance.parent = parent;
			Despawn(instance);
		}

		public void Despawn(Transform instance, float seconds, Transform parent)
		{
			StartCoroutine(DespawnAfter(instance, seconds, parent));
		}

		IEnumerator DespawnAfter(Transform instance, float seconds, Transform parent)
		{
			GameObject go = instance.gameObject;
			while (seconds > 0f)
			{
				yield return null;
				if (go == null || !go.activeInHierarchy) yield break;
				seconds -= Time.deltaTime;
			}
			Despawn(instance, parent);
		}

		public new void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (Transform inst in m_spawned.ToArray()) if (inst != null) inst.BroadcastMessage(methodName, value, options);
		}
	}
}
