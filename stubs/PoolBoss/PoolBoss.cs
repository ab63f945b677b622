// Stand-in for Core GameKit's PoolBoss: per-prefab pools; Despawn deactivates an object and the next SpawnInPool of its
// prefab reuses it, else Instantiates a copy. No pre-warming, no pool limits, no inspector settings.
using System.Collections.Generic;
using UnityEngine;

public class PoolBoss : MonoBehaviour
{
	private static readonly Dictionary<Transform, Stack<Transform>> s_free = new Dictionary<Transform, Stack<Transform>>();
	private static readonly Dictionary<Transform, Transform> s_prefabOf = new Dictionary<Transform, Transform>();

	public static Transform SpawnInPool(Transform transToSpawn, Vector3 position)
	{
		return SpawnInPool(transToSpawn, position, transToSpawn.rotation);
	}

	public static Transform SpawnInPool(Transform transToSpawn, Vector3 position, Quaternion rotation)
	{
		if (transToSpawn == null)
			return null;

		Transform spawned = null;
		Stack<Transform> free;
		if (s_free.TryGetValue(transToSpawn, out free))
		{
			// Objects destroyed while despawned (scene unloads, Engine.Reset) are skipped.
			while (free.Count > 0 && spawned == null)
				spawned = free.Pop();
		}
		// The pose is given before the object wakes, so its Awake/OnEnable see (and may change) it.
		if (spawned == null)
		{
			spawned = ((GameObject)Object.Instantiate(transToSpawn.gameObject, position, rotation)).transform;
			s_prefabOf[spawned] = transToSpawn;
		}
		else
		{
			spawned.position = position;
			spawned.rotation = rotation;
		}
		spawned.gameObject.SetActive(true);
		return spawned;
	}

	/// <summary>An object that no pool spawned is only deactivated.</summary>
	public static void Despawn(Transform transToDespawn)
	{
		if (transToDespawn == null || !transToDespawn.gameObject.activeSelf)
			return;

		transToDespawn.gameObject.SetActive(false);

		Transform prefab;
		if (s_prefabOf.TryGetValue(transToDespawn, out prefab))
		{
			Stack<Transform> free;
			if (!s_free.TryGetValue(prefab, out free))
				s_free[prefab] = free = new Stack<Transform>();
			free.Push(transToDespawn);
		}
	}
}
