using UnityEngine;

public class BlockRotate : MonoBehaviour
{
    [HideInInspector]
    public Transform parent;
    [HideInInspector]
    public Transform parent_UD;
    [HideInInspector]
    public Transform parent_RL;
    [HideInInspector]
    public Transform parent_Clock;

    [HideInInspector]
    public GuideLineParent guideLineParent_script;

    [HideInInspector]
    public Transform shaft;
    [HideInInspector]
    public Transform shaft_parent;

    private void Start()
    {
        
        // Relies on a fixed sibling order. Children 1, 2 and 3 of the parent are the up/down,
        // right/left and clockwise pivots, and GetChild throws if fewer exist.
        parent = transform.parent;
        parent_UD = parent.GetChild(1);
        parent_RL = parent.GetChild(2);
        parent_Clock = parent.GetChild(3);
        // The shaft is the second child of this object's first child, and shaft_parent is that
        // first child.
        shaft = transform.GetChild(0).GetChild(1);
        shaft_parent = transform.GetChild(0);

        guideLineParent_script = GetComponentInChildren<GuideLineParent>();
    
    }

    

}
