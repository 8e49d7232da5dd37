/*
 * Keeps the 3 x 3 block of rooms around the current position. LoadWorld asks DataBaseManager for
 * the area starting at (wx-1, wz-1) and parses its semicolon-separated JSON records. SetDatas then
 * fills the grid, creates or refreshes an object for each room with an item, and destroys those
 * out of range. Awake fills the grid with empty records around (0,0), so it never holds nulls
 * before the first reply.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class WorldDataManager : MonoBehaviour
{
    public static WorldDataManager instance;

    //datas[i, j] = 방 (wx - 1 + j, wz + 1 - i)
    public MapData[,] datas = new MapData[3, 3];
    public int viewPoint;

    List<GameObject> rooms = new List<GameObject>();

    void Awake()
    {
        instance = this;
        SetDatas(0, 0, new List<MapData>());
    }

    void Start()
    {
        LoadWorld();
    }

    public void changeViewPoint(int dir)
    {
        viewPoint = dir;
    }

    public void LoadWorld()
    {
        int wx = IOcontrol.IO.wx;
        int wz = IOcontrol.IO.wz;
        StartCoroutine(DataBaseManager.instance.getMinimap(wx - 1, wz - 1, (UnityWebRequest www) =>
        {
            // A reply for a position that has since changed is dropped, so a slow answer cannot
            // overwrite newer rooms.
            if (www.error != null || wx != IOcontrol.IO.wx || wz != IOcontrol.IO.wz)
            {
                return;
            }
            List<MapData> items = new List<MapData>();
            string[] result = www.downloadHandler.text.Split(';');
            // The last piece after the final ';' is skipped, e.g. "a;b;" splits into three and
            // yields two records.
            for (int i = 0; i < result.Length - 1; i++)
            {
                items.Add(JsonUtility.FromJson<MapData>(result[i]));
            }
            SetDatas(wx, wz, items);
        }));
    }

    void SetDatas(int wx, int wz, List<MapData> items)
    {
        List<GameObject> kept = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // E.g. wx 2, wz 5: datas[0,0] is room (1,6) and datas[2,2] is room (3,4).
                int x = wx - 1 + j;
                int z = wz + 1 - i;
                datas[i, j] = items.Find(d => d.coordinate_x == x && d.coordinate_z == z);
                if (datas[i, j] == null)
                {
                    // A coordinate without a record gets an empty placeholder and no room object.
                    datas[i, j] = new MapData { coordinate_x = x, coordinate_z = z };
                    continue;
                }
                kept.Add(MakeRoom(datas[i, j]));
                XmlUploadScript.instance.Download(datas[i, j].item_url);
            }
        }
        //범위 밖의 방 삭제
        foreach (GameObject room in rooms)
        {
            if (!kept.Contains(room))
            {
                Transform folder = room.transform.parent;
                // If another kept room shares this room's WX folder, only the room is destroyed;
                // otherwise the whole folder goes with it.
                Destroy(kept.Exists(r => r.transform.parent == folder) ? room : folder.gameObject);
            }
        }
        rooms = kept;
    }

    //WX{x} > WX{x}WZ{z} > url, itemname, username
    GameObject MakeRoom(MapData data)
    {
        string name = "WX" + data.coordinate_x + "WZ" + data.coordinate_z;
        // An existing room with the same name is reused, and only its texts are refreshed.
        GameObject room = rooms.Find(r => r.name == name);
        if (room == null)
        {
            GameObject folder = GameObject.Find("WX" + data.coordinate_x);
            if (folder == null)
            {
                folder = new GameObject("WX" + data.coordinate_x);
            }
            room = new GameObject(name);
            room.transform.parent = folder.transform;
            foreach (string part in new string[] { "url", "itemname", "username" })
            {
                // Children are created in the order url, itemname, username, which the index-based
                // GetChild calls below depend on.
                new GameObject(name + part).AddComponent<TextMeshProUGUI>().transform.parent = room.transform;
            }
        }
        room.transform.GetChild(0).GetComponent<TMP_Text>().text = data.item_url;
        room.transform.GetChild(1).GetComponent<TMP_Text>().text = data.item_name;
        room.transform.GetChild(2).GetComponent<TMP_Text>().text = data.item_owner;
        return room;
    }
}
