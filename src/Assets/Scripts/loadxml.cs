using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using System.Xml;
using System.Globalization;

using UnityEngine.UI;

/// <summary>
/// Builds block layouts from XML for the 3x3 cells around the player, under scene objects named
/// "WX{x}WZ{z}".
/// </summary>
public class loadxml : MonoBehaviour
{
    public static loadxml instance;

    public GameObject dbmanager;
    public int timei;
    public int timej;
    public Transform blocks_parent;
    int seqN;
    public int wx;
    public int wz;

    public Text WXT;
    public Text WZT;
    public Text itemnameTXT;
    public Text ownernameTXT;
    public Text logedEmail;
    public string folderName;
    public string FName;


    GameObject folderObjectWX;
    GameObject folderObjectWZ;

    int nBlocks = 100;

    public XmlDocument xmlDoc;


    void Start()
    {
        // instance is only set here, so other scripts reading it before this Start runs get null.
        instance = this;
        FName = "user@mail.example00000007f-sample.xml";
        xmlDoc = new XmlDocument();


    }

    // Update is called once per frame
    void Update()
    {
        // The player cell is copied every frame, even in Firebase mode, so loadObject always works
        // from the current cell.
        wx = IOcontrol.IO.wx;
        wz = IOcontrol.IO.wz;
        if (ToggleSwitch.isFirebase)
        {
            return;
        }

        // timei counts frames. timej starts at 0, so LoadStart first runs at frame 5 and then
        // every 5 frames through frame 1800, which makes 360 passes.
        timei += 1;
        if (timei <= 1800 && Mathf.Abs(timei - timej) >= 5)
        {
            timej = timei;


           LoadStart();



        }

    }

    /// <summary>
    /// Row i=0 is wz+1 and row 2 is wz-1. Column j=0 is wx-1. A pay value of -1 marks a private
    /// cell: it loads only for the matching email. For someone else's private centre cell, only the
    /// labels are filled.
    /// </summary>
    public void LoadStart()
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {

                Debug.Log("WorldDataManager.instance.datas[i, j].Email =" + WorldDataManager.instance.datas[i, j].email);
                Debug.Log("logedEmail=" + logedEmail.text);

                if (WorldDataManager.instance.datas[i, j].pay == -1)
                {
                    if (logedEmail.text == WorldDataManager.instance.datas[i, j].email)
                    {
                        
                        loadObject(i, j);

                    }
                    else if (i == 1 && j == 1)
                    {
                        itemnameTXT.text = "Itemname: 비공개 item";
                        ownernameTXT.text = "Owner:" + WorldDataManager.instance.datas[i, j].item_owner;
                    }
                }
                else
                {
                    loadObject(i, j);
                }

            }
        }
    }

   
    /// <summary>
    /// Maps (i,j) to the cell offset dx=j-1, dz=1-i, so (0,0) is WX(wx-1)WZ(wz+1). Each branch
    /// needs the cell folder to exist and to have no "displayed" marker, so repeated passes do not
    /// rebuild it. Finding "...url" requires that object, or GetComponent is called on null. The
    /// existence check uses the player-relative name, while display uses the record's own
    /// coordinates.
    /// </summary>
    public void loadObject(int i, int j)
    {
 
            if (i == 0 && j == 0)
            {
                seqN = 0;
                if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz + 1).ToString()) != null)
                {


                    if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz + 1).ToString() + "displayed") == null)
                    {


                        TMP_Text s = GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz + 1).ToString() + "url").GetComponent<TMP_Text>();

                        displayObject((WorldDataManager.instance.datas[0, 0].coordinate_x), (WorldDataManager.instance.datas[0, 0].coordinate_z), WorldDataManager.instance.datas[0, 0].item_url);

                    }

                }
            }
            else if (i == 0 && j == 1)
            {
                seqN = 1;
                if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz + 1).ToString()) != null)
                {
                    if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz + 1).ToString() + "displayed") == null)
                    {

                        TMP_Text s = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz + 1).ToString() + "url").GetComponent<TMP_Text>();

                        displayObject((WorldDataManager.instance.datas[0, 1].coordinate_x), (WorldDataManager.instance.datas[0, 1].coordinate_z), WorldDataManager.instance.datas[0, 1].item_url);

                    }
                }
            }
            else if (i == 0 && j == 2)
            {
                seqN = 2;
                if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz + 1).ToString()) != null)
                {
                    if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz + 1).ToString() + "displayed") == null)
                    {


                        TMP_Text s = GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz + 1).ToString() + "url").GetComponent<TMP_Text>();


                        displayObject((WorldDataManager.instance.datas[0, 2].coordinate_x), (WorldDataManager.instance.datas[0, 2].coordinate_z), WorldDataManager.instance.datas[0, 2].item_url);

                    }

                }


            }
            else if (i == 1 && j == 0)
            {
                seqN = 3;
                if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz).ToString()) != null)
                {
                    if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz).ToString() + "displayed") == null)
                    {



                        TMP_Text s = GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz).ToString() + "url").GetComponent<TMP_Text>();


                        displayObject((WorldDataManager.instance.datas[1, 0].coordinate_x), (WorldDataManager.instance.datas[1, 0].coordinate_z), WorldDataManager.instance.datas[1, 0].item_url);

                    }
                }

            }
            else if (i == 1 && j == 1)
            {
                // Centre cell: once displayed, the labels come from its "itemname" and "username"
                // children. If the folder is missing, the labels show null.
                seqN = 4;
                if (GameObject.Find("WX" + IOcontrol.IO.wx.ToString() + "WZ" + IOcontrol.IO.wz.ToString()) != null)
                {
                    if (GameObject.Find("WX" + IOcontrol.IO.wx.ToString() + "WZ" + IOcontrol.IO.wz.ToString() + "displayed") != null)
                    {


                        TMP_Text s = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz).ToString() + "itemname").GetComponent<TMP_Text>();
                        itemnameTXT.text = "Itemname:" + s.text;

                        TMP_Text n = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz).ToString() + "username").GetComponent<TMP_Text>();
                        ownernameTXT.text = "Owner:" + n.text;
                    }
                    else
                    {
                        TMP_Text s = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz).ToString() + "url").GetComponent<TMP_Text>();
                        displayObject((WorldDataManager.instance.datas[1, 1].coordinate_x), (WorldDataManager.instance.datas[1, 1].coordinate_z), WorldDataManager.instance.datas[1, 1].item_url);

                    }


                }
                else
                {

                    itemnameTXT.text = "Itemname: null";
                    ownernameTXT.text = "Owner: null";
                }


            }
            else if (i == 1 && j == 2)
            {
                seqN = 5;
                if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz).ToString()) != null)
                {
                    if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz).ToString() + "displayed") == null)
                    {




                        TMP_Text s = GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz).ToString() + "url").GetComponent<TMP_Text>();


                        displayObject((WorldDataManager.instance.datas[1, 2].coordinate_x), (WorldDataManager.instance.datas[1, 2].coordinate_z), WorldDataManager.instance.datas[1, 2].item_url);

                    }
                }

            }
            else if (i == 2 && j == 0)
            {
                seqN = 6;
                if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz - 1).ToString()) != null)
                {
                    if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz - 1).ToString() + "displayed") == null)
                    {




                        TMP_Text s = GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz - 1).ToString() + "url").GetComponent<TMP_Text>();


                        displayObject((WorldDataManager.instance.datas[2, 0].coordinate_x), (WorldDataManager.instance.datas[2, 0].coordinate_z), WorldDataManager.instance.datas[2, 0].item_url);

                    }
                }

            }
            else if (i == 2 && j == 1)
            {
                seqN = 7;
                if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz - 1).ToString()) != null)
                {
                    if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz - 1).ToString() + "displayed") == null)
                    {
                        TMP_Text s = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz - 1).ToString() + "url").GetComponent<TMP_Text>();


                        displayObject((WorldDataManager.instance.datas[2, 1].coordinate_x), (WorldDataManager.instance.datas[2, 1].coordinate_z), WorldDataManager.instance.datas[2, 1].item_url);


                    }
                }

            }
            else if (i == 2 && j == 2)
            {
                seqN = 8;
                if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz - 1).ToString()) != null)
                {
                    if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz - 1).ToString() + "displayed") == null)
                    {

                        TMP_Text s = GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz - 1).ToString() + "url").GetComponent<TMP_Text>();


                        displayObject((WorldDataManager.instance.datas[2, 2].coordinate_x), (WorldDataManager.instance.datas[2, 2].coordinate_z), WorldDataManager.instance.datas[2, 2].item_url);

                    }

                }



           
        }
    }
 


    /// <summary>
    /// The "WX{x}" column object must exist before the cell is looked up.
    /// </summary>
    public void displayObject(int wx, int wz, string turl)
    {
        if (GameObject.Find("WX" + wx.ToString()) != null)
        {
            if (GameObject.Find("WX" + wx.ToString() + "WZ" + wz.ToString()) != null)
            {


                if (GameObject.Find("WX" + wx.ToString() + "WZ" + wz.ToString() + "displayed") == null)
                {
                    folderObjectWZ = GameObject.Find("WX" + wx.ToString() + "WZ" + wz.ToString());

                    // The coroutine runs synchronously up to its first yield and creates the
                    // "displayed" marker before then, so the next pass skips this cell.
                    StartCoroutine(xmlLoadCtrl(wx, wz, turl, folderObjectWZ));
                }
            }
        }
    }

    public IEnumerator xmlLoadCtrl(int wx, int wz, string blockText, GameObject folderObject)
    {
        XmlDocument insideXml = new XmlDocument();

        // There is no break, so if several entries share the URL, the last one wins.
        for (int i = 0; i < XmlUploadScript.instance.myfiles.Count; i++)
        {
            if (blockText == XmlUploadScript.instance.myfiles[i].item_url)
            {
                insideXml = XmlUploadScript.instance.myfiles[i].xml;

                Debug.Log("displayedxmlDocwxwz=" + wx + "," + wz);
                Debug.Log("displayedxmlitemURL=" + XmlUploadScript.instance.myfiles[i].item_url);

            }
        }

        // insideXml starts as an empty document, so it is null only when a matched entry's xml is
        // null. An unmatched URL is caught by the BlockInfo check instead.
        if (insideXml == null)
        {
            Debug.Log("NOT found in myfiles displayed data[1,1]url=" + WorldDataManager.instance.datas[1, 1].item_url);
            yield break;
        }

        XmlNode nodeParent = insideXml.SelectSingleNode("BlockInfo");
        if (nodeParent == null)
        {

            yield break;
        }

        //duplicated
        if (folderObject.GetComponent<MeshCombiner>() != null)
        {
            yield break;
        }


        MonoBehaviour.print("display run " + folderObject.name);
        GameObject nameObject = Instantiate(Resources.Load("Block/nameObject"), folderObject.transform) as GameObject;
        // The marker sits at the cell offset: for cell (1,2) it is placed at (108, 0, 497).
        nameObject.transform.localPosition = new Vector3((wx * 200) - 92, 0, (wz * 200) + 97);
        nameObject.name = "WX" + wx.ToString() + "WZ" + wz.ToString() + "displayed";


        Dictionary<string, GameObject> blockCache = new Dictionary<string, GameObject>();
        Dictionary<string, Material> colorCache = new Dictionary<string, Material>();

        // If the player changes cell mid-build, the open group and the marker are destroyed. That
        // lets a later pass resume this cell from the groups already combined.
        int originalWX = IOcontrol.IO.wx;
        int originalWZ = IOcontrol.IO.wz;

        GameObject meshFolderObject = null;
        // Children beyond the first four, the marker included, are taken as finished groups of
        // nBlocks each. Six children resume at block 200.
        int nCreatedBlocks = (folderObject.transform.childCount - 4) * this.nBlocks;
        for (int i = nCreatedBlocks; i < nodeParent.ChildNodes.Count; i++)
        {
            if (originalWX != IOcontrol.IO.wx || originalWZ != IOcontrol.IO.wz)
            {
                if (meshFolderObject != null)
                {
                    Destroy(meshFolderObject);
                }
                Destroy(nameObject);
                blockCache.Clear();
                colorCache.Clear();
                yield break;
            }

            // Every nBlocks blocks, the current group is combined, its children are removed, and
            // the build waits a frame. nCreatedBlocks is a multiple of nBlocks, so with nBlocks >
            // 1 a group always exists before the first combine.
            int blocksCreated = i + 1;
            if (blocksCreated % this.nBlocks == 0)
            {
                var meshcombiner = meshFolderObject.AddComponent<MeshCombiner>();
                meshcombiner.CreateMultiMaterialMesh = true;
                meshcombiner.DestroyCombinedChildren = true;
                meshcombiner.CombineMeshes(false);
                // Destroy is deferred to the end of the frame, so indexing children while
                // destroying stays valid.
                for (int j = 0; j < meshFolderObject.transform.childCount; j++)
                {
                    Destroy(meshFolderObject.transform.GetChild(j).gameObject);
                }
                yield return null;
            }
            // A new group opens at the start and right after each combine. It is named by the
            // count so far: block 100 opens "Blocks1".
            if (i == nCreatedBlocks || blocksCreated % this.nBlocks == 0)
            {
                string meshfoldername = "Blocks" + (blocksCreated / this.nBlocks).ToString();
                //그룹화 블록 생성.
                meshFolderObject = new GameObject(meshfoldername);
                meshFolderObject.transform.parent = folderObject.transform;
            }

            // Blocks are looked up as Block0, Block1, … up to the child count, so the XML must
            // number them contiguously from 0.
            XmlNode nodeInside = insideXml.SelectSingleNode("BlockInfo/Block" + i);
            // Unity's "(Clone)" and "(Instance)" suffixes and the spaces are stripped so names
            // match asset files: "Stone (Instance)" becomes "Stone".
            string blockName = nodeInside.SelectSingleNode("Name").InnerText.Replace("(Clone)", "");
            string colorName = nodeInside.SelectSingleNode("Color").InnerText.Replace("(Instance)", "");
            colorName = colorName.Replace(" ", "");
            colorName = colorName.Replace("(Clone)", "");

            // InvariantCulture makes "1.5" parse the same under any device locale. Cells are 200
            // units wide, so local x 3.5 in cell wx=2 becomes 403.5.
            float px = float.Parse(nodeInside.SelectSingleNode("Position_X").InnerText, CultureInfo.InvariantCulture) + (wx * 200);
            float py = float.Parse(nodeInside.SelectSingleNode("Position_Y").InnerText, CultureInfo.InvariantCulture);
            float pz = float.Parse(nodeInside.SelectSingleNode("Position_Z").InnerText, CultureInfo.InvariantCulture) + (wz * 200);

            float rx = float.Parse(nodeInside.SelectSingleNode("Rotation_X").InnerText, CultureInfo.InvariantCulture);
            float ry = float.Parse(nodeInside.SelectSingleNode("Rotation_Y").InnerText, CultureInfo.InvariantCulture);
            float rz = float.Parse(nodeInside.SelectSingleNode("Rotation_Z").InnerText, CultureInfo.InvariantCulture);


            GameObject prefabObject = null;
            // Assets are cached per build, and a missing asset is cached as null.
            if (!blockCache.TryGetValue(blockName, out prefabObject))
            {
                prefabObject = Resources.Load("Block/" + blockName) as GameObject;
                blockCache.Add(blockName, prefabObject);
            }

            GameObject blockObject = Instantiate(prefabObject, meshFolderObject.transform);
            blockObject.transform.localPosition = new Vector3(px, py, pz);
            // The rotation goes on the prefab's first child in world space, so every block prefab
            // needs at least one child.
            blockObject.transform.GetChild(0).eulerAngles = new Vector3(rx, ry, rz);

            Material customMaterial = null;
            if (!colorCache.TryGetValue(colorName, out customMaterial))
            {
                customMaterial = Resources.Load("Materials/" + colorName) as Material;
                colorCache.Add(colorName, customMaterial);
            }

            blockObject.GetComponentInChildren<MeshRenderer>().material = customMaterial;


        }
        blockCache.Clear();
        colorCache.Clear();
        // Cell (0,0) skips the final combine, so the blocks stay in separate groups.
        if (wx == 0 && wz == 0)
        {
            yield break;
        }
        // Combines the whole cell, then deletes the intermediate "Blocks" groups.
        var meshcombiner1 = folderObject.AddComponent<MeshCombiner>();
        meshcombiner1.CreateMultiMaterialMesh = true;
        meshcombiner1.DestroyCombinedChildren = true;
        meshcombiner1.CombineMeshes(false);
        for (int j = 0; j < folderObject.transform.childCount; j++)
        {
            GameObject child = folderObject.transform.GetChild(j).gameObject;
            if (child.name.Contains("Blocks"))
            {
                Destroy(child);
            }
        }
    }

   

    //공간 이동시키기
    public void wholeXmlLoadClick()
    {

        // Records the current cell as myVisit before the centre cell's item is loaded at origin
        // (0,0) and the player is moved home.
        IOcontrol.IO.myVisit.wx = wx;
        IOcontrol.IO.myVisit.wz = wz;
        folderObjectWZ = GameObject.Find(blocks_parent.name);
        StartCoroutine(xmlLoadCtrl(0, 0, WorldDataManager.instance.datas[1, 1].item_url, folderObjectWZ));


        IOcontrol.IO.movehome();
        

    }


}
