using UnityEngine;

public class BlockScale : MonoBehaviour
{
    public static BlockScale BSC;
    public GameObject focusBlock;
    public BoxCollider focusCol;
    public GameObject deformBlock;
    public Transform blocks_parent;
    public string parname;
    public int dx, dz;
    public bool isDraw, isDaeching;
    GameObject dupObject2;

    private void Start()
    {
        BSC = this;
        this.dx = 0;
        this.dz = 0;
        this.isDraw = false;
        this.isDaeching = false;        
    }
    /// <summary>
    /// Cuts the last length characters rather than keeping them: ("Cuboid_222(Clone)", 7) gives
    /// "Cuboid_222". A shorter text gives "".
    /// </summary>
    public string SubstringRight(string text, int length)
    {
        if (text.Length < length)
            length = text.Length;
        return text.Substring(0, text.Length - length);
    }
    public void draw3(float tx, float tz)
    {

        if (blocks_parent.childCount == 0)
        {
            deformBlock = Instantiate(Resources.Load("Block/" + "Cuboid_222"), blocks_parent) as GameObject;
        }

        Debug.Log("tx=" + tx.ToString());
        Debug.Log("tz=" + tz.ToString());
             
    }
    public void draw2(float tx, float tz)
    {
        // The focus block's name without its last seven characters names its prefab under
        // Resources/Block.
        parname = SubstringRight(focusBlock.name, 7);

        // At most 700 blocks are allowed under blocks_parent.
        if (blocks_parent.childCount < 700)
        {
            GameObject newObject = Instantiate(Resources.Load("Block/" + parname), blocks_parent) as GameObject;

            if(isDaeching == true)
              {
                 dupObject2 = Instantiate(Resources.Load("Block/" + parname), blocks_parent) as GameObject;
                 // The copy is mirrored across x = -1: tx 3 puts it at -5, at the same height and
                 // z.
                 dupObject2.transform.localPosition = new Vector3(-tx - 2f, focusBlock.transform.parent.localPosition.y, tz);
                 dupObject2.transform.GetChild(0).localRotation = focusBlock.transform.localRotation;
              }



            newObject.transform.localPosition = new Vector3(tx, focusBlock.transform.parent.localPosition.y, tz);
            Debug.Log("tx=" + tx.ToString()+ "tz=" + tz.ToString());
            newObject.transform.GetChild(0).localRotation = focusBlock.transform.localRotation;

            // " (Instance)" must go before the spaces are removed, or "(Instance)" would stay in
            // the name.
            string matname = focusBlock.GetComponent<Drag>().originalMat.name.Replace(" (Instance)", "");
            matname = matname.Replace(" ", "");
            matname = matname.Replace("(Clone)", "");


            Material mat = Instantiate(Resources.Load("Materials/" + matname) as Material);
            newObject.GetComponentInChildren<MeshRenderer>().material = mat;

            // The mirrored copy shares the one material instance.
            if (isDaeching == true)
                dupObject2.GetComponentInChildren<MeshRenderer>().material = mat;

        }
        else { 
            Save.SA.PopupMessage("블록 개수를 초과하였습니다 ( 700개 )");
        Debug.Log("over block ");
        }
    }
    public void draw()
    {
        // At the cap the pending offset is dropped too.
        if (blocks_parent.childCount >= 700)
        {
            Save.SA.PopupMessage("블록 개수를 초과하였습니다 ( 700개 )");
            this.dx = 0;
            this.dz = 0;
            return;
        }
        parname = SubstringRight(focusBlock.name, 7);

        GameObject newObject = Instantiate(Resources.Load("Block/" + parname), blocks_parent) as GameObject;
        // The offset is taken from the focus block's parent, in the 2-unit steps Update adds.
        newObject.transform.localPosition = focusBlock.transform.parent.localPosition + new Vector3(dx, 0, dz);
        newObject.transform.GetChild(0).localRotation = focusBlock.transform.localRotation;

        string matname = focusBlock.GetComponent<Drag>().originalMat.name.Replace(" (Instance)", "");
        matname = matname.Replace(" ", "");
        matname = matname.Replace("(Clone)", "");


        Material mat = Instantiate(Resources.Load("Materials/" + matname) as Material);
        newObject.GetComponentInChildren<MeshRenderer>().material = mat;

        newObject.GetComponentInChildren<Drag>().FocusO();

        
        // Offsets reset after each draw, so the next step starts from zero.
        this.dx = 0;
        this.dz = 0;

    }

    void Update()
    {



        if (GameObject.FindWithTag("FocusBlock"))
        {
            focusBlock = GameObject.FindWithTag("FocusBlock");
            focusCol = focusBlock.GetComponent<BoxCollider>();

            // Only one branch acts in a frame. Either order works: X pressed while LeftControl is
            // held, or LeftControl pressed while X is held.
            if ((Input.GetKeyDown(KeyCode.X) && Input.GetKey(KeyCode.LeftControl)) || Input.GetKeyDown(KeyCode.LeftControl) && Input.GetKey(KeyCode.X))
            {
                // Adds the scale to itself, doubling it: (1,1,1) becomes (2,2,2).
                GetComponent<BlockScale>().focusBlock.transform.GetChild(0).GetChild(0).localScale += GetComponent<BlockScale>().focusBlock.transform.GetChild(0).GetChild(0).localScale;
            }
            else if ((Input.GetKeyDown(KeyCode.W) && Input.GetKey(KeyCode.RightShift)) || Input.GetKeyDown(KeyCode.RightShift) && Input.GetKey(KeyCode.W))
            {
                this.dx += 0;
                // With drawing off the offsets keep adding up, and the next draw uses the sum. W,
                // W, then Space and D place a block at (2, 0, 4) from the focus.
                this.dz += 2;


                if (this.isDraw)
                    this.draw();
          
                  
            }
            else if ((Input.GetKeyDown(KeyCode.A) && Input.GetKey(KeyCode.RightShift)) || Input.GetKeyDown(KeyCode.RightShift) && Input.GetKey(KeyCode.A))
            {

                this.dx += -2;
                this.dz += 0;

                if (this.isDraw)
                    this.draw();


            }
            else if ((Input.GetKeyDown(KeyCode.D) && Input.GetKey(KeyCode.RightShift)) || Input.GetKeyDown(KeyCode.RightShift) && Input.GetKey(KeyCode.D))
            {
 
                this.dx += 2;
                this.dz += 0;


                if (this.isDraw)
                    this.draw();



            }
            else if ((Input.GetKeyDown(KeyCode.S) && Input.GetKey(KeyCode.RightShift)) || Input.GetKeyDown(KeyCode.RightShift) && Input.GetKey(KeyCode.S))
            {


                this.dx += 0;
                this.dz += -2;

                if (this.isDraw)
                    this.draw();

            }
            else if (Input.GetKeyDown(KeyCode.Space))
            {
                this.isDraw = !this.isDraw;
            }
            else if (Input.GetKeyDown(KeyCode.I))
            {
                this.isDaeching = !this.isDaeching;
            }

        }
    }

}
