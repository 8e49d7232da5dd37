using UnityEngine;

public class BlockShatf : MonoBehaviour
{
    private Grid grid_script;
    private Drag drag_script;

    private void Start()
    {
        grid_script = GameObject.FindWithTag("GameController").GetComponent<Grid>();
        drag_script = GetComponentInParent<Drag>();
  
    }
    private void Update()
    {
        // Re-evaluated every frame, so the first child is visible only while the grid is on and
        // this block has focus.
        if (grid_script.isGridOn && drag_script.isFocus == true)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }
}
