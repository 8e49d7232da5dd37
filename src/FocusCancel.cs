using UnityEngine;
using UnityEngine.EventSystems;

public class FocusCancel : MonoBehaviour
{

    RaycastHit hit;

    BlockRotaeButton blockRotaeButton_script;

    // Start is called before the first frame update
    void Start()
    {
        blockRotaeButton_script = GameObject.FindWithTag("GameController").GetComponent<BlockRotaeButton>();

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks over UI are ignored, so pressing a button never drops the current focus.
            if(!EventSystem.current.IsPointerOverGameObject())
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue))
                {
                    // A hit on a collider whose tag contains "Block" keeps focus. Any other hit,
                    // or a miss in the else branch, clears it on both the focused block and the
                    // rotate-button script.
                    if (!hit.collider.tag.Contains("Block"))
                    {

                        // FindWithTag yields null when nothing is focused, so no message is sent
                        // then.
                        if (GameObject.FindWithTag("FocusBlock"))
                        {
                            GameObject.FindWithTag("FocusBlock").SendMessage("FocusX");

                            blockRotaeButton_script.FocusX();
                        }

                    }

                }
                else
                {
                    if (GameObject.FindWithTag("FocusBlock"))
                    {
                        GameObject.FindWithTag("FocusBlock").SendMessage("FocusX");

                        blockRotaeButton_script.FocusX();
                    }
                }
            }
           
        }
    }
}
