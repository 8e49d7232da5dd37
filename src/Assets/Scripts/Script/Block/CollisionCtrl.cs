using System.Collections.Generic;
using UnityEngine;

public class CollisionCtrl : MonoBehaviour
{
    private Drag drag_script;

    /// <summary>
    /// Holds the "Block_Coll" objects currently touching this one. The Contains check keeps each
    /// object at most once, so a single exit removes it.
    /// </summary>
    private List<GameObject> collisions = new List<GameObject>();

    void Start()
    {
        
        // Expects Drag on the direct parent, not on this object.
        drag_script = transform.parent.GetComponent<Drag>();
    }

    private void OnCollisionEnter(Collision collision)
    {

        if (collision.gameObject.tag == "Block_Coll")
        {
            if (!collisions.Contains(collision.gameObject))
                collisions.Add(collision.gameObject);
        }
    }
   

    

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "Block_Coll")
        {
            collisions.Remove(collision.gameObject);
        }
    }
   

}
