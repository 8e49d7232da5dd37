using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.Networking;

public class XmlUploadScript : MonoBehaviour
{
    public static XmlUploadScript instance;

    public class XmlFile
    {
        public string item_url;
        public XmlDocument xml;
    }

    public XmlDocument docu;
    public string file_name = "";
    public List<XmlFile> myfiles = new List<XmlFile>();

    void Awake()
    {
        instance = this;
    }

    //주변 방의 xml을 한 번만 받아옴
    public void Download(string item_url)
    {
        // An entry exists while a download is still out, so a repeated call never starts a second
        // request.
        if (myfiles.Exists(f => f.item_url == item_url))
        {
            return;
        }
        XmlFile file = new XmlFile { item_url = item_url };
        myfiles.Add(file);
        StartCoroutine(DownloadXml(file));
    }

    IEnumerator DownloadXml(XmlFile file)
    {
        using UnityWebRequest www = UnityWebRequest.Get(DataBaseManager.instance.getXmlUrl() + file.item_url);
        yield return www.SendWebRequest();
        if (www.error != null)
        {
            Debug.Log(www.error);
            // Removed on failure so a later call can try again.
            myfiles.Remove(file);
            yield break;
        }
        XmlDocument xml = new XmlDocument();
        // No external DTDs or entities are fetched while parsing.
        xml.XmlResolver = null;
        try
        {
            xml.LoadXml(www.downloadHandler.text);
            // Saved only once it has parsed, under persistentDataPath by its item_url.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, file.item_url), www.downloadHandler.text);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            myfiles.Remove(file);
            yield break;
        }
        // Stays null until here, so a listed file may not be loaded yet.
        file.xml = xml;
    }
}
