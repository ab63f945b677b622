/*
 * Takes the listed root objects and collects the MeshFilters on each root and its children. The
 * gathered filters are then passed to the shared Combine step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace RENNOTIA.CombineMeshes
{
	/// <summary>
	/// Combine objects.
	/// </summary>
	public class CombineObjects : CombineBase
	{
		[SerializeField]
		private GameObject[] m_objectsToCombine;

		[SerializeField]
		private bool m_combineInactiveObjects = true;

		public override void Execute()
		{
			List<MeshFilter> meshesToCombine = new List<MeshFilter>();

			for (int i = 0; i < m_objectsToCombine.Length; i++)
			{
				if (m_objectsToCombine[i] == null || (!m_combineInactiveObjects && !m_objectsToCombine[i].activeInHierarchy))
				{
					continue;
				}

				// With inactive combining on, inactive objects and their children are searched too.
				MeshFilter[] objectsMeshesFilter = m_objectsToCombine[i].GetComponentsInChildren<MeshFilter>(m_combineInactiveObjects);

				for (int j = 0; j < objectsMeshesFilter.Length; j++)
				{
					// An object listed along with one of its own ancestors would yield its filters
					// twice; this check keeps each filter in the list once.
					if (!meshesToCombine.Contains(objectsMeshesFilter[j]))
					{
						meshesToCombine.Add(objectsMeshesFilter[j]);
					}
				}
			}
			Combine(meshesToCombine);
		}
	}
}
