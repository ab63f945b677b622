using UnityEngine;
using System.Collections.Generic;

namespace RENNOTIA.FracturedDestruction
{
	/// <summary>
	/// Registers the chunks found under it at Awake and calls each registered chunk's UpdateChunk
	/// every frame.
	/// </summary>
	public class ChunksManager : MonoBehaviour
	{
		private List<FracturedChunk> m_chunks = new List<FracturedChunk>();

		[SerializeField]
		private string m_groundTag;

		[SerializeField]
		private float m_dieWaitTime;

		[SerializeField]
		[Header("Sink Underground")]
		private bool m_sinkUnderground;

		[SerializeField]
		private float m_sinkSpeed;

		[SerializeField]
		private float m_diePositionY;

		public string GroundTag
		{
			get
			{
				return m_groundTag;
			}
		}

		public float DieWaitTime
		{
			get
			{
				return m_dieWaitTime;
			}
		}

		public bool SinkUnderground
		{
			get
			{
				return m_sinkUnderground;
			}
		}

		public float SinkSpeed
		{
			get
			{
				return m_sinkSpeed;
			}
		}

		public float DiePositionY
		{
			get
			{
				return m_diePositionY;
			}
		}

		private void Awake()
		{
			// Only chunks present at Awake get a manager. Chunks without one ignore ground
			// collisions.
			FracturedChunk[] chunks = GetComponentsInChildren<FracturedChunk>();
			for (int i = 0; i < chunks.Length; i++)
			{
				chunks[i].AssignToManager(this);
				m_chunks.Add(chunks[i]);
			}
		}

		private void Update()
		{
			// From the end, so a chunk that removes itself shifts none that are still to run.
			for (int i = m_chunks.Count - 1; i >= 0; i--)
			{
				m_chunks[i].UpdateChunk();
			}
		}

		/// <summary>
		/// Called by a chunk as it destroys itself.
		/// </summary>
		public void OnChunkDestroyed(FracturedChunk chunk)
		{
			m_chunks.Remove(chunk);
		}
	}
}
