using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// World-map fog of war: a grid of square tiles on the XZ plane, where a tile is revealed while it
/// lies within the radius of a registered revealer. UpdateFOW rebuilds the grid only when a
/// revealer came, went, moved to another tile or changed radius.
/// </summary>
public class SGFOWManager : MonoBehaviour
{
	[SerializeField] private float m_tileSize = 1.0f;
	/// <summary>
	/// World position of the corner of tile (0, 0).
	/// </summary>
	[SerializeField] private Vector3 m_origin;
	[SerializeField] private int m_tilesX = 128;
	[SerializeField] private int m_tilesZ = 128;

	private static SGFOWManager s_instance;

	private List<SGFOWRevealer> m_revealers = new List<SGFOWRevealer>();
	private bool[] m_revealed;
	private bool m_isDirty;

	public static SGFOWManager Instance
	{
		get { return s_instance; }
	}

	private void Awake()
	{
		s_instance = this;
		m_revealed = new bool[m_tilesX * m_tilesZ];
	}

	public void AddRevealer(GameObject revealerObject)
	{
		SGFOWRevealer revealer = revealerObject.GetComponent<SGFOWRevealer>();
		if (revealer != null && !m_revealers.Contains(revealer))
		{
			m_revealers.Add(revealer);
			m_isDirty = true;
		}
	}

	public void RemoveRevealer(GameObject revealerObject)
	{
		SGFOWRevealer revealer = revealerObject.GetComponent<SGFOWRevealer>();
		if (revealer != null && m_revealers.Remove(revealer))
		{
			m_isDirty = true;
		}
	}

	public void UpdateFOW()
	{
		for (int i = 0; i < m_revealers.Count; ++i)
		{
			SGFOWRevealer revealer = m_revealers[i];
			Vector3 position = revealer.transform.position;
			Int16 tileX = (Int16)Math.Floor((position.x - m_origin.x) / m_tileSize);
			Int16 tileZ = (Int16)Math.Floor((position.z - m_origin.z) / m_tileSize);
			Byte radius = (Byte)Math.Ceiling(revealer.Radius / m_tileSize);

			if (tileX != revealer.PreviousTileX || tileZ != revealer.PreviousTileZ || radius != revealer.PreviousRadiusInTiles)
			{
				revealer.PreviousTileX = tileX;
				revealer.PreviousTileZ = tileZ;
				revealer.PreviousRadiusInTiles = radius;
				m_isDirty = true;
			}
		}

		if (!m_isDirty)
		{
			return;
		}

		Array.Clear(m_revealed, 0, m_revealed.Length);
		for (int i = 0; i < m_revealers.Count; ++i)
		{
			SGFOWRevealer revealer = m_revealers[i];
			int radius = revealer.PreviousRadiusInTiles;
			for (int z = revealer.PreviousTileZ - radius; z <= revealer.PreviousTileZ + radius; ++z)
			{
				for (int x = revealer.PreviousTileX - radius; x <= revealer.PreviousTileX + radius; ++x)
				{
					int dx = x - revealer.PreviousTileX;
					int dz = z - revealer.PreviousTileZ;
					if (x >= 0 && x < m_tilesX && z >= 0 && z < m_tilesZ && dx * dx + dz * dz <= radius * radius)
					{
						m_revealed[z * m_tilesX + x] = true;
					}
				}
			}
		}
		m_isDirty = false;
	}

	/// <summary>
	/// Whether the tile under a world position is revealed; outside the grid is fog.
	/// </summary>
	public bool IsRevealed(Vector3 position)
	{
		int x = (int)Math.Floor((position.x - m_origin.x) / m_tileSize);
		int z = (int)Math.Floor((position.z - m_origin.z) / m_tileSize);
		return x >= 0 && x < m_tilesX && z >= 0 && z < m_tilesZ && m_revealed[z * m_tilesX + x];
	}
}
