using UnityEngine;

public class BlockMove : MonoBehaviour
{
    /// <summary>
    /// Equal to CustomGrid's default gridSize of 2, so each click moves the block exactly one
    /// coarse grid cell.
    /// </summary>
    private float blockSpeed = 2;
    private GameObject focusBlock;
    private CameraRotate camerarotate_script;
    // Start is called before the first frame update
    void Start()
    {
        camerarotate_script = GetComponent<CameraRotate>();
    }


    /// <summary>
    /// Does nothing when no object carries the "FocusBlock" tag. In top view it moves along Y;
    /// otherwise cameraRotStateRL 0-3 chooses Z or X and the sign.
    /// </summary>
    public void PlusClick()
    {
        if (GameObject.FindWithTag("FocusBlock"))
        {
            focusBlock = GameObject.FindWithTag("FocusBlock");
            if (camerarotate_script.isCameraRotStateUp == true)
            {
                focusBlock.transform.position -= new Vector3(0, blockSpeed, 0);
            }
            else
            {
                // A value outside 0-3 matches no case, so the block stays put, but the
                // re-parenting below still runs.
                switch (camerarotate_script.cameraRotStateRL)
                {
                    case 0:
                        focusBlock.transform.position += new Vector3(0, 0, blockSpeed);
                        break;
                    case 1:
                        focusBlock.transform.position -= new Vector3(blockSpeed, 0, 0);
                        break;
                    case 2:
                        focusBlock.transform.position -= new Vector3(0, 0, blockSpeed);
                        break;
                    case 3:
                        focusBlock.transform.position += new Vector3(blockSpeed, 0, 0);
                        break;
                }
            }
            // PositionReturn moves the parent onto the block and zeroes the local offsets, so the
            // nudge is carried by the parent rather than by a child offset.
            focusBlock.GetComponent<CustomGrid>().isDontGrd = true;
            focusBlock.GetComponent<CustomGrid>().PositionReturn();
        }
    }

    /// <summary>
    /// Applies the opposite sign in every branch of PlusClick, so one Plus followed by one Minus
    /// puts the block back where it started.
    /// </summary>
    public void MinusClick()
    {
        if (GameObject.FindWithTag("FocusBlock"))
        {
            focusBlock = GameObject.FindWithTag("FocusBlock");
            if (camerarotate_script.isCameraRotStateUp == true)
            {
                focusBlock.transform.position += new Vector3(0, blockSpeed, 0);
            }
            else
            {
                switch (camerarotate_script.cameraRotStateRL)
                {
                    case 0:
                        focusBlock.transform.position -= new Vector3(0, 0, blockSpeed);
                        break;
                    case 1:
                        focusBlock.transform.position += new Vector3(blockSpeed, 0, 0);
                        break;
                    case 2:
                        focusBlock.transform.position += new Vector3(0, 0, blockSpeed);
                        break;
                    case 3:
                        focusBlock.transform.position -= new Vector3(blockSpeed, 0, 0);
                        break;
                }
            }
            focusBlock.GetComponent<CustomGrid>().isDontGrd = true;
            focusBlock.GetComponent<CustomGrid>().PositionReturn();
        }
    }
}
