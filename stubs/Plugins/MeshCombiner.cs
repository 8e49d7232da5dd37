// Stands in for the MeshCombiner asset (combines the children's meshes into one). Nothing is drawn: each combined piece keeps its material and world pose.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombiner : MonoBehaviour
{
    public bool CreateMultiMaterialMesh;
    public bool DestroyCombinedChildren;

    // what the combined mesh holds: each piece's (material name, position, rotation)
    public List<(string material, Vector3 position, Vector3 eulerAngles)> parts = new List<(string, Vector3, Vector3)>();

    public void CombineMeshes(bool showCreatedMeshInfo)
    {
        foreach (MeshCombiner inner in GetComponentsInChildren<MeshCombiner>())
        {
            if (inner != this)
            {
                parts.AddRange(inner.parts);
                Remove(inner.gameObject);
            }
        }
        foreach (MeshRenderer meshRenderer in GetComponentsInChildren<MeshRenderer>())
        {
            GameObject child = meshRenderer.gameObject;
            if (child == gameObject || meshRenderer.GetComponentInParent<MeshCombiner>() != this)
            {
                continue;
            }
            parts.Add((meshRenderer.sharedMaterial == null ? "" : meshRenderer.sharedMaterial.name, child.transform.position, child.transform.eulerAngles));
            Remove(child);
        }
    }

    // the combined children are destroyed (DestroyCombinedChildren) or switched off
    void Remove(GameObject child)
    {
        if (DestroyCombinedChildren)
        {
            Destroy(child);
        }
        else
        {
            child.SetActive(false);
        }
    }
}
