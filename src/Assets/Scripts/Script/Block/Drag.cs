using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// Only one block at a time carries the "FocusBlock" tag. FocusO takes the tag from the previous
/// holder.
/// </summary>
public class Drag : MonoBehaviour
{
    private Vector3 screenSpace;
    private Vector3 offset;

    public bool isFocus = false;
    [HideInInspector]
    public bool isClickinig;

    private MeshRenderer[] meshRenderers;

    [HideInInspector]
    public Material originalMat;
    [HideInInspector]
    public Material focusMat;

    private RaycastHit hit;

    private bool isFirst = true;

    private CameraRotate cameraRotate_script;
    private CustomGrid customGrid_script;
    private BlockRotaeButton blockRotaeButton_script;
    private ColorSelect colorSelect_script;

    private Rigidbody rid;
    private Collider col;

    void Awake()
    {
        // Prefers a BoxCollider and falls back to a MeshCollider. col stays null if neither
        // exists.
        if (GetComponent<BoxCollider>() != null)
        {
            col = GetComponent<BoxCollider>();
        }
        else
        {
            col = GetComponent<MeshCollider>();
        }

    }
    void Start()
    {

        cameraRotate_script = GameObject.FindWithTag("GameController").GetComponent<CameraRotate>();
        colorSelect_script = GameObject.FindWithTag("GameController").GetComponent<ColorSelect>();
        blockRotaeButton_script = GameObject.FindWithTag("GameController").GetComponent<BlockRotaeButton>();

        customGrid_script = GetComponent<CustomGrid>();

        meshRenderers = GetComponentsInChildren<MeshRenderer>();
        // If FocusO ran before Start, isFirst is already false, and this initial setup is skipped.
        if (isFirst == true)
        {
            rid = GetComponent<Rigidbody>();
            rid.isKinematic = true;
            // The first renderer's material becomes the one that FocusX restores to every
            // renderer.
            originalMat = meshRenderers[0].material;
            for(int i =0; i<meshRenderers.Length;i++)
            {
                meshRenderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
        }
    }

    public void FocusX()
    {
        gameObject.tag = "Block";
        isFocus = false;
        for(int i = 0; i< meshRenderers.Length; i++)
        {
            meshRenderers[i].material = originalMat;
        }
        rid.isKinematic = true;
        col.isTrigger = false;
        for(int i =0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }

    }
    /// <summary>
    /// May run before Start, so the references it needs are fetched here on first use.
    /// </summary>
    public void FocusO()
    {
        if(isFirst == true)
        {
            blockRotaeButton_script = GameObject.FindWithTag("GameController").GetComponent<BlockRotaeButton>();
            colorSelect_script = GameObject.FindWithTag("GameController").GetComponent<ColorSelect>();
            meshRenderers = GetComponentsInChildren<MeshRenderer>();
            originalMat = meshRenderers[0].material;
            rid = GetComponent<Rigidbody>();
            isFirst = false;
        }
        // Strips Unity's " (Instance)" and "(Clone)" suffixes and appends "F". For example, "Red
        // (Instance)" loads "Materials/RedF".
        string oriName = originalMat.name;
        oriName = oriName.Replace(" (Instance)", "");
        oriName = oriName.Replace("(Clone)", "");
        oriName = oriName + "F";

        // The previous focus material copy is destroyed before a new one is instantiated, so
        // repeated focusing keeps a single copy.
        Destroy(focusMat);
        focusMat = Instantiate(Resources.Load("Materials/" + oriName)) as Material;

        // The current holder is unfocused before this block takes the tag. If that holder is this
        // block, FocusX runs and focus is then reapplied.
        if(GameObject.FindWithTag("FocusBlock"))
        {
            GameObject.FindWithTag("FocusBlock").SendMessage("FocusX");
        }
        blockRotaeButton_script.FocusO(this.gameObject);

        gameObject.tag = "FocusBlock";

        isFocus = true;
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].material = focusMat;
        }
        // A non-kinematic body with a trigger collider lets CustomGrid's trigger callbacks report
        // overlaps while the block is dragged.
        rid.isKinematic = false;
        col.isTrigger = true;

        Camera.main.transform.parent.parent.GetComponent<CameraRotateAlt>().isClickinig = false;




        string res = originalMat.name;
        res = res.Replace(" (Instance)", "");
        res = res.Replace("(Clone)", "");
        // Keeps only the text after the first '.'. "Block.Red" gives "Red", and a name with no '.'
        // is kept whole because IndexOf returns -1.
        res = res.Substring(res.IndexOf('.') + 1);
        colorSelect_script.ColorStaters(res);

        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))//마우스 버튼을 누를 때
        {
            if (EventSystem.current.IsPointerOverGameObject() == false)
            {
                // Only layer 8 can be picked, and clicks over UI elements are ignored.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, 1 << 8))//마우스 포지션 방향으로 Ray발사
                {
                    if (hit.collider.gameObject == this.gameObject)
                    {
                        isClickinig = true;
                        FocusO();
                        screenSpace = Camera.main.WorldToScreenPoint(transform.position);
                        // offset keeps the grab point under the cursor at the block's original
                        // screen depth, so the block's centre does not jump to the pointer.
                        offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
                        customGrid_script.isDontGrd = false;
                    }

                }
            }

        }
        if (isClickinig)
        {
            Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);

            Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;

            
            // Left Shift or isCtrl selects the fine 0.5 step; otherwise the step is 2.
            if (Input.GetKey(KeyCode.LeftShift) || blockRotaeButton_script.isCtrl == true)
            {
                customGrid_script.gridSize = 0.5f;
            }
            else
            {
                customGrid_script.gridSize = 2f;
            }

            // Moves only in the plane facing the camera. Top view keeps Y, states 0 and 2 keep Z,
            // and states 1 and 3 keep X.
            if (cameraRotate_script.isCameraRotStateUp == true)
            {
                transform.position = new Vector3(curPosition.x, transform.position.y, curPosition.z);
            }
            else
            {
                switch (cameraRotate_script.cameraRotStateRL)
                {
                   
                    case 0:
                        transform.position = new Vector3(curPosition.x, curPosition.y, transform.position.z);
                        break;
                    case 1:
                        transform.position = new Vector3(transform.position.x, curPosition.y, curPosition.z);
                        break;
                    case 2:
                        transform.position = new Vector3(curPosition.x, curPosition.y, transform.position.z);
                        break;
                    case 3:
                        transform.position = new Vector3(transform.position.x, curPosition.y, curPosition.z);
                        break;
                }
            }
            

        }
        if (Input.GetMouseButtonUp(0))//마우스 드래그가 끝났을 때
        {
            // Snaps only when this block started the drag, so other blocks ignore the release.
            if (isClickinig == true)
            {
                isClickinig = false;//드래그 하고있나? 의 변수를 false

                transform.GetComponent<CustomGrid>().DragEnd();
            }
           
        }

    }
}
