/*
 * Moves one fragment of a broken object through its states. Impact frees an attached chunk and
 * pushes it away. Touching an object with the manager's ground tag starts settling. The manager's
 * per-frame UpdateChunk then waits DieWaitTime and either sinks the chunk to DiePositionY or
 * destroys it at once.
 */
using UnityEngine;

namespace RENNOTIA.FracturedDestruction
{
	public class FracturedChunk : MonoBehaviour
	{
		[System.Serializable]
		public class AdjacencyInfo
		{
			public FracturedChunk chunk;
			public float fArea;

			public AdjacencyInfo(FracturedChunk chunk, float fArea)
			{
				this.chunk = chunk;
				this.fArea = fArea;
			}
		}

		private enum ChunkState
		{
			Attached,
			Detached,
			SettlingOnGround,
			Disappearing,
			Destroyed,
		}

		private ChunksManager m_manager;
		private Transform m_transformCached;
		private Rigidbody m_rigidBody;

		private Collider m_collider;

		private ChunkState m_state;

		private float m_deltaTime;

		[HideInInspector]
		public float Volume;

		[HideInInspector]
		public bool HasConcaveCollider;

		[HideInInspector]
		public int SplitSubMeshIndex = -1; // This is the sub mesh created by splitting the original

		[HideInInspector]
		public float RelativeVolume = 0.01f;

		private void Awake()
		{
			m_rigidBody = GetComponent<Rigidbody>();
			m_collider = GetComponent<Collider>();
			m_state = ChunkState.Attached;
			m_deltaTime = 0;
		}

		/// <summary>
		/// Called once a frame by the chunk's manager. It is not named Update, so the engine does not
		/// call it a second time.
		/// </summary>
		public void UpdateChunk()
		{
			if (m_state == ChunkState.SettlingOnGround)
			{
				m_deltaTime += Time.deltaTime;
				if (m_deltaTime >= m_manager.DieWaitTime)
				{
					if (m_manager.SinkUnderground)
					{
						m_state = ChunkState.Disappearing;
					}
					else
					{
						DestroyChunk();
					}
					// The Disappearing branch moves the chunk through this cached transform, so it
					// must be set before that state runs.
					m_transformCached = transform;
					m_deltaTime = 0;
					// Object destruction is deferred to the end of the frame, so these lines still
					// reach live components after DestroyChunk. A kinematic body without a
					// collider lets the chunk sink through the ground without physics pushing
					// back.
					m_rigidBody.isKinematic = true;
					m_collider.enabled = false;
				}
			}
			else if (m_state == ChunkState.Disappearing)
			{
				Vector3 positionNew = m_transformCached.position;
				// SinkSpeed is in units per frame, not per second.
				positionNew.y -= m_manager.SinkSpeed;
				m_transformCached.position = positionNew;

				if (positionNew.y <= m_manager.DiePositionY)
				{
					DestroyChunk();
				}
			}
		}

		private void OnCollisionEnter(Collision collision)
		{
			// Only chunks that are flying after an impact can start settling. Without a manager,
			// there is no ground tag to compare against.
			if (m_manager == null || m_state != ChunkState.Detached)
				return;

			if (collision.collider.tag == m_manager.GroundTag)
			{
				m_state = ChunkState.SettlingOnGround;
			}
		}

		public void Impact (Vector3 explosionPosition, float explosionForce, float radius)
		{
			// Only the first impact acts; later ones find the state no longer Attached.
			if (m_rigidBody != null && m_state == ChunkState.Attached)
			{
				m_rigidBody.isKinematic = false;

				m_state = ChunkState.Detached;
				m_rigidBody.AddExplosionForce (explosionForce, explosionPosition, radius, 0);
			}
		}

		public void AssignToManager(ChunksManager manager)
		{
			m_manager = manager;
		}

		void DestroyChunk()
		{
			m_state = ChunkState.Destroyed;
			m_manager.OnChunkDestroyed(this);
			Destroy(gameObject);
		}

		public void OnCreateFromFracturedObject(FracturedObject fracturedComponent, int nSplitSubMeshIndex)
		{
			SplitSubMeshIndex = nSplitSubMeshIndex;
		}
	}
}
