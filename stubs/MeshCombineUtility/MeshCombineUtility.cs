// Stand-in for the legacy Standard Assets MeshCombineUtility: Combine joins the instances' vertices (moved by their
// matrices) and the triangles of their chosen submeshes into one Mesh. No normals or UVs.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public static Mesh Combine(MeshInstance[] combines)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		for (int i = 0; i < combines.Length; i++)
		{
			Mesh mesh = combines[i].mesh;
			if (mesh == null)
				continue;
			int offset = vertices.Count;
			Vector3[] source = mesh.vertices;
			for (int v = 0; v < source.Length; v++)
				vertices.Add(combines[i].transform.MultiplyPoint(source[v]));
			int[] tris = mesh.GetTriangles(combines[i].subMeshIndex);
			for (int t = 0; t < tris.Length; t++)
				triangles.Add(tris[t] + offset);
		}
		Mesh result = new Mesh();
		result.vertices = vertices.ToArray();
		result.triangles = triangles.ToArray();
		return result;
	}
}
