using System.IO;
using UnityEngine;
[System.Serializable]
public class Data
{
    public string email;
    public Vector3 worldPosition;
    
}
/// <summary>
/// Publishes itself as instance on Start and restores the saved email and world position from a
/// JSON file in persistentDataPath. It saves again on quit. MinimapManager.instance must already be
/// set when Start runs.
/// </summary>
public class DataController : MonoBehaviour
{
    private string DataFileName = "PapaBlockData.json";

    public static DataController instance;
    private void Start()
    {
        instance = this;
        LoadData();
        
    }
    public void LoadData()
    {
        
        Data data = new Data();
        string FilePath = Path.Combine(Application.persistentDataPath, DataFileName);
        Debug.Log(FilePath);
        // On first run there is no file, so the current state is written out and later loads find
        // one.
        if (File.Exists(FilePath))
        {
            data=JsonUtility.FromJson<Data>(File.ReadAllText(FilePath));

            MinimapManager.instance.SetEmail(data.email);
            // Only x and z are restored, and the cast truncates toward zero: (12.7, 3, -4.2)
            // becomes SetWorldItem(12, 0, -4).
            MinimapManager.instance.MapUI.GetComponent<UI_Controller>().SetWorldItem((int)data.worldPosition.x,0, (int)data.worldPosition.z);
            Debug.Log("Load fin");
            Debug.Log("email : " + data.email);
            Debug.Log(string.Format("world point : {0}", data.worldPosition));



        }
        else
        {
            SaveData();
        }
        
    }
    public void SaveData()
    {
        Data data = new Data();
        data.email = MinimapManager.instance.GetEmail();
        Debug.Log(MinimapManager.instance.MapUI.GetComponent<UI_Controller>().GetWorldItem());
        data.worldPosition = MinimapManager.instance.MapUI.GetComponent<UI_Controller>().GetWorldItem();
        
        string json = JsonUtility.ToJson(data);

        File.WriteAllText(Path.Combine(Application.persistentDataPath, DataFileName), json);
        Debug.Log("Save fin");
        Debug.Log("email : " + data.email);
        Debug.Log(string.Format("world point : {0}", data.worldPosition));
    }
    private void OnApplicationQuit()
    {
        SaveData();
        Debug.Log("종료");
    }
}
