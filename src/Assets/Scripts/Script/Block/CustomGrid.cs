using UnityEngine;
using System;


/// <summary>
/// The block follows the mouse freely, while its first child "structure" is kept on the nearest
/// grid point.
/// </summary>
public class CustomGrid : MonoBehaviour
{
    private Transform structure;
    private Drag drag_script;

    private Vector3 truePos;

    [HideInInspector]
    public float gridSize = 2f;

    public bool isDontGrd = false;

    private float isTrueX;
    private float isTrueZ;

    private float beforeTrueX;
    private float beforeTrueZ;

    private bool collision;

    private CameraRotate cameraRotate_script;

    private Rigidbody rid;
    
    void Start()
    {
        collision = false;
        structure = transform.GetChild(0);
        drag_script = GetComponent<Drag>();
        cameraRotate_script = GameObject.FindWithTag("GameController").GetComponent<CameraRotate>();

    }
    /// <summary>
    /// Contact is tracked only while this block is focused. Drag.FocusO makes the collider a
    /// trigger at that moment.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if(tag == "FocusBlock")
        {
            collision = true;
            Debug.Log("collision=" + collision.ToString());
            Debug.Log("coll other=" + other.name);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if(tag == "FocusBlock")
        {
            collision = false;
            Debug.Log("collision=" + collision.ToString());
        }
    }
    private void Update() 
    {  
        if (drag_script.isClickinig)
        {
            
            // Rounds to the nearest multiple of gridSize. With 2, x = 3.1 gives round(1.55) = 2,
            // so 4. With 0.5, it gives round(6.2) = 6, so 3.
            truePos.x = Mathf.Round(transform.position.x / gridSize) * gridSize;
            truePos.y = Mathf.Round(transform.position.y / gridSize) * gridSize;
            truePos.z = Mathf.Round(transform.position.z / gridSize) * gridSize;

            structure.transform.position = truePos;


            if (BlockScale.BSC.isDraw)
            {
                rid = BlockScale.BSC.focusBlock.GetComponent<Rigidbody>();
                rid.isKinematic = true;


                // draw2 fires only in top view, with no trigger contact, once the snapped X or Z
                // differs by at least 2 from the previous frame's value.
                if (cameraRotate_script.isCameraRotStateUp == true && collision == false && (Math.Abs(isTrueX - truePos.x) >= 2 | Math.Abs(isTrueZ - truePos.z) >= 2))
                {
                    // before* records the last cell sent to draw2, so the same cell is never sent
                    // twice in a row.
                    if (beforeTrueX != isTrueX || beforeTrueZ != isTrueZ)
                    {
                        BlockScale.BSC.draw2(isTrueX, isTrueZ);

                        Debug.Log("before=(" + beforeTrueX.ToString() + "," + beforeTrueZ.ToString() + ")" + "isTrue=(" + isTrueX.ToString() + "," + isTrueZ.ToString() +")"+"truePos=(" + truePos.x.ToString() + "," + truePos.z.ToString() + ")");
                        beforeTrueX = isTrueX;
                        beforeTrueZ = isTrueZ;
                    }
                }
          
                // Stored after the check, so the next frame compares against this frame's snapped
                // cell.
                isTrueX = truePos.x;
                isTrueZ = truePos.z;
            }
        }
    }


    //마우스 드래그가 끝났을 시
    public void DragEnd()
    {

        truePos.x = Mathf.Round(transform.position.x / gridSize) * gridSize;
        truePos.y = Mathf.Round(transform.position.y / gridSize) * gridSize;
        truePos.z = Mathf.Round(transform.position.z / gridSize) * gridSize;

        structure.transform.position = truePos;

        // The order is needed. The parent takes the snapped position before the local offsets are
        // zeroed; zeroing first would lose the snapped location.
        transform.position = structure.transform.position;
        transform.parent.position = transform.position;
        transform.localPosition = new Vector3(0f, 0f, 0f);
        transform.localScale = new Vector3(1f, 1f, 1f);
        structure.transform.localPosition = new Vector3(0f, 0f, 0f);


    }
    /// <summary>
    /// Resets only local offset and scale; the parent's position is left unchanged.
    /// </summary>
    public void RoateEnd()
    {
        transform.localPosition = new Vector3(0f, 0f, 0f);
        structure.transform.localPosition = new Vector3(0f, 0f, 0f);
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void WheelEnd()
    {
        transform.localPosition = new Vector3(0f, 0f, 0f);
        transform.localScale = new Vector3(1f, 1f, 1f);
    }
    

    public void PositionReturn()
    {
        transform.parent.position = transform.position;
        transform.localPosition = new Vector3(0f, 0f, 0f);
        transform.localScale = new Vector3(1f, 1f, 1f);
        structure.transform.localPosition = new Vector3(0f, 0f, 0f);
    }
   

}
