using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Posts map item forms to PHP scripts under main_url. Results are only logged, never returned.
/// </summary>
public class DataBaseManager : MonoBehaviour
{
    public static DataBaseManager instance;

    private string main_url;
    private string image_url;
    private string xml_url;
    private string uploadPHP;

    List<MapData> mapDatas = new List<MapData>();
    List<TotalMapData> totalMapDatas = new List<TotalMapData>();

    char split = ';';
    MapData _data;
    TotalMapData _tdata;
    MapData modify_data;
    bool isModify =false;
    public string getMainUrl()
    {
        return main_url;
    }
    public string getImageUrl()
    {
        return image_url;
    }
    public string getXmlUrl()
    {
        return xml_url;
    }
    public string getuploadPHP()
    {
        return uploadPHP;
    }

    /// <summary>
    /// Script names are appended straight onto these strings, so main_url must end with the path
    /// separator.
    /// </summary>
    public void setMainUrl(string main)
    {
        main_url = main;
    }
    public void setImageUrl(string image)
    {
        image_url = image;
    }
    public void setXmlUrl(string xml)
    {
        xml_url = xml;
    }
    public void setuploadPHP(string php)
    {
        uploadPHP = php;
    }
    void Start()
    {
       instance = this;
        Debug.Log("main_url=" + main_url);
        Debug.Log("image_url=" + image_url);
        Debug.Log("xml_url="+ xml_url);
        Debug.Log("uploadPHP="+ uploadPHP);
    }
    /// <summary>
    /// Asks for a 200-by-200 window starting at (wx, wz): wx=400, wz=-200 sends end_wx=600,
    /// end_wz=0.
    /// </summary>
    public IEnumerator getTotalmap(int wx, int wz, System.Action<UnityWebRequest> callback)
    {
        WWWForm form = new WWWForm();

        form.AddField("start_wx", wx);
        form.AddField("start_wz", wz);
        form.AddField("end_wx", wx + 200);
        form.AddField("end_wz", wz + 200);

        using UnityWebRequest itemsData = UnityWebRequest.Post(getMainUrl() + "u_totalmap.php", form);

        yield return itemsData.SendWebRequest();

        // The callback runs even after an error, so it must check error itself. The request is
        // disposed when this coroutine ends, so the callback must read what it needs before it
        // returns.
        if (itemsData.error != null)
        {
            print("error");
        }

        callback(itemsData);
    }
    /// <summary>
    /// Same as getTotalmap but for a 20-by-20 window.
    /// </summary>
    public IEnumerator getMinimap(int wx, int wz, System.Action<UnityWebRequest> callback)
    {
        WWWForm form = new WWWForm();

        form.AddField("start_wx", wx);
        form.AddField("start_wz", wz);
        form.AddField("end_wx", wx + 20);
        form.AddField("end_wz", wz + 20);

        using UnityWebRequest itemsData = UnityWebRequest.Post(getMainUrl() + "u_connect.php", form);

        yield return itemsData.SendWebRequest();

        if (itemsData.error != null)
        {
            print("error");
        }

        callback(itemsData);

    }


    /// <summary>
    /// While isModify is set, saving is refused. Only a successful modify clears it.
    /// </summary>
    public void ClickSave(MapData _data)
    {
        if (!isModify)
        {
            // The screenshot is taken first; StartSave then runs as its callback with the same
            // data.
            CaptureUploadScript.instance.ClickScreenShot(StartSave, _data);
        }
        else
        {
            Debug.Log("저장말고 수정하세요!");
        }


    }
    public void Save()
    {

    }
    public void StartSave(MapData _data)
    {
        StartCoroutine(saveItem(_data));
    }
    IEnumerator saveItem(MapData _data)
    {
        //이걸 저장해준다. 

        WWWForm form = new WWWForm();

        form.AddField("coordinate_x", _data.coordinate_x);
        // y is always sent as 0; items live on the x/z plane.
        form.AddField("coordinate_y", 0);
        form.AddField("coordinate_z", _data.coordinate_z);
        form.AddField("item_category", _data.item_category);
        form.AddField("item_name", _data.item_name);
        form.AddField("item_owner", _data.item_owner);
        form.AddField("item_url", _data.item_url);
        form.AddField("user_uid", _data.user_uid);
        form.AddField("email", _data.email);
        form.AddField("pay", _data.pay);
        form.AddField("img_url", _data.img_url);


        using UnityWebRequest itemsData = UnityWebRequest.Post(getMainUrl() + "u_save.php", form);

        yield return itemsData.SendWebRequest();

        if (itemsData.error == null)
        {
            string result = itemsData.downloadHandler.text;

            // Save replies are matched exactly as a code followed by a space. Any other text falls
            // through to the raw print.
            string Success = "100" + " ";
            string CoordinateSaveError = "101" + " ";
            string CategorydError = "102" + " ";
            string CoordinateError = "103" + " ";
            string SaveError = "104" + " ";
            string Modify = "105" + " ";


            if (result.Equals(CategorydError))
            {
                print("카테고리가 존재하지 않습니다");
            }
            else if (result.Equals(CoordinateError))
            {
                print("좌표가 이미 존재합니다");
            }
            else if (result.Equals(CoordinateSaveError))
            {
                print("좌표저장을 실패하였습니다");
            }
            else if (result.Equals(SaveError))
            {
                print("아이템 저장에 실패하였습니다. 다시 시도해주세요");
            }

            else if (result.Equals(Success))
            {
                print("저장완료");
                // Only a successful save clears the pending XML document and file name.
                XmlUploadScript.instance.docu = null;
                XmlUploadScript.instance.file_name = "";
            }
            else if (result.Equals(Modify))
            {
                // This reply is only logged; it does not set isModify.
                print("수정요청");
            }

            else
            {
                print(result);
            }
        }
        else
        {
            print("error");
        }
    }

    public void Modify(MapData _data)
    {
        CaptureUploadScript.instance.ClickScreenShot(StartModify, _data);
    }
    void StartModify(MapData _data)
    {
        StartCoroutine(modifyItem(_data));
    }
    IEnumerator modifyItem(MapData _data)
    {
        WWWForm form = new WWWForm();

        form.AddField("coordinate_x", _data.coordinate_x);
        form.AddField("coordinate_y", 0);
        form.AddField("coordinate_z", _data.coordinate_z);
        form.AddField("item_category", _data.item_category);
        form.AddField("item_name", _data.item_name);
        form.AddField("item_owner", _data.item_owner);
        form.AddField("item_url", _data.item_url);
        form.AddField("user_uid", _data.user_uid);
        form.AddField("email", _data.email);
        form.AddField("pay", _data.pay);
        form.AddField("img_url", _data.img_url);

        using UnityWebRequest itemsData = UnityWebRequest.Post(getMainUrl() + "u_modify.php", form);


        yield return itemsData.SendWebRequest();

        if (itemsData.error == null)
        {
            string result = itemsData.downloadHandler.text;

            string Success = "100" + " ";
            string ItemError = "101" + " ";
            string AccountError = "102" + " ";


            if (result.Equals(Success))
            {
                // Reopens the save path for the next CheckDB call.
                isModify = false;
                modify_data = null;
                Debug.Log("수정 성공");
            }
            else if (result.Equals(ItemError))
            {
                Debug.Log("아이템이 존재하지 않습니다");
            }
            else if (result.Equals(AccountError))
            {
                Debug.Log("본인 소유의 아이템이 아닙니다");
            }
            else
            {
                print(result);
            }

        }
        else
        {
            print("error");
        }

    }

    /// <summary>
    /// Once isModify is set, the server check is skipped. isSave=true then ends in ClickSave's
    /// refusal message, and false goes straight to Modify.
    /// </summary>
    public void CheckDB(MapData _data,bool isSave)
    {
        if (isModify)
        {
            if (isSave)
            {
                ClickSave(_data);
            }
            else
            {
                Modify(_data);
            }
        }
        else
        {
            StartCoroutine(CheckingDatabase(_data, isSave));
        }

    }
    IEnumerator CheckingDatabase(MapData _data,bool isSave)
    {
        WWWForm form = new WWWForm();

        form.AddField("coordinate_x", _data.coordinate_x);
        form.AddField("coordinate_y", 0);
        form.AddField("coordinate_z", _data.coordinate_z);
        form.AddField("user_uid", _data.user_uid);


        using UnityWebRequest itemsData = UnityWebRequest.Post(main_url + "u_checkDB.php", form);


        yield return itemsData.SendWebRequest();

        if (itemsData.error == null)
        {
            string result = itemsData.downloadHandler.text;

            // Unlike the save and modify replies, these codes are compared without a trailing
            // space.
            string NoExistItem = "100";
            string ExistItem = "101";
            string AccountError = "102";


            if (result.Equals(NoExistItem))
            {
                if (isSave)
                {
                    ClickSave(_data);
                }
                else
                {
                    Debug.Log("아이템이 존재하지 않습니다");
                }
            }
            else if (result.Equals(ExistItem))
            {
                if (isSave)
                {
                    // Finding an item when trying to save switches this manager into modify mode
                    // until a modify succeeds.
                    isModify = true;
                    Debug.Log("아이템이 이미 존재합니다");
                }
                else
                {
                    Modify(_data);
                }
            }
            else if (result.Equals(AccountError))
            {
                Debug.Log("본인 소유의 아이템이 아닙니다");
            }

            else
            {
                print(result);
            }
        }
        else
        {
            Debug.Log("아이템 확인에 실패하였습니다. 다시 시도해주세요");
            print("error");
        }

    }
}
