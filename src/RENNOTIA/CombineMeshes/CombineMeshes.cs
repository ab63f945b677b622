/*
 * Builds the combine list from the filters assigned in the inspector and hands it to the shared
 * Combine step.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENNOTIA.CombineMeshes
{
	/// <summary>
	/// Combine meshes.
	/// </summary>
	public class CombineMeshes : CombineBase
	{
		[SerializeField]
		private MeshFilter[] m_meshesToCombine;

		[SerializeField]
		private bool m_combineInactiveMeshes = true;

		public override void Execute()
		{
			List<MeshFilter> meshesToCombine = new List<MeshFilter>();

			for (int i = 0; i < m_meshesToCombine.Length; i++)
			{
				// Empty array slots are skipped; a filter on an inactive object is dropped only
				// when inactive combining is turned off.
				if (m_meshesToCombine[i] == null || (!m_combineInactiveMeshes && !m_meshesToCombine[i].gameObject.activeInHierarchy))
				{
					continue;
				}
				meshesToCombine.Add(m_meshesToCombine[i]);
			}
			Combine(meshesToCombine);
		}
	}
}
