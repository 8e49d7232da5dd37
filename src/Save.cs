using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System.IO;
using System.Globalization;


public class Save : MonoBehaviour
{
    public static Save SA;
    public Transform blocks_parent;

    public Text messagePopupText;

    public Button save;
    public Button load;
    public Button stepLoad;
    public Button stepMade;

    [SerializeField] private GameObject cameraConfirmBTN;
    [SerializeField] private GameObject MovePositionConfirmBTN;

    [SerializeField] private GameObject mainCamera;
    [SerializeField] private GameObject captureCamera;

    public GameObject saveNamePanel;
    public Text inputNameTxt;

    private Image messagePopupImage;
    private bool isPopup;


    public Transform saveListPopup;

    public List<string> folderNames = new List<string>();

    public string folderName;

    public GameObject userDataUI;
    public Text itemnameTXT;
    public GameObject findUI;

    public GameObject bottomSmall;
    public GameObject bottomVerySmall;

    public XmlDocument xmlDoc;

    // Start is called before the first frame update
    void Start()
    {
        // The static is set in Start, so it is null before then, and the last Save to start wins.
        SA = this;
        

        messagePopupImage = messagePopupText.gameObject.transform.parent.GetComponent<Image>();

        // This order is the order of the folder buttons in both the save list and the step-made
        // list.
        folderNames.Add("1.airplane");
        folderNames.Add("2.car");
        folderNames.Add("3.train");
        folderNames.Add("4.ship");
        folderNames.Add("5.dino");
        folderNames.Add("6.animal");
        folderNames.Add("7.house");
        folderNames.Add("8.furniture");
        folderNames.Add("9.etc");
        folderNames.Add("10.etc");


    }


    public void SaveClick()
    {
        if (blocks_parent.childCount != 0)
        {
            SetCamera();
        }
        else
        {
            PopupMessage("저장할 블록이 없습니다");
        }
    }

    void SaveFolder()
    {
        // Buttons stay disabled while the folder list is open. NameSaveClick or XClick enable them
        // again.
        save.interactable = false;
        load.interactable = false;
        stepLoad.interactable = false;
        stepMade.interactable = false;

        saveListPopup.gameObject.SetActive(true);
        for (int i = 0; i < folderNames.Count; i++)
        {
            GameObject obj = Instantiate(Resources.Load("SaveFolderListButton_Save"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
            obj.transform.GetChild(0).GetComponent<Text>().text = folderNames[i];
        }
    }

    public void SetCamera()
    {
        PopupMessage("저장할 사진을 위해 카메라를 조정해 주세요 ");
        // MovePosion hides this button and shows MovePositionConfirmBTN. InputFilename hides that
        // one.
        cameraConfirmBTN.SetActive(true);
    }

    public void MovePosion()
    {

        // Copies the local pose at four hierarchy levels. Both rigs need the same three-deep
        // first-child chain, or GetChild throws.
        captureCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x, mainCamera.transform.localPosition.y, mainCamera.transform.localPosition.z);
        captureCamera.transform.localRotation = mainCamera.transform.localRotation;

        captureCamera.transform.GetChild(0).localPosition = new Vector3(mainCamera.transform.GetChild(0).localPosition.x, mainCamera.transform.GetChild(0).localPosition.y, mainCamera.transform.GetChild(0).localPosition.z);
        captureCamera.transform.GetChild(0).localRotation = mainCamera.transform.GetChild(0).localRotation;

        captureCamera.transform.GetChild(0).GetChild(0).localPosition = new Vector3(mainCamera.transform.GetChild(0).GetChild(0).localPosition.x, mainCamera.transform.GetChild(0).GetChild(0).localPosition.y, mainCamera.transform.GetChild(0).GetChild(0).localPosition.z);
        captureCamera.transform.GetChild(0).GetChild(0).localRotation = mainCamera.transform.GetChild(0).GetChild(0).localRotation;

        captureCamera.transform.GetChild(0).GetChild(0).GetChild(0).localPosition = new Vector3(mainCamera.transform.GetChild(0).GetChild(0).GetChild(0).localPosition.x, mainCamera.transform.GetChild(0).GetChild(0).GetChild(0).localPosition.y, mainCamera.transform.GetChild(0).GetChild(0).GetChild(0).localPosition.z);
        captureCamera.transform.GetChild(0).GetChild(0).GetChild(0).localRotation = mainCamera.transform.GetChild(0).GetChild(0).GetChild(0).localRotation;

        cameraConfirmBTN.SetActive(false);

        PopupMessage("물체를 저장할 위치로 이동해 주세요  ");
        MovePositionConfirmBTN.SetActive(true);

    }

    public void InputFilename()
    {
        MovePositionConfirmBTN.SetActive(false);
        // SaveCtrl must run first, because the FileManager callback writes the xmlDoc that it
        // builds.
        SaveCtrl();

        string path = Application.streamingAssetsPath + "/myblocks/";
        FileManager.Save("블록 저장하기", "xml", path, true, data =>
        {   
            xmlDoc.Save(data.filePath);
            if (data.saveDatabase)
            {
                FirebaseManager.FS.SaveOneButton(data);
            }
        });
        
    }



    public void SaveCtrl()
    {
        // PositionReturn runs on every block before any position is read.
        for (int i = 0; i < blocks_parent.childCount; i++)
        {
            blocks_parent.GetChild(i).GetComponentInChildren<CustomGrid>().PositionReturn();
        }

        xmlDoc = new XmlDocument();
        xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes"));

        XmlNode originalnode = xmlDoc.CreateNode(XmlNodeType.Element, "BlockInfo", string.Empty);
        xmlDoc.AppendChild(originalnode);


        for (int i = 0; i < blocks_parent.childCount; i++)
        {


            // Elements are named Block0, Block1, … in sibling order. StepMadeGuide replays them by
            // that index, so sibling order is the build order.
            XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, "Block" + i, string.Empty);
            originalnode.AppendChild(node);

            // name
            XmlElement name = xmlDoc.CreateElement("Name");
            name.InnerText = blocks_parent.GetChild(i).gameObject.name;
            node.AppendChild(name);

            // color
            XmlElement color = xmlDoc.CreateElement("Color");
            // Color is stored as the material's name, not its values.
            color.InnerText = blocks_parent.GetChild(i).GetComponentInChildren<Drag>().originalMat.name;
            node.AppendChild(color);

            // position
            XmlElement child_position_x = xmlDoc.CreateElement("Position_X");
            // World position is rounded to whole units and written with the invariant culture, so
            // comma-decimal locales still give text that float.Parse reads back. For example 2.6
            // becomes "3".
            child_position_x.InnerText = Mathf.Round(blocks_parent.GetChild(i).position.x).ToString(CultureInfo.InvariantCulture);
            node.AppendChild(child_position_x);

            XmlElement child_position_y = xmlDoc.CreateElement("Position_Y");
            child_position_y.InnerText = Mathf.Round(blocks_parent.GetChild(i).position.y).ToString(CultureInfo.InvariantCulture);
            node.AppendChild(child_position_y);

            XmlElement child_position_z = xmlDoc.CreateElement("Position_Z");
            child_position_z.InnerText = Mathf.Round(blocks_parent.GetChild(i).position.z).ToString(CultureInfo.InvariantCulture);
            node.AppendChild(child_position_z);

            // rotation
            XmlElement child_rotation_x = xmlDoc.CreateElement("Rotation_X");
            // Rotation is the Drag child's local euler angle, rounded, so 359.6 is stored as
            // "360". Every block needs a Drag in its children.
            child_rotation_x.InnerText = Mathf.Round(blocks_parent.GetChild(i).GetComponentInChildren<Drag>().transform.localEulerAngles.x).ToString(CultureInfo.InvariantCulture);
            node.AppendChild(child_rotation_x);

            XmlElement child_rotation_y = xmlDoc.CreateElement("Rotation_Y");
            child_rotation_y.InnerText = Mathf.Round(blocks_parent.GetChild(i).GetComponentInChildren<Drag>().transform.localEulerAngles.y).ToString(CultureInfo.InvariantCulture);
            node.AppendChild(child_rotation_y);

            XmlElement child_rotation_z = xmlDoc.CreateElement("Rotation_Z");
            child_rotation_z.InnerText = Mathf.Round(blocks_parent.GetChild(i).GetComponentInChildren<Drag>().transform.localEulerAngles.z).ToString(CultureInfo.InvariantCulture);
            node.AppendChild(child_rotation_z);

        }


        // Clears the old list entries. Deferred Destroy keeps childCount steady while looping.
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        { Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject); }

        // Lists the existing saves for display. GetFiles throws if the myblocks folder does not
        // exist. Replace removes every ".xml", so "a.xml.xml" shows as "a".
        string[] fileEntries = Directory.GetFiles(Application.streamingAssetsPath + "/myblocks", "*.xml");
        foreach (string fileName in fileEntries)
        {
            GameObject text = Instantiate(Resources.Load("SaveListText"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;

            DirectoryInfo info = new DirectoryInfo(fileName);
            string text_name = info.Name;
            text_name = text_name.Replace(".xml", "");
            text.transform.GetComponent<Text>().text = text_name;
        }
    }

    public void NameSaveClick()
    {

        // An empty name saves nothing and leaves the buttons disabled. The typed text goes
        // straight into the file path.
        if (inputNameTxt.text != "")
        {
            string fileName = inputNameTxt.text;

            xmlDoc.Save(Application.streamingAssetsPath + "/myblocks/" + fileName + ".xml");
            saveNamePanel.SetActive(false);
            save.interactable = true;
            load.interactable = true;
            stepLoad.interactable = true;
            stepMade.interactable = true;

            for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
            { Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject); }

            bottomSmall.transform.localPosition = new Vector3(0f, -299f, 0f);
            bottomVerySmall.transform.localPosition = new Vector3(0f, -299f, 0f);


            itemnameTXT.text = inputNameTxt.text;
            userDataUI.SetActive(true);
            findUI.SetActive(true);
        }

    }

    public void XClick()
    {

        saveNamePanel.SetActive(false);
        save.interactable = true;
        load.interactable = true;
        stepLoad.interactable = true;
        stepMade.interactable = true;

        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        { Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject); }


    }

    /// <summary>
    /// Each call cancels any pending PopupDelet and restarts the 2-second timer, so the buttons
    /// stay disabled until 2 s after the last message.
    /// </summary>
    public void PopupMessage(string message)
    {
        messagePopupText.text = message;

        isPopup = true;

        CancelInvoke("PopupDelet");
        Invoke("PopupDelet", 2f);

        save.interactable = false;
        load.interactable = false;
        stepLoad.interactable = false;
        stepMade.interactable = false;
    }

    void PopupDelet()
    {
        isPopup = false;

        save.interactable = true;
        load.interactable = true;
        stepLoad.interactable = true;
        stepMade.interactable = true;


    }

    // Update is called once per frame
    void Update()
    {
        if (isPopup)
        {
            messagePopupImage.gameObject.SetActive(true);

            // Each frame moves deltaTime*5 of the remaining gap. At 60 fps that is about 8% per
            // frame, so the fade eases in and out.
            messagePopupText.color = Vector4.Lerp(messagePopupText.color, Color.white, Time.deltaTime * 5);
            messagePopupImage.color = Vector4.Lerp(messagePopupImage.color, new Vector4(0, 0, 0, 0.5f), Time.deltaTime * 5);
        }
        else
        {
            messagePopupText.color = Vector4.Lerp(messagePopupText.color, new Vector4(1, 1, 1, 0), Time.deltaTime * 5);
            messagePopupImage.color = Vector4.Lerp(messagePopupImage.color, new Vector4(0, 0, 0, 0), Time.deltaTime * 5);

            // The eased alpha only approaches 0, so the image is hidden once alpha drops to 0.1 or
            // below.
            if (messagePopupImage.color.a <= 0.1f)
            {
                messagePopupImage.gameObject.SetActive(false);
            }
        }

    }
}
