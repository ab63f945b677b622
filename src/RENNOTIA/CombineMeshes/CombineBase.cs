using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;
using UnityEngine.Events;

namespace RENNOTIA.CombineMeshes
{
	public class CombineBase : MonoBehaviour
	{
		[Header("Combine Properties")]
		[SerializeField]
		private bool m_executeOnStart = true;

		[Header("Mesh Properties")]
		[SerializeField]
		private bool m_castShadows = true;

		[SerializeField]
		private bool m_receiveShadows = true;

		[SerializeField]
		private bool m_isStatic = true;

		[SerializeField]
		private bool m_combineRigidBodies = true;

		[Header("Events")]
		[SerializeField]
		private UnityEvent m_onFinished;

		private void Start()
		{
			// Combine any objects which have not been combined
			if (m_executeOnStart)
			{
				Execute();
			}
		}

		public virtual void Execute()
		{
		}

		/// <summary>
		/// Groups the meshes of every enabled renderer by shared material and hides each source
		/// renderer. It then writes one combined mesh per material: onto this object when only one
		/// material is found, otherwise onto a new child per material.
		/// </summary>
		protected void Combine(List<MeshFilter> meshesToCombine)
		{
			// Combined vertices are expressed in this object's local space, so the result lines up
			// with the sources once it sits under this transform.
			Matrix4x4 myTransform = transform.worldToLocalMatrix;
			Hashtable materialToMesh = new Hashtable();

			// Go through all objects/meshes
			for (int i = 0; i < meshesToCombine.Count; i++)
			{
				MeshFilter filter = meshesToCombine[i];

				Rigidbody rigidbody = filter.gameObject.GetComponent<Rigidbody>();

				// When rigidbody combining is off, such meshes are left out and their renderers
				// stay enabled.
				if (!m_combineRigidBodies && rigidbody != null)
				{
					continue;
				}

				Renderer curRenderer = filter.GetComponent<Renderer>();

				MeshCombineUtility.MeshInstance instance;

				instance = new MeshCombineUtility.MeshInstance();
				instance.mesh = filter.sharedMesh;

				// Check the renderer/mesh
				if (curRenderer != null && curRenderer.enabled && instance.mesh != null)
				{
					// This object's world-to-local matrix times the source's local-to-world matrix
					// maps source vertices into this object's space.
					instance.transform = myTransform * filter.transform.localToWorldMatrix;

					Material[] materials = curRenderer.sharedMaterials;

					// For each mesh go through all the materials
					for (int m = 0; m < materials.Length; m++)
					{
						// Clamps to the last submesh when a renderer has more materials than the
						// mesh has submeshes. For example, 3 materials on a 2-submesh mesh reuse
						// submesh 1 for the third material.
						instance.subMeshIndex = Math.Min(m, instance.mesh.subMeshCount - 1);

						// An empty material slot is left out: a null key cannot be looked up
						if (materials[m] == null)
						{
							continue;
						}

						// Get the pair for a specific material (in the hashtables list)
						ArrayList combineInstances = (ArrayList)materialToMesh[materials[m]];

						// If the material already exists for one of the meshes
						if (combineInstances != null)
						{
							// Add the single mesh to the combine instances list
							combineInstances.Add(instance);
						}

						// Material pair does not yet exist
						else
						{
							// Create a new pair
							combineInstances = new ArrayList();
							combineInstances.Add(instance);
							materialToMesh.Add(materials[m], combineInstances);
						}
					}

					// Disable the single mesh
					curRenderer.enabled = false;
				}
			}

			// Go through all materials
			foreach (DictionaryEntry de in materialToMesh)
			{
				ArrayList elements = (ArrayList)de.Value;
				MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));

				// You wanna combine the meshes into this object and not create a new one
				// This is most useful if you run the combine at runtime
				if (materialToMesh.Count == 1)
				{
					// Add missing mesh filter if needed
					if (GetComponent(typeof(MeshFilter)) == null)
					{
						gameObject.AddComponent(typeof(MeshFilter));
					}

					// Add missing mesh renderer if needed
					if (!GetComponent<MeshRenderer>())
					{
						gameObject.AddComponent<MeshRenderer>();
					}

					gameObject.isStatic = m_isStatic;

					// Set the mesh
					MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
					filter.mesh = MeshCombineUtility.Combine(instances);

					Renderer renderer = gameObject.GetComponent<Renderer>();
					renderer.material = (Material)de.Key;

					// This object's own renderer may have been disabled in the loop above if its
					// filter was in the list, so it is switched back on.
					renderer.enabled = true;

					renderer.castShadows = m_castShadows;
					renderer.receiveShadows = m_receiveShadows;
				}

				// You want to add a child object for each combined mesh
				else
				{
					// Create GameObject, add filter + renderer
					GameObject go = new GameObject("Combined mesh");
					// An identity local transform keeps the already-localized vertices from being
					// transformed a second time.
					go.transform.parent = transform;
					go.transform.localScale = Vector3.one;
					go.transform.localRotation = Quaternion.identity;
					go.transform.localPosition = Vector3.zero;
					go.AddComponent(typeof(MeshFilter));
					go.AddComponent<MeshRenderer>();

					Renderer renderer = go.GetComponent<Renderer>();
					renderer.material = (Material)de.Key;

					renderer.castShadows = m_castShadows;
					renderer.receiveShadows = m_receiveShadows;

					go.isStatic = m_isStatic;

					// Set the mesh
					MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
					filter.mesh = MeshCombineUtility.Combine(instances);
				}
			}

			// Fires even when nothing was combined.
			if (m_onFinished != null)
			{
				m_onFinished.Invoke();
			}
		}
	}
}
