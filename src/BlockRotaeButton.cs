using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button handlers that turn the focused block by rotAngle degrees. The axis and sign come from the
/// camera's state, so a button keeps its on-screen meaning as the view changes. CameraRotate must
/// sit on this same GameObject.
/// </summary>
public class BlockRotaeButton : MonoBehaviour
{
    Transform focusBlock;
    BlockRotate blockrotate_script;
    
    CameraRotate cameraRotate_script;
    CustomGrid customGrid_script;
    GuideLineParent guideLineParent_script;
    public Button[] buttons;

    /// <summary>
    /// Degrees per click. Update rewrites it every frame, so it is 0 until the first Update runs,
    /// and a click before that turns nothing.
    /// </summary>
    int rotAngle;
    public bool isCtrl;
    public Image ctrlBtn;
    private void Start()
    {
        // Fetched only once here. If CameraRotate is missing from this GameObject, every Click
        // handler throws when it reads the camera state.
        cameraRotate_script = GetComponent<CameraRotate>();
      
    }

    private void Update()
    {
        // Left Control or the on-screen toggle gives 45-degree steps, so eight clicks make a full
        // turn. Otherwise steps are 90 degrees, so four clicks make a full turn.
        if (Input.GetKey(KeyCode.LeftControl) || isCtrl)
            rotAngle = 45;
        else
            rotAngle = 90;
    }
    public void ClickCtrl()
    {
        if (isCtrl == true)
        {
            isCtrl = false;
            ctrlBtn.color = Color.white;
        }
        else
        {
            isCtrl = true;
            // The Vector4 converts implicitly to a Color (r=1, g=0.8, b=0.2, a=1), tinting the
            // button while the toggle is on.
            ctrlBtn.color = new Vector4(1, 0.8f, 0.2f,1);
        }

        
    }
    /// <summary>
    /// Must run before any Click handler, because they all use the references cached here and would
    /// throw on null. Calling it again simply retargets them to the new block.
    /// </summary>
    public void FocusO(GameObject focus)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = true;
        }

        focusBlock = focus.transform;
        blockrotate_script = focusBlock.GetComponent<BlockRotate>();
        guideLineParent_script = blockrotate_script.guideLineParent_script;
        // Read from the BlockRotate's own GameObject, which is the focused block itself.
        customGrid_script = blockrotate_script.GetComponent<CustomGrid>();
    }

    /// <summary>
    /// Only disables the buttons. The cached references stay, so a direct call to a Click handler
    /// still acts on the last focused block.
    /// </summary>
    public void FocusX()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = false;
        }

    }
    /// <summary>
    /// Turns the block about the viewing axis, picked by cameraRotStateRL (0–3) and
    /// isCameraRotStateUp. A state outside 0–3 matches no case: it skips the turn but still
    /// restores the shaft and calls RoateEnd.
    /// </summary>
    public void ClickClock()
    {
        // The shaft is held under parent while the block turns, then returned to shaft_parent
        // below. Setting Transform.parent keeps world pose, so only the localPosition reset
        // afterwards moves it.
        blockrotate_script.shaft.parent = blockrotate_script.parent;
        switch (cameraRotate_script.cameraRotStateRL)
        {
            case 0:
                
                // In the level view, states 0 and 2 turn about forward with opposite signs, and
                // states 1 and 3 turn about right with opposite signs.
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    // Pivot pattern: put the block under the pivot, rotate the pivot in its own
                    // space, then move the block back to parent. The parent setter keeps world
                    // pose, so the block keeps the turn. Only after that may the pivot be reset to
                    // identity; resetting first would undo the turn. The reset keeps the next turn
                    // starting from an unrotated pivot.
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.forward * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else {
                    // Viewed from above, clockwise is +rotAngle about up in every state.
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.up * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0); 
                }

                break;
            case 1:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.right * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.up * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
            case 2:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.forward * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.up * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
            case 3:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.right * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.up * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
        }
        // Restoring the parent alone would leave the shaft at its old world position. Zeroing
        // localPosition snaps it to shaft_parent's origin.
        blockrotate_script.shaft.parent = blockrotate_script.shaft_parent;
        blockrotate_script.shaft.localPosition = new Vector3(0,0,0);
        // Called after every click, including when no case matched.
        customGrid_script.RoateEnd();
     
    }

    /// <summary>
    /// Mirror of ClickClock: each case uses the same axis with the opposite sign. At the same
    /// rotAngle, ClickClock followed by ClickUnClock restores the starting orientation.
    /// </summary>
    public void ClickUnClock()
    {
        blockrotate_script.shaft.parent = blockrotate_script.parent;
        switch (cameraRotate_script.cameraRotStateRL)
        {
            case 0:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.forward * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.up * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
            case 1:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.right * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.up * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
            case 2:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.forward * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.up * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
            case 3:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.right * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_Clock;
                    blockrotate_script.parent_Clock.Rotate(Vector3.up * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_Clock.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
        }
        blockrotate_script.shaft.parent = blockrotate_script.shaft_parent;
        blockrotate_script.shaft.localPosition = new Vector3(0, 0, 0);
        customGrid_script.RoateEnd();
    }

    /// <summary>
    /// In the level view every state turns +rotAngle about up through the parent_RL pivot. Viewed
    /// from above, the axis alternates between forward (states 0 and 2) and right (states 1 and 3),
    /// with signs flipped between opposite states.
    /// </summary>
    public void ClickLeft()
    {
        blockrotate_script.shaft.parent = blockrotate_script.parent;
        switch (cameraRotate_script.cameraRotStateRL)
        {
            case 0:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    // The same reparent, rotate, reparent and reset order as in ClickClock applies
                    // to every pivot in this file.
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.up * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.forward * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
            case 1:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.up * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.right * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
            case 2:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.up * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.forward * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
            case 3:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.up * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.right * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
        }
        blockrotate_script.shaft.parent = blockrotate_script.shaft_parent;
        blockrotate_script.shaft.localPosition = new Vector3(0, 0, 0);
        customGrid_script.RoateEnd();
    }

    /// <summary>
    /// Each case is the exact negation of the matching case in ClickLeft, so Left then Right at the
    /// same rotAngle cancel out.
    /// </summary>
    public void ClickRight()
    {
        blockrotate_script.shaft.parent = blockrotate_script.parent;
        switch (cameraRotate_script.cameraRotStateRL)
        {
            case 0:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.up * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.forward * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
            case 1:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.up * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.right * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
            case 2:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.up * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.forward * rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
            case 3:
                if (!cameraRotate_script.isCameraRotStateUp)
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.up * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    focusBlock.parent = blockrotate_script.parent_RL;
                    blockrotate_script.parent_RL.Rotate(Vector3.right * -rotAngle);
                    focusBlock.parent = blockrotate_script.parent;
                    blockrotate_script.parent_RL.localRotation = Quaternion.Euler(0, 0, 0);
                }

                break;
        }

        blockrotate_script.shaft.parent = blockrotate_script.shaft_parent;
        blockrotate_script.shaft.localPosition = new Vector3(0, 0, 0);
        customGrid_script.RoateEnd();
    }

    /// <summary>
    /// Ignores isCameraRotStateUp and always uses the parent_UD pivot. States 0 and 2 turn about
    /// right, states 1 and 3 about forward, each opposite pair with opposite signs. For example,
    /// state 0 with 90-degree steps gives +90 about right, and state 2 gives -90.
    /// </summary>
    public void ClickUp()
    {
        blockrotate_script.shaft.parent = blockrotate_script.parent;
        switch (cameraRotate_script.cameraRotStateRL)
        {
            case 0:
                focusBlock.parent = blockrotate_script.parent_UD;
                blockrotate_script.parent_UD.Rotate(Vector3.right * rotAngle);
                focusBlock.parent = blockrotate_script.parent;
                blockrotate_script.parent_UD.localRotation = Quaternion.Euler(0, 0, 0);
                break;
            case 1:
                focusBlock.parent = blockrotate_script.parent_UD;
                blockrotate_script.parent_UD.Rotate(Vector3.forward * rotAngle);
                focusBlock.parent = blockrotate_script.parent;
                blockrotate_script.parent_UD.localRotation = Quaternion.Euler(0, 0, 0);
                break;
            case 2:
                focusBlock.parent = blockrotate_script.parent_UD;
                blockrotate_script.parent_UD.Rotate(Vector3.right * -rotAngle);
                focusBlock.parent = blockrotate_script.parent;
                blockrotate_script.parent_UD.localRotation = Quaternion.Euler(0, 0, 0);
                break;
            case 3:
                focusBlock.parent = blockrotate_script.parent_UD;
                blockrotate_script.parent_UD.Rotate(Vector3.forward * -rotAngle);
                focusBlock.parent = blockrotate_script.parent;
                blockrotate_script.parent_UD.localRotation = Quaternion.Euler(0, 0, 0);
                break;
        }
        blockrotate_script.shaft.parent = blockrotate_script.shaft_parent;
        blockrotate_script.shaft.localPosition = new Vector3(0, 0, 0);
        customGrid_script.RoateEnd();

    }

    /// <summary>
    /// Each case negates the matching case in ClickUp, so Up then Down at the same rotAngle cancel
    /// out.
    /// </summary>
    public void ClickDown()
    {
        blockrotate_script.shaft.parent = blockrotate_script.parent;
        switch (cameraRotate_script.cameraRotStateRL)
        {
            case 0:
                focusBlock.parent = blockrotate_script.parent_UD;
                blockrotate_script.parent_UD.Rotate(Vector3.right * -rotAngle);
                focusBlock.parent = blockrotate_script.parent;
                blockrotate_script.parent_UD.localRotation = Quaternion.Euler(0, 0, 0);
                break;
            case 1:
                focusBlock.parent = blockrotate_script.parent_UD;
                blockrotate_script.parent_UD.Rotate(Vector3.forward * -rotAngle);
                focusBlock.parent = blockrotate_script.parent;
                blockrotate_script.parent_UD.localRotation = Quaternion.Euler(0, 0, 0);
                break;
            case 2:
                focusBlock.parent = blockrotate_script.parent_UD;
                blockrotate_script.parent_UD.Rotate(Vector3.right * rotAngle);
                focusBlock.parent = blockrotate_script.parent;
                blockrotate_script.parent_UD.localRotation = Quaternion.Euler(0, 0, 0);
                break;
            case 3:
                focusBlock.parent = blockrotate_script.parent_UD;
                blockrotate_script.parent_UD.Rotate(Vector3.forward * rotAngle);
                focusBlock.parent = blockrotate_script.parent;
                blockrotate_script.parent_UD.localRotation = Quaternion.Euler(0, 0, 0);
                break;
        }
        blockrotate_script.shaft.parent = blockrotate_script.shaft_parent;
        blockrotate_script.shaft.localPosition = new Vector3(0, 0, 0);
        customGrid_script.RoateEnd();
    }
}
