// 에셋 대역: MeshCombiner (자식들의 메시를 하나로 합치는 에셋). 그리기는 없다: 합친 조각마다 재질과 월드 자세를 남기고, 합친 자식은 지운다.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombiner : MonoBehaviour
{
    public bool CreateMultiMaterialMesh;
    public bool DestroyCombinedChildren;

    // 합친 메시의 내용: 조각마다 (재질 이름, 위치, 회전)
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

    // 합친 자식은 지우거나 (DestroyCombinedChildren) 끈다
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
