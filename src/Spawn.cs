using UnityEngine;
using UnityEngine.UI;

public class Spawn : MonoBehaviour
{

    public Image image_X;
    public Image image_Y;
    public Image image_Z;

    public Transform shadowLight;

    Create createScript;

    Transform focus;

    // Start is called before the first frame update
    void Start()
    {
        createScript = GetComponent<Create>();
        // (1, 0.8, 0.196, 1) is the highlight colour. Only Y is highlighted at start, and
        // spawnPoint is not set here.
        image_Y.color = new Vector4(255f / 255f, 204f / 255f, 50f / 255f, 255 / 255f);
    }

    // Update is called once per frame
    void Update()
    {
        // The tag lookup runs every frame, twice when a block is focused.
        if(GameObject.FindGameObjectWithTag("FocusBlock"))
        {
            focus = GameObject.FindGameObjectWithTag("FocusBlock").transform;
            // Compares references to pick which spawn point is active.
            if (createScript.spawnPoint == createScript.spawnPoint_X)
            {
               
                if(focus.position.x > 0)
                {
                    shadowLight.eulerAngles = new Vector3(90, 0, 0);
                }
                else
                {
                    shadowLight.eulerAngles = new Vector3(90, 0, 0);
                }
            }
            else if (createScript.spawnPoint == createScript.spawnPoint_Y)
            {

                shadowLight.eulerAngles = new Vector3(90, 0, 0);
            }
            else
            {

                if (focus.position.z > 0)
                {
                    shadowLight.eulerAngles = new Vector3(90, 0, 0);
                }
                else
                {
                    shadowLight.eulerAngles = new Vector3(90, 0, 0);
                }
            }
        }
        
    }


    /// <summary>
    /// Each Click selects one axis, highlights its icon and resets the other two to white, so
    /// exactly one icon stays highlighted.
    /// </summary>
    public void ClickX()
    {
        createScript.spawnPoint = createScript.spawnPoint_X;
        image_X.color = new Vector4(255f / 255f, 204f / 255f, 50f / 255f, 255 / 255f);
        image_Y.color = Color.white;
        image_Z.color = Color.white;
    }

    public void ClickY()
    {
        createScript.spawnPoint = createScript.spawnPoint_Y;
        image_Y.color = new Vector4(255f / 255f, 204f / 255f, 50f / 255f, 255 / 255f);
        image_X.color = Color.white;
        image_Z.color = Color.white;
    }

    public void ClickZ()
    {
        createScript.spawnPoint = createScript.spawnPoint_Z;
        image_Z.color = new Vector4(255f / 255f, 204f / 255f, 50f / 255f, 255 / 255f);
        image_X.color = Color.white;
        image_Y.color = Color.white;
    }
}
