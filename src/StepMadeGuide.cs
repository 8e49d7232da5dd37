using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System.IO;
using System.Globalization;

public class StepMadeGuide : MonoBehaviour
{
    [HideInInspector]
    public bool isStepMade;


    public Button save;
    public Button load;
    public Button stepLoad;
    public Button stepMade;

    public GameObject complete;

    public Transform saveListPopup;

    public GameObject yesOrNo;

    Save save_script;
    Load load_script;

    XmlDocument xmlDoc;
    XmlNode nodeParent;
    GameObject createObject;

    public static StepMadeGuide SM;

    int step;

    // Start is called before the first frame update
    void Start()
    {
        SM = this;
        save_script = GetComponent<Save>();
        load_script = GetComponent<Load>();
    }

    public void StepMadeClick()
    {
        isStepMade = true;

        save.interactable = false;
        load.interactable = false;
        stepLoad.interactable = false;
        stepMade.interactable = false;


        string path = Application.persistentDataPath;
        // Both the loaded and the no-data callbacks enable all four buttons again.
        FileManager.Load("stepMade 파일 불러오기", new string[] { "xml" }, path, data =>
        {
            MadeOneCtrl(data);
            save.interactable = true;
            load.interactable = true;
            stepLoad.interactable = true;
            stepMade.interactable = true;
        }, haveNoData: () => {
            save.interactable = true;
            load.interactable = true;
            stepLoad.interactable = true;
            stepMade.interactable = true;
        });

        // Rebuilds the list: "LOCAL FOLDER" first, then folderNames in order.
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        { Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject); }
        GameObject localFolderButton = Instantiate(Resources.Load("SaveFolderListButton_Load"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
        localFolderButton.transform.GetComponentInChildren<Text>().text = "LOCAL FOLDER";

        for (int i = 0; i < save_script.folderNames.Count; i++)
        {
            GameObject obj = Instantiate(Resources.Load("SaveFolderListButton_Load"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
            obj.transform.GetComponentInChildren<Text>().text = save_script.folderNames[i];
        }

    }

    /// <summary>
    /// Leaves stepMade disabled, unlike the FileManager callbacks.
    /// </summary>
    public void CanBtnClick()
    {
        save.interactable = true;
        load.interactable = true;
        stepLoad.interactable = true;
    }

    public void MadeOneCtrl(string filePath)
    {
        // Restarts at Block0 for each newly loaded file.
        step = 0;

        string blockText = System.IO.File.ReadAllText(filePath);
        xmlDoc = new XmlDocument();
        // With no resolver, no external resources are fetched while parsing.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(blockText);

    
        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");

        StepByStep();

        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        { Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject); }


    }


    public void StepMadeCtrl(string blockText)
    {
        // Old guides are removed before a new set starts. MadeOneCtrl does not remove them.
        if (GameObject.FindWithTag("MadeGuide"))
            foreach (GameObject guide in GameObject.FindGameObjectsWithTag("MadeGuide"))
            {
                Destroy(guide.gameObject);
            }

        step = 0;

        string text;
        // Local saves are read from disk by full file name. Folder sets come from
        // Resources/BlockData/<folder>/, where the name is given without an extension.
        if (load_script.folderName == Application.persistentDataPath)
        {
            text = System.IO.File.ReadAllText(load_script.folderName + "/" + blockText);
        }
        else
        {
            TextAsset xmlMadeFile = Resources.Load("BlockData/" + load_script.folderName + "/" + blockText) as TextAsset;
            text = xmlMadeFile.text;
        }

        xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(text);


        nodeParent = xmlDoc.SelectSingleNode("BlockInfo");

        StepByStep();

        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        { Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject); }
    }


    public void NextStep()
    {
        step++;

        StepByStep();
    }

    void DestroyComplete()
    {
        complete.SetActive(false);
    }

    void StepByStep()
    {
        // When step equals the number of Block nodes, every block has been placed and the banner
        // shows for 3 s. With 5 blocks, steps 0-4 each spawn one guide and step 5 spawns none.
        // Later steps do neither.
        if (nodeParent.ChildNodes.Count == step)
        {
            complete.SetActive(true);
            Invoke("DestroyComplete", 3f);
        }

        // Block names are unique, so this matches at most one node.
        XmlNodeList nodeList = xmlDoc.SelectNodes("BlockInfo/Block" + step);

        foreach (XmlNode node in nodeList)
        {
            string blockName = node.SelectSingleNode("Name").InnerText;
            // "(Clone)" is stripped so the name matches a prefab path under MadeGuideBlock.
            blockName = blockName.Replace("(Clone)", "");
            float posX = float.Parse(node.SelectSingleNode("Position_X").InnerText, CultureInfo.InvariantCulture);
            float posY = float.Parse(node.SelectSingleNode("Position_Y").InnerText, CultureInfo.InvariantCulture);
            float posZ = float.Parse(node.SelectSingleNode("Position_Z").InnerText, CultureInfo.InvariantCulture);
            float rotX = float.Parse(node.SelectSingleNode("Rotation_X").InnerText, CultureInfo.InvariantCulture);
            float rotY = float.Parse(node.SelectSingleNode("Rotation_Y").InnerText, CultureInfo.InvariantCulture);
            float rotZ = float.Parse(node.SelectSingleNode("Rotation_Z").InnerText, CultureInfo.InvariantCulture);


            createObject = Instantiate(Resources.Load("MadeGuideBlock/" + blockName)) as GameObject;

            // The guide has no parent, so localPosition is the world position, matching what Save
            // wrote.
            createObject.transform.localPosition = new Vector3(posX, posY, posZ);
            // The stored local euler angles are applied here as world angles on the guide root.
            createObject.transform.eulerAngles = new Vector3(rotX, rotY, rotZ);



        }
    }
}
