/*
 * Gathers every MeshFilter on this object and its active children, its own included, and passes
 * them all to the shared Combine step.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENNOTIA.CombineMeshes
{
	/// <summary>
	/// Combine children.
	/// </summary>
	public class CombineChildren : CombineBase
	{
		public override void Execute()
		{
			List<MeshFilter> meshesToCombine = new List<MeshFilter>();
			MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
			for (int i = 0; i < filters.Length; i++)
			{
				meshesToCombine.Add(filters[i]);
			}
			Combine(meshesToCombine);
		}
	}
}
