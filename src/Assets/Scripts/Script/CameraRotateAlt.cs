/*
 * Orbits its object by left-mouse dragging. A press that is not over UI and hits nothing on layer
 * 8 starts the drag, releasing the button ends it, and each frame's mouse movement turns the
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// 빈 곳을 마우스 왼쪽 버튼으로 끌면 시점을 돌린다
public class CameraRotateAlt : MonoBehaviour
{
    public float rotateSpeed = 0.2f;

    [HideInInspector]
    public bool isClickinig;

    private Vector3 lastMouse;
    private RaycastHit hit;

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            // The mask 1 << 8 selects layer 8 only; pressing on such an object does not start a
            // drag.
            if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, 1 << 8))
            {
                isClickinig = true;
                lastMouse = Input.mousePosition;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            isClickinig = false;
        }
        if (isClickinig)
        {
            Vector3 delta = Input.mousePosition - lastMouse;
            Vector3 angles = transform.localEulerAngles;
            // Horizontal movement turns yaw and vertical movement turns pitch, e.g. 10 px right at
            // 0.2 adds 2 degrees of yaw; roll stays 0.
            transform.localRotation = Quaternion.Euler(angles.x - delta.y * rotateSpeed, angles.y + delta.x * rotateSpeed, 0);
            // Updated every frame, so delta is always the movement since the previous frame.
            lastMouse = Input.mousePosition;
        }
    }

    public void CameraReset()
    {
        transform.localRotation = Quaternion.identity;
    }
}
