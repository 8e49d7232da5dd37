using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleFileBrowser;

public class Load : MonoBehaviour
{
    public Text WX;
    public Text WZ;
    public Text itemnameTXT;
    public Text ownernameTXT;
    int wx;
    int wz;

    public int timei;
    public int timej;
    bool pause;
    public string folderName;
    public Transform blocks_parent;
    public Transform otherblocks_parent;
    public Button save;
    public Button load;
    public Button stepLoad;
    public Button stepMade;
    public GameObject next;
    public GameObject complete;
    public GameObject helpText;
    public Transform saveListPopup;
    public GameObject yesOrNo;
    [HideInInspector]
    public bool isStep;

    /// <summary>
    /// Every loader overwrites xmlDoc and nodeParent, including fireLoadCtrl, which Update reaches.
    /// StepByStep and NextAllStepCoroutine read whichever document was loaded last.
    /// </summary>
    XmlDocument xmlDoc;
    XmlNode nodeParent;
    StepMadeGuide StepMadeGuide_script;
    Save save_script;

    public static Load BS;
    GameObject folderObjectWX;
    GameObject folderObjectWZ;
    GameObject createObject;
    GameObject nameObject;
    GameObject presentObject;

    void Start()
    {
        timei = 0;
        timej = 0;
        // BS holds the last Load whose Start ran.
        BS = this;
        StepMadeGuide_script = GetComponent<StepMadeGuide>();
        save_script = GetComponent<Save>();
    }

    public void Update()
    {
        wx = IOcontrol.IO.wx;
        wz = IOcontrol.IO.wz;
        // The return comes before timei++, so frames spent with isSQL set don't use up the
        // 180-frame window. wx and wz are still refreshed on those frames.
        if (ToggleSwitch.isSQL)
        {
            return;
        }
        timei++;

        // LoadBlock runs only during the first 180 counted frames and at most once every 6 frames
        // (timei - timej > 5), so passes fall at frames 6, 12, ... 180, which is 30 passes. After
        // that nothing loads until timei and timej are reset.
        if (timei <= 180 && timei - timej > 5)
        {
            LoadBlock();
            timej = timei;
        }
    }

    #region LOAD
    //주변 방 데이터 출력
    public void LoadBlock()
    {
        // The cells are visited as a 3x3 grid around (wx, wz). Cases 0-2 are row wz+1, 3-5 are row
        // wz, and 6-8 are row wz-1, each from x-1 to x+1. A cell "WXaWZb" needs a child "...url"
        // whose text is the file name under persistentDataPath.
        for (int xz = 0; xz < 9; xz++)
        {
            switch (xz)
            {
                case (0):
                    {
                        if (GameObject.Find("WX" + (wx - 1) + "WZ" + (wz + 1)) != null)
                        {
                            if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz + 1).ToString() + "displayed") == null)
                            {
                                TMP_Text ptext = GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz + 1).ToString() + "url").GetComponent<TMP_Text>();
                                display(wx - 1, wz + 1, ptext.text);
                            }
                        }
                        break;
                    }
                case (1):
                    if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz + 1).ToString()) != null)
                    {
                        if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz + 1).ToString() + "displayed") == null)
                        {
                            TMP_Text ptext = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz + 1).ToString() + "url").GetComponent<TMP_Text>();
                            display(wx, wz + 1, ptext.text);
                        }
                    }
                    break;
                case (2):
                    if (GameObject.Find("WX" + (wx + 1) + "WZ" + (wz + 1)) != null)
                    {
                        if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz + 1).ToString() + "displayed") == null)
                        {
                            TMP_Text ptext = GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz + 1).ToString() + "url").GetComponent<TMP_Text>();
                            display(wx + 1, wz + 1, ptext.text);
                        }
                    }
                    break;
                case (3):
                    if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz).ToString()) != null)
                    {
                        if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz).ToString() + "displayed") == null)
                        {
                            TMP_Text ptext = GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz).ToString() + "url").GetComponent<TMP_Text>();
                            display(wx - 1, wz, ptext.text);
                        }
                    }
                    break;
                case (4):
                    if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz)) != null)
                    {
                        // The labels for the centre cell update only once it is displayed. On the
                        // pass that first displays it they keep their old text until the next
                        // pass.
                        if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz) + "displayed") != null)
                        {
                            TMP_Text itemname = GameObject.Find("WX" + wx.ToString() + "WZ" + wz.ToString() + "itemname").GetComponent<TMP_Text>();
                            itemnameTXT.text = "Itemname:" + itemname.text;
                            TMP_Text username = GameObject.Find("WX" + wx.ToString() + "WZ" + wz.ToString() + "username").GetComponent<TMP_Text>();
                            ownernameTXT.text = "Owner:" + username.text;
                        }
                        else
                        {
                            TMP_Text ptext = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz).ToString() + "url").GetComponent<TMP_Text>();
                            display(wx, wz, ptext.text);
                        }
                    }
                    else
                    {
                        itemnameTXT.text = "Itemname: null";
                        ownernameTXT.text = "Owner: null";
                    }
                    break;
                case (5):
                    if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz).ToString()) != null)
                    {
                        if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz).ToString() + "displayed") == null)
                        {
                            TMP_Text ptext = GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz).ToString() + "url").GetComponent<TMP_Text>();
                            display(wx + 1, wz, ptext.text);
                        }
                    }
                    break;
                case (6):
                    if (GameObject.Find("WX" + (wx - 1) + "WZ" + (wz - 1)) != null)
                    {
                        if (GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz - 1).ToString() + "displayed") == null)
                        {
                            TMP_Text ptext = GameObject.Find("WX" + (wx - 1).ToString() + "WZ" + (wz - 1).ToString() + "url").GetComponent<TMP_Text>();
                            display(wx - 1, wz - 1, ptext.text);
                        }
                    }
                    break;
                case (7):
                    if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz - 1)) != null)
                    {
                        if (GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz - 1).ToString() + "displayed") == null)
                        {
                            TMP_Text ptext = GameObject.Find("WX" + (wx).ToString() + "WZ" + (wz - 1).ToString() + "url").GetComponent<TMP_Text>();
                            display(wx, wz - 1, ptext.text);
                        }
                    }
                    break;
                case (8):
                    if (GameObject.Find("WX" + (wx + 1) + "WZ" + (wz - 1)) != null)
                    {
                        if (GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz - 1).ToString() + "displayed") == null)
                        {
                            TMP_Text ptext = GameObject.Find("WX" + (wx + 1).ToString() + "WZ" + (wz - 1).ToString() + "url").GetComponent<TMP_Text>();
                            display(wx + 1, wz - 1, ptext.text);
                        }
                    }
                    break;
            }
        }
    }

    //실제 블럭 생성 부분
    public void display(int wx, int wz, string turl)
    {
        if (GameObject.Find("WX" + wx.ToString()) != null)
        {
            if (GameObject.Find("WX" + wx.ToString() + "WZ" + wz.ToString()) != null)
            {
                if (GameObject.Find("WX" + wx.ToString() + "WZ" + wz.ToString() + "displayed") == null)
                {
                    // fireLoadCtrl parents everything under folderObjectWZ, so it must be assigned
                    // before that call.
                    folderObjectWZ = GameObject.Find("WX" + wx.ToString() + "WZ" + wz.ToString());
                    fireLoadCtrl(wx, wz, turl);
                    Debug.Log("successfully displayed");
                }
            }
        }
    }

    public void fireLoadCtrl(int wx, int wz, string blockText)
    {
        folderName = Application.persistentDataPath;
        string xmlstr;
        try
        {
            xmlstr = System.IO.File.ReadAllText(folderName + "/" + blockText);
        }
        catch (System.IO.FileNotFoundException)
        {
            // No marker object is created when the file is missing, so every LoadBlock pass inside
            // the 180-frame window retries this cell. Only FileNotFoundException is caught here;
            // other read errors propagate.
            MonoBehaviour.print("file not found: " + blockText);
            return;
        }

        xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlstr);
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");

        nameObject = Instantiate(Resources.Load("Block/nameObject"), folderObjectWZ.transform) as GameObject;
        // Cells are 200 units apart. For example, wx = 1 and wz = 2 put the name marker at (108,
        // 0, 497).
        nameObject.transform.localPosition = new Vector3(wx * 200 - 92, 0, wz * 200 + 97);
        // The cell is marked with this "displayed" name before any block is built. If a block
        // fails to parse, the marker stays, and LoadBlock and display treat the cell as done.
        nameObject.name = "WX" + wx.ToString() + "WZ" + wz.ToString() + "displayed";
        // Blocks must be named Block0 to Block(n-1), where n is the number of child nodes under
        // BlockInfo. A name past that range is never read, and every element with a matching name
        // is built.
        for (int i = 0; i < nodeParent.ChildNodes.Count; i++)
        {
            foreach (XmlNode node in xmlDoc.SelectNodes("BlockInfo/Block" + i))
            {
                // Unity appends "(Clone)" to instance names and " (Instance)" to instantiated
                // material names. Stripping them gives back the resource names, so "0.Red
                // (Instance)" becomes "0.Red".
                string cName = node.SelectSingleNode("Name").InnerText.Replace("(Clone)", "");
                string cColor = node.SelectSingleNode("Color").InnerText.Replace("(Instance)", "");
                cColor = cColor.Replace(" ", "");
                cColor = cColor.Replace("(Clone)", "");
                // The saved position is relative to its own cell and is shifted by 200 per cell
                // index. For example, Position_X 10 at wx = 2 becomes 410. Y is not offset.
                float pX = float.Parse(node.SelectSingleNode("Position_X").InnerText, CultureInfo.InvariantCulture) + (wx * 200);
                float pY = float.Parse(node.SelectSingleNode("Position_Y").InnerText, CultureInfo.InvariantCulture);
                float pZ = float.Parse(node.SelectSingleNode("Position_Z").InnerText, CultureInfo.InvariantCulture) + (wz * 200);
                float rX = float.Parse(node.SelectSingleNode("Rotation_X").InnerText, CultureInfo.InvariantCulture);
                float rY = float.Parse(node.SelectSingleNode("Rotation_Y").InnerText, CultureInfo.InvariantCulture);
                float rZ = float.Parse(node.SelectSingleNode("Rotation_Z").InnerText, CultureInfo.InvariantCulture);

                // Resources/Block/<Name> and Resources/Materials/<Color> must both exist.
                // Resources.Load returns null for a missing asset.
                createObject = Instantiate(Resources.Load("Block/" + cName), folderObjectWZ.transform) as GameObject;
                createObject.transform.localPosition = new Vector3(pX, pY, pZ);
                // This sets the child's world rotation, so any rotation on the parents is not
                // added to it.
                createObject.transform.GetChild(0).eulerAngles = new Vector3(rX, rY, rZ);
                // Each block gets its own copy of the material, so editing one block's material
                // leaves the others and the asset unchanged.
                Material texture = Instantiate(Resources.Load("Materials/" + cColor) as Material);
                createObject.GetComponentInChildren<MeshRenderer>().material = texture;
            }
        }
    }

    public void LoadClick()
    {
        StepMadeGuide_script.isStepMade = false;
        isStep = false;
        save.interactable = false;
        load.interactable = false;
        stepLoad.interactable = false;
        stepMade.interactable = false;
        // Destroy is deferred to the end of the frame, so childCount and GetChild(i) stay stable
        // during this loop. Switching to DestroyImmediate would skip every other child.
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
        GameObject local_folderButton = Instantiate(Resources.Load("SaveFolderListButton_Load"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
        local_folderButton.transform.GetComponentInChildren<Text>().text = "LOCAL FOLDER";
        for (int i = 0; i < save_script.folderNames.Count; i++)
        {
            GameObject SaveFolderListButton_Load = Instantiate(Resources.Load("SaveFolderListButton_Load"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
            SaveFolderListButton_Load.transform.GetComponentInChildren<Text>().text = save_script.folderNames[i];
        }

        string Local = Application.streamingAssetsPath + "/myblocks/";
        // CreateDirectory does nothing if the folder exists. It makes sure the browser's start
        // folder is there.
        Directory.CreateDirectory(Local);
        // Both the pick and cancel callbacks re-enable the four buttons that were disabled above.
        // A path that leaves the dialog without a callback leaves them disabled.
        FileManager.Load("파일 불러오기", new string[] { "xml" }, Local,
            (string path) =>
            {
                LoadOneCtrl(path);
                save.interactable = true;
                load.interactable = true;
                stepLoad.interactable = true;
                stepMade.interactable = true;
            },
            () =>
            {
                save.interactable = true;
                load.interactable = true;
                stepLoad.interactable = true;
                stepMade.interactable = true;
            });
    }

    public void StepLoadClick()
    {
        StepMadeGuide_script.isStepMade = false;
        isStep = true;
        save.interactable = false;
        load.interactable = false;
        stepLoad.interactable = false;
        stepMade.interactable = false;
        string Local = Application.streamingAssetsPath + "/myblocks/";
        Directory.CreateDirectory(Local);
        FileManager.Load("step 파일 불러오기", new string[] { "xml" }, Local,
        (string path) =>
        {
            StepOneCtrl(path);
            save.interactable = true;
            load.interactable = true;
            stepLoad.interactable = true;
            stepMade.interactable = true;
        },
        () =>
        {
            save.interactable = true;
            load.interactable = true;
            stepLoad.interactable = true;
            stepMade.interactable = true;
        });
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
        GameObject local_folderButton = Instantiate(Resources.Load("SaveFolderListButton_Load"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
        local_folderButton.transform.GetComponentInChildren<Text>().text = "LOCAL FOLDER";
        for (int i = 0; i < save_script.folderNames.Count; i++)
        {
            GameObject SaveFolderListButton_Load = Instantiate(Resources.Load("SaveFolderListButton_Load"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
            SaveFolderListButton_Load.transform.GetComponentInChildren<Text>().text = save_script.folderNames[i];
        }
    }

    public void XClick()
    {
        saveListPopup.gameObject.SetActive(false);
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
        save.interactable = true;
        load.interactable = true;
        stepLoad.interactable = true;
        stepMade.interactable = true;
    }

    /// <summary>
    /// Unlike XClick, this leaves the four buttons' interactable state as it is.
    /// </summary>
    public void SaveListDelete()
    {
        saveListPopup.gameObject.SetActive(false);
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
    }

    public void CanBtnClick()
    {
        save.interactable = true;
        load.interactable = true;
        stepLoad.interactable = true;
        stepMade.interactable = true;
    }

    public void LoadOneCtrl(string filePath)
    {
        // Blocks are added to whatever blocks_parent already holds, at their saved positions with
        // no cell offset.
        int[] colorCount = new int[14];
        string xmlstr = File.ReadAllText(filePath);
        xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlstr);
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");
        for (int i = 0; i < nodeParent.ChildNodes.Count; i++)
        {
            foreach (XmlNode node in xmlDoc.SelectNodes("BlockInfo/Block" + i))
            {
                string cName = node.SelectSingleNode("Name").InnerText.Replace("(Clone)", "");
                string cColor = node.SelectSingleNode("Color").InnerText.Replace("(Instance)", "");
                cColor = cColor.Replace(" ", "");
                cColor = cColor.Replace("(Clone)", "");
                float pX = float.Parse(node.SelectSingleNode("Position_X").InnerText, CultureInfo.InvariantCulture);
                float pY = float.Parse(node.SelectSingleNode("Position_Y").InnerText, CultureInfo.InvariantCulture);
                float pZ = float.Parse(node.SelectSingleNode("Position_Z").InnerText, CultureInfo.InvariantCulture);
                float rX = float.Parse(node.SelectSingleNode("Rotation_X").InnerText, CultureInfo.InvariantCulture);
                float rY = float.Parse(node.SelectSingleNode("Rotation_Y").InnerText, CultureInfo.InvariantCulture);
                float rZ = float.Parse(node.SelectSingleNode("Rotation_Z").InnerText, CultureInfo.InvariantCulture);

                createObject = Instantiate(Resources.Load("Block/" + cName), blocks_parent) as GameObject;
                createObject.transform.localPosition = new Vector3(pX, pY, pZ);
                createObject.transform.GetChild(0).eulerAngles = new Vector3(rX, rY, rZ);
                Material texture = Instantiate(Resources.Load("Materials/" + cColor) as Material);
                createObject.GetComponentInChildren<MeshRenderer>().material = texture;
                // The switch matches the stripped colour name exactly, so "0.Red" counts and
                // "0.Red (Instance)" would not. The counts live only for this call.
                switch (cColor)
                {
                    case ("0.Red"):
                        colorCount[0]++;
                        Debug.Log("colorCount" + cColor + colorCount[0].ToString());
                        break;
                    case ("1.Orange"):
                        colorCount[1]++;
                        Debug.Log("colorCount" + cColor + colorCount[1].ToString());
                        break;
                    case ("2.Yellow"):
                        colorCount[2]++;
                        Debug.Log("colorCount" + cColor + colorCount[2].ToString());
                        break;
                    case ("3.Green"):
                        colorCount[3]++;
                        Debug.Log("colorCount" + cColor + colorCount[3].ToString());
                        break;
                    case ("4.Blue"):
                        colorCount[4]++;
                        Debug.Log("colorCount" + cColor + colorCount[4].ToString());
                        break;
                    case ("5.Purple"):
                        colorCount[5]++;
                        Debug.Log("colorCount" + cColor + colorCount[5].ToString());
                        break;
                    case ("6.White"):
                        colorCount[6]++;
                        Debug.Log("colorCount" + cColor + colorCount[6].ToString());
                        break;
                    case ("7.Black"):
                        colorCount[7]++;
                        Debug.Log("colorCount" + cColor + colorCount[7].ToString());
                        break;
                }
            }
        }
    }

    public void LoadCtrl(string blockText)
    {
        int[] colorCount = new int[14];
        string xmlstr;
        // Guide objects tagged MadeGuide are removed so they don't overlap the loaded blocks.
        if (GameObject.FindWithTag("MadeGuide"))
        {
            var toBeDestroyed = GameObject.FindGameObjectsWithTag("MadeGuide");
            foreach (GameObject go in toBeDestroyed)
            {
                Destroy(go.gameObject);
            }
        }
        next.SetActive(false);
        // folderName selects the source. When it equals persistentDataPath the file is read from
        // disk. Any other value is treated as a folder under Resources/BlockData, where the file
        // must be a TextAsset named without its extension.
        if (folderName == Application.persistentDataPath)
        {
            xmlstr = File.ReadAllText(folderName + "/" + blockText);
        }
        else
        {
            xmlstr = (Resources.Load("BlockData/" + folderName + "/" + blockText) as TextAsset).text;
        }
        xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlstr);
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");
        for (int i = 0; i < nodeParent.ChildNodes.Count; i++)
        {
            foreach (XmlNode node in xmlDoc.SelectNodes("BlockInfo/Block" + i))
            {
                string cName = node.SelectSingleNode("Name").InnerText.Replace("(Clone)", "");
                string cColor = node.SelectSingleNode("Color").InnerText.Replace("(Instance)", "");
                cColor = cColor.Replace(" ", "");
                cColor = cColor.Replace("(Clone)", "");
                float pX = float.Parse(node.SelectSingleNode("Position_X").InnerText, CultureInfo.InvariantCulture);
                float pY = float.Parse(node.SelectSingleNode("Position_Y").InnerText, CultureInfo.InvariantCulture);
                float pZ = float.Parse(node.SelectSingleNode("Position_Z").InnerText, CultureInfo.InvariantCulture);
                float rX = float.Parse(node.SelectSingleNode("Rotation_X").InnerText, CultureInfo.InvariantCulture);
                float rY = float.Parse(node.SelectSingleNode("Rotation_Y").InnerText, CultureInfo.InvariantCulture);
                float rZ = float.Parse(node.SelectSingleNode("Rotation_Z").InnerText, CultureInfo.InvariantCulture);

                createObject = Instantiate(Resources.Load("Block/" + cName), blocks_parent) as GameObject;
                createObject.transform.localPosition = new Vector3(pX, pY, pZ);
                createObject.transform.GetChild(0).eulerAngles = new Vector3(rX, rY, rZ);
                Material texture = Instantiate(Resources.Load("Materials/" + cColor) as Material);
                createObject.GetComponentInChildren<MeshRenderer>().material = texture;
                switch (cColor)
                {
                    case ("0.Red"):
                        colorCount[0]++;
                        Debug.Log("colorCount" + cColor + colorCount[0].ToString());
                        break;
                    case ("1.Orange"):
                        colorCount[1]++;
                        Debug.Log("colorCount" + cColor + colorCount[1].ToString());
                        break;
                    case ("2.Yellow"):
                        colorCount[2]++;
                        Debug.Log("colorCount" + cColor + colorCount[2].ToString());
                        break;
                    case ("3.Green"):
                        colorCount[3]++;
                        Debug.Log("colorCount" + cColor + colorCount[3].ToString());
                        break;
                    case ("4.Blue"):
                        colorCount[4]++;
                        Debug.Log("colorCount" + cColor + colorCount[4].ToString());
                        break;
                    case ("5.Purple"):
                        colorCount[5]++;
                        Debug.Log("colorCount" + cColor + colorCount[5].ToString());
                        break;
                    case ("6.White"):
                        colorCount[6]++;
                        Debug.Log("colorCount" + cColor + colorCount[6].ToString());
                        break;
                    case ("7.Black"):
                        colorCount[7]++;
                        Debug.Log("colorCount" + cColor + colorCount[7].ToString());
                        break;
                }
            }
        }

        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
    }

    public void StepOneCtrl(string filePath)
    {
        string xmlstr;
        if (GameObject.FindWithTag("MadeGuide"))
        {
            var toBeDestroyed = GameObject.FindGameObjectsWithTag("MadeGuide");
            foreach (GameObject go in toBeDestroyed)
            {
                Destroy(go.gameObject);
            }
        }
        // step restarts at 0 so the first call places Block0.
        step = 0;
        xmlstr = File.ReadAllText(filePath);
        xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlstr);
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");
        // next is shown before StepByStep because StepByStep hides it again when the file holds a
        // single step.
        next.SetActive(true);
        StepByStep();
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
    }

    public void StepLoadCtrl(string blockText)
    {
        string xmlstr;
        if (GameObject.FindWithTag("MadeGuide"))
        {
            var toBeDestroyed = GameObject.FindGameObjectsWithTag("MadeGuide");
            foreach (GameObject go in toBeDestroyed)
            {
                Destroy(go.gameObject);
            }
        }
        step = 0;
        if (folderName == Application.persistentDataPath)
        {
            xmlstr = File.ReadAllText(folderName + "/" + blockText);
        }
        else
        {
            xmlstr = (Resources.Load("BlockData/" + folderName + "/" + blockText) as TextAsset).text;
        }
        xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlstr);
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");
        next.SetActive(true);
        StepByStep();
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
    }
    #endregion

    #region HomeLoad
    public void readNameObject()
    {
        // Children are destroyed at the end of the frame, so they are still counted under
        // blocks_parent if blocks are loaded in the same frame.
        if (blocks_parent.childCount != 0)
        {
            for (int i = 0; i < blocks_parent.childCount; i++)
            {
                Destroy(blocks_parent.GetChild(i).gameObject);
            }
        }
        // Setting folderName here makes the following LoadCtrl or StepLoadCtrl read from disk.
        folderName = Application.persistentDataPath;
        // The first child of the cell named by the WX and WZ labels holds the block file name in
        // its TMP_Text. The cell must exist, or Find returns null.
        presentObject = GameObject.Find("WX" + WX.text + "WZ" + WZ.text).transform.GetChild(0).gameObject;
        IOcontrol.IO.movehome();
    }

    public void wholeLoadClick()
    {
        // Only this entry point sets presentPay. For example, pay 3 gives 4.
        IOcontrol.IO.presentPay = WorldDataManager.instance.datas[0, 0].pay + 1;
        Debug.Log("IOcontrol.IO.presentPay=" + IOcontrol.IO.presentPay);
        // myVisit takes the wx and wz copied from IOcontrol, not the WX and WZ label text that
        // readNameObject uses.
        IOcontrol.IO.myVisit.wx = wx;
        IOcontrol.IO.myVisit.wz = wz;
        readNameObject();
        TMP_Text blockfilename = presentObject.GetComponent<TMP_Text>();
        LoadCtrl(blockfilename.text);
    }
    public void wholeStepLoadClick()
    {
        IOcontrol.IO.myVisit.wx = wx;
        IOcontrol.IO.myVisit.wz = wz;
        readNameObject();
        TMP_Text blockfilename = presentObject.GetComponent<TMP_Text>();
        StepLoadCtrl(blockfilename.text);
    }
    public void wholeStepMadeClick()
    {
        IOcontrol.IO.myVisit.wx = wx;
        IOcontrol.IO.myVisit.wz = wz;
        readNameObject();
        TMP_Text blockfilename = presentObject.GetComponent<TMP_Text>();
        StepMadeGuide.SM.StepMadeCtrl(blockfilename.text);
    }
    #endregion

    #region STEP
    //스텝바이스텝 방 불러오기
    int step;
    public void NextAllStep()
    {
        StartCoroutine(NextAllStepCoroutine());
    }

    public IEnumerator NextAllStepCoroutine()
    {
        // total is fixed when the run starts. With 10 child nodes and step 3 the loop runs 7
        // times, taking step from 4 to 10.
        int total = nodeParent.ChildNodes.Count - step;
        for (int i = 0; i < total; i++)
        {
            // pause is checked once before each step, roughly every 0.1 s, and is cleared when
            // seen. If PauseStep is called while no run is active, the next run stops before
            // placing anything.
            if (pause)
            {
                Debug.Log("step=" + step);
                pause = false;
                break;
            }
            step++;
            StepByStep();
            yield return new WaitForSeconds(0.1f);
        }
    }
    public void PauseStep()
    {
        pause = true;
    }
    public void BackStep()
    {
        // This assumes the last child of blocks_parent is the most recently placed block. Because
        // Destroy is deferred, two calls in the same frame pick the same child.
        Transform lastChild = blocks_parent.childCount > 0 ? blocks_parent.GetChild(blocks_parent.transform.childCount - 1) : null;
        if (lastChild != null)
        {
            // step drops only when a child exists. It is not clamped at zero, so blocks from other
            // loads can take it negative.
            step--;
            Destroy(lastChild.gameObject);
        }
    }
    public void NextStep()
    {
        // There is no upper bound. Past the last BlockN no node matches and nothing is placed.
        step++;
        StepByStep();
    }

    void HideHelp()
    {
        helpText.SetActive(false);
    }

    void DestroyComplete()
    {
        complete.SetActive(false);
    }

    void StepByStep()
    {
        // The finish banner appears when the last index (count - 1) is placed, not after it.
        if (nodeParent.ChildNodes.Count == step + 1)
        {
            next.SetActive(false);
            complete.SetActive(true);
            // Invoke finds the method by its name string, so renaming DestroyComplete breaks this
            // silently.
            Invoke("DestroyComplete", 3f);
        }
        foreach (XmlNode node in xmlDoc.SelectNodes("BlockInfo/Block" + step))
        {
            string cName = node.SelectSingleNode("Name").InnerText.Replace("(Clone)", "");
            string cColor = node.SelectSingleNode("Color").InnerText.Replace("(Instance)", "");
            cColor = cColor.Replace(" ", "");
            cColor = cColor.Replace("(Clone)", "");
            float pX = float.Parse(node.SelectSingleNode("Position_X").InnerText, CultureInfo.InvariantCulture);
            float pY = float.Parse(node.SelectSingleNode("Position_Y").InnerText, CultureInfo.InvariantCulture);
            float pZ = float.Parse(node.SelectSingleNode("Position_Z").InnerText, CultureInfo.InvariantCulture);
            float rX = float.Parse(node.SelectSingleNode("Rotation_X").InnerText, CultureInfo.InvariantCulture);
            float rY = float.Parse(node.SelectSingleNode("Rotation_Y").InnerText, CultureInfo.InvariantCulture);
            float rZ = float.Parse(node.SelectSingleNode("Rotation_Z").InnerText, CultureInfo.InvariantCulture);

            createObject = Instantiate(Resources.Load("Block/" + cName), blocks_parent) as GameObject;
            createObject.transform.localPosition = new Vector3(pX, pY, pZ);
            // Unlike the full loaders, this applies the rotation as local Euler angles relative to
            // the block's root.
            createObject.transform.GetChild(0).localEulerAngles = new Vector3(rX, rY, rZ);
            Material texture = Instantiate(Resources.Load("Materials/" + cColor) as Material);
            createObject.GetComponentInChildren<MeshRenderer>().material = texture;
        }
    }
    #endregion
}
