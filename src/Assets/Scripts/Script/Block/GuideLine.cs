using UnityEngine;

/// <summary>
/// One of six guide cubes. While its block is dragged with the grid on, it stretches to the nearest
/// layer 9 surface along its own axis and puts the plane at the hit point.
/// </summary>
public class GuideLine : MonoBehaviour
{
    private Drag drag_script;
    private Grid grid_script;

    private int guideState;

    private RaycastHit hit;

    private Transform plane;

    void Start()
    {
        drag_script = transform.GetComponentInParent<Drag>();
        grid_script = GameObject.FindWithTag("GameController").GetComponent<Grid>();
        plane = transform.GetChild(1);


        // The direction is chosen by the GameObject name. Any other name leaves guideState at 0,
        // so the cube acts as "Up".
        switch (name)
        {
            case "GuideCube(Up)":
                guideState = 0;
                break;
            case "GuideCube(Down)":
                guideState = 1;
                break;
            case "GuideCube(Right)":
                guideState = 2;
                break;
            case "GuideCube(Left)":
                guideState = 3;
                break;
            case "GuideCube(Front)":
                guideState = 4;
                break;
            case "GuideCube(Back)":
                guideState = 5;
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (drag_script.isClickinig == true && (grid_script.isGridOn == true))
        {
            switch (guideState)
            {
                case 0:
                    // Only the scale component on the ray's axis is set to hit.distance; the other
                    // two keep their values.
                    if (Physics.Raycast(transform.position, transform.up, out hit, float.MaxValue, 1 << 9))
                    {
                        transform.GetChild(0).gameObject.SetActive(true);
                        transform.localScale = new Vector3(transform.localScale.x, hit.distance, transform.localScale.z);
                        if(grid_script.isGridOn == true)
                        {
                            plane.gameObject.SetActive(true);
                            plane.position = hit.point;
                        }
                        else
                        {
                            plane.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // With no hit, both the line and the plane are hidden, so no guide from an
                        // earlier frame stays visible.
                        transform.GetChild(0).gameObject.SetActive(false);
                        plane.gameObject.SetActive(false);
                    }
                    break;
                case 1:
                    // Down, Left and Back cast along the negated local axes of Up, Right and
                    // Front.
                    if (Physics.Raycast(transform.position, -transform.up, out hit, float.MaxValue, 1 << 9))
                    {
                        Debug.DrawRay(transform.position, -transform.up * hit.distance, Color.blue);
                        transform.GetChild(0).gameObject.SetActive(true);
                        transform.localScale = new Vector3(transform.localScale.x, hit.distance, transform.localScale.z);
                        if (grid_script.isGridOn == true)
                        {
                            plane.gameObject.SetActive(true);
                            plane.position = hit.point;
                        }
                        else
                        {
                            plane.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        transform.GetChild(0).gameObject.SetActive(false);
                        plane.gameObject.SetActive(false);
                    }
                    break;
                case 2:
                    if (Physics.Raycast(transform.position, transform.right, out hit, float.MaxValue, 1 << 9))
                    {
                        transform.GetChild(0).gameObject.SetActive(true);
                        transform.localScale = new Vector3(hit.distance, transform.localScale.y, transform.localScale.z);
                        if (grid_script.isGridOn == true)
                        {
                            plane.gameObject.SetActive(true);
                            plane.position = hit.point;
                        }
                        else
                        {
                            plane.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        transform.GetChild(0).gameObject.SetActive(false);
                        plane.gameObject.SetActive(false);
                    }
                    break;
                case 3:
                    if (Physics.Raycast(transform.position, -transform.right, out hit, float.MaxValue, 1 << 9))
                    {
                        transform.GetChild(0).gameObject.SetActive(true);
                        transform.localScale = new Vector3(hit.distance, transform.localScale.y, transform.localScale.z);
                        if (grid_script.isGridOn == true)
                        {
                            plane.gameObject.SetActive(true);
                            plane.position = hit.point;
                        }
                        else
                        {
                            plane.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        transform.GetChild(0).gameObject.SetActive(false);
                        plane.gameObject.SetActive(false);
                    }
                    break;
                case 4:
                    if (Physics.Raycast(transform.position, transform.forward, out hit, float.MaxValue, 1 << 9))
                    {
                        transform.GetChild(0).gameObject.SetActive(true);
                        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, hit.distance);
                        if(grid_script.isGridOn == true)
                        {
                            plane.gameObject.SetActive(true);
                            plane.position = hit.point;
                        }
                        else
                        {
                            plane.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        transform.GetChild(0).gameObject.SetActive(false);
                        plane.gameObject.SetActive(false);
                    }
                    break;
                case 5:
                    if (Physics.Raycast(transform.position, -transform.forward, out hit, float.MaxValue, 1 << 9))
                    {
                        transform.GetChild(0).gameObject.SetActive(true);
                        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, hit.distance);
                        if (grid_script.isGridOn == true)
                        {
                            plane.gameObject.SetActive(true);
                            plane.position = hit.point;
                        }
                        else
                        {
                            plane.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        transform.GetChild(0).gameObject.SetActive(false);
                        plane.gameObject.SetActive(false);
                    }
                    break;
            }
        }
        else
        {
            // Every guide is hidden each frame unless a grid-on drag is in progress.
            transform.GetChild(0).gameObject.SetActive(false);
            plane.gameObject.SetActive(false);
            
        }
    }
}
