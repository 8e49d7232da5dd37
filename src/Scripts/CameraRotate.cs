using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves cameraP around target in four compass steps, each with a side or top-down view, easing
/// toward the goal pose every frame.
/// </summary>
public class CameraRotate : MonoBehaviour
{
    public float rotateSpeed = 0.05f;

    /// <summary>
    /// Compass step 0–3, wrapped by ClickRight and ClickLeft: 0 N, 1 W, 2 S, 3 E.
    /// </summary>
    [HideInInspector]
    public int cameraRotStateRL;
    int distance = 200;

    public GameObject world;

    [HideInInspector]
    public bool isCameraRotStateUp;
    public Text look;

    public Transform cameraP;

    public Image upDownImage;

    public Transform target;

    public void ClickRight()
    {
        if (cameraRotStateRL == 3)
        {
            cameraRotStateRL = 0;
        }
        else
        {
            cameraRotStateRL++;
        }
        // With default options, SendMessage logs an error if cameraP's first child has no
        // CameraReset receiver.
        cameraP.GetChild(0).SendMessage("CameraReset");
    }

    public void ClickLeft()
    {
        if (cameraRotStateRL == 0)
        {
            cameraRotStateRL = 3;
        }
        else
        {
            cameraRotStateRL--;
        }
        cameraP.GetChild(0).SendMessage("CameraReset");
    }

    public void ClickUpDown()
    {
        if (!isCameraRotStateUp)
        {
            // The icon turns to -90 degrees in top view and back to 90 in side view.
            upDownImage.rectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
            isCameraRotStateUp = true;
        }
        else
        {
            upDownImage.rectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
            isCameraRotStateUp = false;
        }
        cameraP.GetChild(0).SendMessage("CameraReset");
    }
    private void Update()
    {
        // A fixed Lerp/Slerp factor each frame covers a share of the remaining gap, so the motion
        // depends on frame rate. At 0.05, about half the gap is left after 14 frames (0.95^14 ≈
        // 0.49). States outside 0–3 match no case.
        switch (cameraRotStateRL)
        {
            case 0:
                if (!isCameraRotStateUp)
                {
                    // Side view sits 50 out along the step's axis and 12 up, facing target. Top
                    // view sits 50 above with pitch 90 and keeps the step's yaw.
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x, target.localPosition.y + 12, target.localPosition.z - 50), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler((new Vector3(0, 0, 0))), rotateSpeed);
                }
                else
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x, target.localPosition.y + 50, target.localPosition.z), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler((new Vector3(90, 0, 0))), rotateSpeed);
                }
                look.text = "N";
                // Called every frame. The index runs N 0, E 1, S 2, W 3, which differs from the
                // state's order.
                world.GetComponent<WorldDataManager>().changeViewPoint(0);
                break;

            case 1:
                if (!isCameraRotStateUp)
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x + 50, target.localPosition.y + 12, target.localPosition.z), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler((new Vector3(0, -90, 0))), rotateSpeed);
                }
                else
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x, target.localPosition.y + 50, target.localPosition.z), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler((new Vector3(90, -90, 0))), rotateSpeed);
                }
                look.text = "W";
                world.GetComponent<WorldDataManager>().changeViewPoint(3);
                break;

            case 2:
                if (!isCameraRotStateUp)
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x, target.localPosition.y + 12, target.localPosition.z + 50), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler((new Vector3(0, 180, 0))), rotateSpeed);
                }
                else
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x, target.localPosition.y + 50, target.localPosition.z), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler((new Vector3(90, 180, 0))), rotateSpeed);
                }
                look.text = "S";
                world.GetComponent<WorldDataManager>().changeViewPoint(2);
                break;

            case 3:
                if (!isCameraRotStateUp)
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x - 50, target.localPosition.y + 12, target.localPosition.z), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler((new Vector3(0, 90, 0))), rotateSpeed);
                }
                else
                {
                    cameraP.localPosition = Vector3.Lerp(cameraP.localPosition, new Vector3(target.localPosition.x, target.localPosition.y + 50, target.localPosition.z), rotateSpeed);
                    cameraP.localRotation = Quaternion.Slerp(cameraP.localRotation, Quaternion.Euler((new Vector3(90, 90, 0))), rotateSpeed);
                }
                look.text = "E";

                world.GetComponent<WorldDataManager>().changeViewPoint(1);
                break;
        }
    }
}
