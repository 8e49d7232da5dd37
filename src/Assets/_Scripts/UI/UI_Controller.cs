using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches between the total map, minimap and test panel, and holds the target world position and
/// the map data lists.
/// </summary>
public class UI_Controller : MonoBehaviour
{

    public static UI_Controller instance;

    [Header("맵오브젝트")]
    public GameObject TotalMap = null;
    public GameObject MiniMap = null;
    public GameObject TestPanel = null;
    [Header("거리")]
    [SerializeField]
    private Vector3 distance;

    private Vector3 worldItem = Vector3.zero;

    private List<string> category_list = new List<string>() { "cars", "airplanes", "boys", "castle", "etc" };
    private List<MapData> data_list = new List<MapData>();

    private List<TotalMapData> totalData_list = new List<TotalMapData>();
    private System.Random rnd = new System.Random();

    [SerializeField]
    private GameObject myIO;
    void Start()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {

        // Either press order works: N pressed while Ctrl is held, or Ctrl pressed while N is held.
        if ((Input.GetKeyDown(KeyCode.N) && Input.GetKey(KeyCode.LeftControl)) || (Input.GetKeyDown(KeyCode.LeftControl) && Input.GetKey(KeyCode.N)))
        {
            MapAct();
        }

    }
    public void MapAct()
    {
        // worldItem is refreshed from IOcontrol before ControlMap runs, so GetWorldItem returns
        // the current target by then.
        worldItem.x = myIO.GetComponent<IOcontrol>().GetWx();
        worldItem.z = myIO.GetComponent<IOcontrol>().GetWz();

        Debug.Log("targetX="+worldItem.x);
        Debug.Log("targetZ=" + worldItem.z);

        MinimapManager.instance.ControlMap();
    }

    public Vector3 GetDistance()
    {
        return distance;
    }
    /// <summary>
    /// wy is stored but never forwarded; IOcontrol only receives x and z.
    /// </summary>
    public void SetWorldItem(int wx = 0, int wy = 0, int wz = 0)
    {
        worldItem = new Vector3(wx, wy, wz);
        myIO.GetComponent<IOcontrol>().SetWx(wx);
        myIO.GetComponent<IOcontrol>().SetWz(wz);
        myIO.GetComponent<IOcontrol>().SetTarget();
    }
    public Vector3 GetWorldItem()
    {
        return worldItem;
    }
    public void AddMinimapData(MapData data)
    {
        data_list.Add(data);
    }
    /// <summary>
    /// Returns the live list, so callers' changes show up here.
    /// </summary>
    public List<MapData> GetMinimapData()
    {
        return data_list;
    }
    public void ClearMiniMap()
    {
        data_list.Clear();
    }
    public void AddTotalMapData(TotalMapData data)
    {
        totalData_list.Add(data);
    }
    public List<TotalMapData> GetTotalMapData()
    {
        return totalData_list;
    }
    public void ClearTotalMap()
    {
        totalData_list.Clear();
    }
    /// <summary>
    /// Replaces data_list with random items in all four quadrants. Only the first loop starts i and
    /// j at 0, so the x=0 and z=0 lines are filled once. Items can repeat coordinates because z is
    /// j times a random factor.
    /// </summary>
    public void MakeDummyData()
    {
        List<MapData> new_data = new List<MapData>();

        for (int i = 0; i < 100; i++)
        {
            for (int j = 0, count = rnd.Next(0, 100); j < count; j++)
            {
                int temp = rnd.Next(1, 30);
                new_data.Add(new MapData($"{i}_item", category_list[rnd.Next(0, 5)], "soltario", i, 0, j * temp));
            }
        }
        for (int i = 1; i < 100; i++)
        {
            for (int j = 1, count = rnd.Next(0, 100); j < count; j++)
            {
                int temp = rnd.Next(1, 30);
                new_data.Add(new MapData($"{i}_item", category_list[rnd.Next(0, 5)], "soltario", -1 * i, 0, j * temp));
            }
        }
        for (int i = 1; i < 100; i++)
        {
            for (int j = 1, count = rnd.Next(0, 100); j < count; j++)
            {
                int temp = rnd.Next(1, 30);
                new_data.Add(new MapData($"{i}_item", category_list[rnd.Next(0, 5)], "soltario", i, 0, -1 * j * temp));
            }
        }
        for (int i = 1; i < 100; i++)
        {
            for (int j = 1, count = rnd.Next(0, 100); j < count; j++)
            {
                int temp = rnd.Next(1, 30);
                new_data.Add(new MapData($"{i}_item", category_list[rnd.Next(0, 5)], "soltario", -1 * i, 0, -1 * j * temp));
            }
        }
        data_list = new_data;
    }
    public List<MapData> GetDummyData()
    {
        return data_list;
    }


    public void MoveTotalMap()
    {
        TestPanel.SetActive(false);
        TotalMap.SetActive(true);
        MiniMap.SetActive(false);
    }


    public void MoveMiniMap()
    {
        TestPanel.SetActive(false);
        TotalMap.SetActive(false);
        MiniMap.SetActive(true);
    }

    /// <summary>
    /// -1 marks "nothing selected" in both map controllers, so the next open starts from the focus
    /// again.
    /// </summary>
    public void OffMap()
    {
        TestPanel.SetActive(false);
        TotalMap.SetActive(false);
        TotalMap.GetComponent<TotalMapUI_Controller>().current_quadrant = -1;
        TotalMap.GetComponent<TotalMapUI_Controller>().current_index = -1;
        MiniMap.SetActive(false);
        MiniMap.GetComponent<MiniMapUI_Controller>().current_index = -1;
        MiniMap.GetComponent<MiniMapUI_Controller>().click_start_position_x = -1;
        MiniMap.GetComponent<MiniMapUI_Controller>().click_start_position_z = -1;
        MiniMap.GetComponent<MiniMapUI_Controller>().click_quadrant = -1;
        MiniMap.GetComponent<MiniMapUI_Controller>().ResetDetail();
    }
}
