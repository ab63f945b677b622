/*
 * At start, merges the meshes of the mesh filters under this object into one new mesh on its own
 * filter. It hides each source renderer and gives its own renderer a child's material. Beforehand,
 * the parent is moved to the origin with no rotation, so each filter's world matrix can be used
 * directly as its combine transform.
 */
using UnityEngine;

[RequireComponent( typeof(MeshRenderer) )]
[RequireComponent( typeof(MeshFilter) )]
public class MeshCombine : MonoBehaviour
{
    void Start()
    {
        // Reset position and align
        foreach( Transform child in transform )
        {
            // Adds the parent's position to each direct child before the parent is zeroed. When
            // the parent then moves to the origin, each child ends up at its old world position.
            child.position += transform.position;
        }
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

        // Get components
        MeshFilter[] sourceFilters = GetComponentsInChildren< MeshFilter >();

        // Create combine instance for each mesh filter
        CombineInstance[] combineInstances = new CombineInstance[ sourceFilters.Length - 1 ];
        int instanceIndex = 0;
        for( int i = 0; i < sourceFilters.Length; ++i )
        {
            MeshFilter sourceFilter = sourceFilters[ i ];
            // Filters without a mesh are skipped; they get no combine slot and their renderers
            // stay on.
            if( sourceFilter.sharedMesh == null )
                continue;

            combineInstances[ instanceIndex ].mesh      = sourceFilter.sharedMesh;
            combineInstances[ instanceIndex++ ].transform = sourceFilter.transform.localToWorldMatrix;
            sourceFilter.GetComponent<Renderer>().enabled = false;
        }

        // Combine
        MeshFilter meshFilter = GetComponent< MeshFilter >();
        meshFilter.mesh = new Mesh();
        meshFilter.mesh.CombineMeshes( combineInstances );

        gameObject.GetComponent<Renderer>().material = sourceFilters[ 1 ].GetComponent<Renderer>().sharedMaterial;
    }
}
