using UnityEngine;
using UnityEngine.EventSystems;

public class DestroyBlock : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;
        if (Input.GetMouseButtonDown(1))
        {
            // Right click only. The mask 1 << 8 limits the ray to layer 8, so colliders on other
            // layers are neither hit nor destroyed.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, 1 << 8))
            {
                // The hit collider sits on a child, so its parent, the whole block, is what gets
                // destroyed.
                Destroy(hit.collider.transform.parent.gameObject);
            }
          

          
        }


    }
}
