using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;

public class deform : MonoBehaviour
{
    [SerializeField]
    private GameObject canbas;

    [SerializeField]
    private GameObject position;

    /// <summary>
    /// Set in Start, so DM is the last instance whose Start ran. SetImage reads saveListPopup
    /// through it.
    /// </summary>
    public static deform DM;

    public string bottomName;

    public Transform saveListPopup;

    public string deformFolderName;

    [HideInInspector]
    public Text saveFolderBlocktext;

    // Start is called before the first frame update
    void Start()
    {
        DM = this;
        bottomName = "bottomSmall";
        deformFolderName = Application.streamingAssetsPath + "/deformImage";

        saveFolderBlocktext = GetComponentInChildren<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void doDeform()
    {
        
        // Destroy takes effect at the end of the frame, so childCount stays constant during the
        // loop and every index stays valid.
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
        BlockScale.BSC.draw3(0, 0);
        Debug.Log("isCameraRotStateUp" + canbas.GetComponent<CameraRotate>().isCameraRotStateUp.ToString());
        // Switches to top view before moving home, if the camera is not already there.
        if (canbas.GetComponent<CameraRotate>().isCameraRotStateUp == false)
        {
            canbas.GetComponent<CameraRotate>().ClickUpDown();
        }
        position.GetComponent<IOcontrol>().movehome();

        saveListPopup.gameObject.SetActive(true);
    }


    public void SetSmall()
    {
        bottomName = "bottomSmall";
        // The selected bottom moves to y -199 and the other one to -299.
        GameObject.Find(bottomName).transform.localPosition = new Vector3(0,-199,0);
        GameObject.Find("bottomVerySmall").transform.localPosition = new Vector3(0, -299, 0);
        string path = Application.streamingAssetsPath + "/deform/";
        // CreateDirectory makes the folder if it is missing and does nothing if it already exists.
        Directory.CreateDirectory(path);
        // Cancelling the dialog runs the empty callback and leaves everything unchanged.
        FileManager.Load("디폼 불러오기", new[] { "png" ,"jpeg","jpg"}, path, filePath => { SetImage(filePath); }, () => { });
    }

    public void SetVerySmall()
    {
        bottomName = "bottomVerySmall";

        GameObject.Find(bottomName).transform.localPosition = new Vector3(0, -199, 0);
        GameObject.Find("bottomSmall").transform.localPosition = new Vector3(0, -299, 0);
        string path = Application.streamingAssetsPath + "/deform/";
        Directory.CreateDirectory(path);
        FileManager.Load("디폼 불러오기", new[] { "png", "jpeg", "jpg" }, path, filePath => { SetImage(filePath); }, () => { });
    }
    public void SetImage(string filePath)
    {
        byte[] bytes = File.ReadAllBytes(filePath);
        // A 1x1 placeholder. LoadImage resizes it to the decoded PNG or JPEG dimensions.
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(bytes);

        GameObject.Find(bottomName).transform.GetComponent<Renderer>().material.mainTexture = texture;
        GameObject.Find(bottomName).transform.localPosition = new Vector3(0, -199, 0);

        DM.saveListPopup.gameObject.SetActive(false);
    }

    public void SetList()
    {
        //이미지폴더에서 쭐가옴.
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
        UnityEngine.Object[] objects = Resources.LoadAll("deImage/");
        foreach (UnityEngine.Object o in objects)
        {
            Debug.Log(o);
            GameObject item = Instantiate(Resources.Load("ImageListBtn"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
            // as returns null for any loaded asset that is not a Texture2D.
            Texture2D texture = o as Texture2D;
            Debug.Log(texture);
            item.transform.GetComponentInChildren<Text>().text = texture.name + ".png";
        }
    }
    public void XClick()
    {
        saveListPopup.gameObject.SetActive(false);
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
    }
}
