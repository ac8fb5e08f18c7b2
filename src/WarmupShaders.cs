/*
 * On Start, queues each warmup mesh for one draw five units in front of the main camera, pairing
 * meshes with materials in turn; e.g. three meshes and two materials use materials 0, 1, 0.
 */
using UnityEngine;

public class WarmupShaders : MonoBehaviour
{
	[SerializeField] private Mesh[] warmupMeshes;	
	[SerializeField] private Material[] warmupMaterials;	

	void Start()
	{
		int materialIndex = 0;
		foreach(Mesh mesh in warmupMeshes)
		{
			DrawMesh(mesh ,warmupMaterials[materialIndex]);
			materialIndex = (materialIndex + 1) % warmupMaterials.Length;
		}
	}
	
	void DrawMesh(Mesh mesh, Material mat)
	{
		Graphics.DrawMesh(mesh, Camera.main.transform.position + Camera.main.transform.forward * 5, Quaternion.identity, mat, 0, Camera.main);	
	}
}
