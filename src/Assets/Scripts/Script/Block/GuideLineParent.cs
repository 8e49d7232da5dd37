using UnityEngine;

public class GuideLineParent : MonoBehaviour
{
    public Transform model;

    /// <summary>
    /// Only exact Vector3.forward (Z) and Vector3.right (X) rotate; any other direction, including
    /// up, is ignored.
    /// </summary>
    public void GuideLineRotate(Vector3 rotDirect, float rotFloat)
    {
        if (rotDirect == Vector3.forward)
        {
            transform.eulerAngles += new Vector3(0,0,rotFloat);
        }
        else if (rotDirect == Vector3.right)
        {
            transform.eulerAngles += new Vector3(rotFloat, 0, 0);
        }
    }
}
