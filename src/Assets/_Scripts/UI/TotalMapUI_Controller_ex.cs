using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Whole-map panel. Four quadrant button grids sit around a center snapped to a multiple of 199,
/// over a 399x399 texture that marks occupied cells in black.
/// </summary>
public class TotalMapUI_Controller_ex : MonoBehaviour
{
    [Header("전체 캔버스")]
    [SerializeField]
    private GameObject canvas; 
    [Header("전체맵 UI")]
    [SerializeField]
    private RawImage wholeMap;
    Texture2D _texture;
    [Header("패널 컨트롤")]
    [SerializeField]
    [Tooltip("1사분면")]
    private GameObject[] items1;
    [SerializeField]
    [Tooltip("2사분면")]
    private GameObject[] items2; 
    [SerializeField]
    [Tooltip("3사분면")]
    private GameObject[] items3;
    [SerializeField]
    [Tooltip("4사분면")]
    private GameObject[] items4;
    List<GameObject[]> itemList = new List<GameObject[]>();
    [Header("좌표 컨트롤")]
    [SerializeField]
    private Text start_coordinate_1;
    [SerializeField]
    private Text start_coordinate_2;
    [SerializeField]
    private Text start_coordinate_3;
    [SerializeField]
    private Text start_coordinate_4;
    Vector3 record = Vector3.zero;
    [HideInInspector]
    public int current_quadrant = -1;
    [Header("디테일 패널 컨트롤")]
    [SerializeField]
    private Text current_coordinate_txt;
    [SerializeField]
    private Color unselect_color;
    [SerializeField]
    private Color select_color;
    int center_x;
    int center_z;
    int position_x;
    int position_z;
    int position_quadrant;
    int current_index;

    #region TEST

    /// <summary>
    /// Fixed sample items. TotalmapSetting clears and refills data_list from them on every call.
    /// </summary>
    List<MapData> data_list = new List<MapData>();
    List<MapData> current_data_list = new List<MapData>();
    
    MapData data1 = new MapData("my_car1", "cars", "soltario1", 1, 0, 0);
    MapData data2 = new MapData("my_car2", "cars", "soltario2", 4, 0, 2);
    MapData data3 = new MapData("my_car3", "cars", "soltario3", 6, 0, 10);
    MapData data4 = new MapData("my_car4", "cars", "soltario4", 6, 0, 19);
    MapData data5 = new MapData("my_car5", "cars", "soltario5", 12, 0, 13);
    MapData data6 = new MapData("my_car6", "cars", "soltario6", 15, 0, 2);
    MapData data7 = new MapData("my_boy1", "boys", "soltario7", 16, 0, 5);
    MapData data8 = new MapData("my_boy2", "boys", "soltario8", 5, 0, 22);
    MapData data9 = new MapData("my_boy3", "boys", "soltario9", 19, 0, 7);
    MapData data10 = new MapData("my_boy4", "boys", "soltario10", 19, 0, 19);
    MapData data11 = new MapData("my_boy1", "boys", "soltario11", 40, 0, 5);
    MapData data12 = new MapData("my_boy2", "boys", "soltario12", 0, 0, 12);
    MapData data13 = new MapData("my_boy3", "boys", "soltario13", -20, 0, 3);
    MapData data14 = new MapData("my_boy4", "boys", "soltario14", 19, 0, -19);
    MapData data15 = new MapData("my_boy1", "boys", "soltario15", -10, 0, -5);
    MapData data16 = new MapData("my_boy2", "boys", "soltario16", 28, 0, 1);
    MapData data17 = new MapData("my_boy3", "boys", "soltario17", -1, 0, 17);
    MapData data18 = new MapData("my_boy4", "boys", "soltario18", -8, 0, 2);

    #endregion

    /// <summary>
    /// Rebuilds the whole view around (focus_x, focus_z). record holds the accumulated arrow-button
    /// offset; the focus cell is highlighted only while it is zero.
    /// </summary>
    public void TotalmapSetting(int focus_x, int focus_z, int record_x = 0, int record_z = 0, MapPosition map = MapPosition.Position_1)
    {

        data_list.Clear();
        data_list.Add(data1);
        data_list.Add(data2);
        data_list.Add(data3);
        data_list.Add(data4);
        data_list.Add(data5);
        data_list.Add(data6);
        data_list.Add(data7);
        data_list.Add(data8);
        data_list.Add(data9);
        data_list.Add(data10);
        data_list.Add(data11);
        data_list.Add(data12);
        data_list.Add(data13);
        data_list.Add(data14);
        data_list.Add(data15);
        data_list.Add(data16);
        data_list.Add(data17);
        data_list.Add(data18);

        record = new Vector3(record_x, 0, record_z);
        current_quadrant = -1;
        itemList.Clear();
        itemList.Add(items1);
        itemList.Add(items2);
        itemList.Add(items3);
        itemList.Add(items4);
        PanelSetting();
        position_x = focus_x;
        position_z = focus_z;
        // The camera position is cast to int before dividing, so it truncates toward zero:
        // x=-350.6 shows -1, and anything from -199 to 199 shows 0.
        current_coordinate_txt.text = string.Format("({0}, {1})", (int)Camera.main.transform.position.x / 200, (int)Camera.main.transform.position.z / 200);
        int _x = Math.Abs(position_x);
        int _z = Math.Abs(position_z);
        // Snaps to the nearest multiple of 199 by magnitude, with ties going away from zero. 250
        // gives 199 (51 below vs 148 above), 350 gives 398, -350 gives -398 and 0 gives 0.
        center_x = (_x - ((_x / 199) * 199) < ((_x / 199 + 1) * 199) - _x ? position_x / 199 : position_x > 0 ? position_x / 199 + 1 : position_x / 199 - 1) * 199;
        center_z = (_z - ((_z / 199) * 199) < ((_z / 199 + 1) * 199) - _z ? position_z / 199 : position_z > 0 ? position_z / 199 + 1 : position_z / 199 - 1) * 199;
        CoordinateSetting();
        PixelSetting();
        // Quadrants relative to the center: 0 is +x+z, 1 is -x+z, 2 is -x-z, 3 is +x-z. A zero
        // offset counts as positive.
        if (position_x - center_x >= 0 && position_z - center_z >= 0)
        {
            position_quadrant = 0;
        }
        else if (position_x - center_x < 0 && position_z - center_z >= 0)
        {
            position_quadrant = 1;
        }
        else if (position_x - center_x < 0 && position_z - center_z < 0)
        {
            position_quadrant = 2;
        }
        else if (position_x - center_x >= 0 && position_z - center_z < 0)
        {
            position_quadrant = 3;
        }
        // A focus on either world axis takes its quadrant from the map argument instead.
        if(position_x == 0 || position_z == 0)
        {
            position_quadrant = (int)map;
        }
        // Index into a 5-wide grid of 20-unit cells, row-major on z. Focus (250, 60) with center
        // (199, 0) gives 51/20=2 plus (60/20)*5=15, so 17.
        current_index = Math.Abs(Math.Abs(position_x) - Math.Abs(center_x)) / 20 + (Math.Abs(Math.Abs(position_z) - Math.Abs(center_z)) / 20) * 5;
        if (record == Vector3.zero) ButtonCallback(position_quadrant, current_index);
    }
    /// <summary>
    /// Converts the selected quadrant and cell into the world coordinates the minimap opens at.
    /// </summary>
    public void EnterMinimap()
    {
        int index_x = current_index % 5;
        int index_z = current_index / 5;
        int world_quadrant = 0;
        // If no cell was clicked, the quadrant of the focus is used.
        if (current_quadrant == -1) current_quadrant = position_quadrant;

        // world_quadrant is the world quadrant the selected cell lies in. When the center sits on
        // an axis, the side of the selected panel decides it.
        if (center_x == 0 && center_z == 0)
        {
            world_quadrant = current_quadrant;
        }
        else if (center_x == 0 || center_z == 0)
        {
            if (center_x == 0)
            {
                if (center_z > 0)
                {
                    world_quadrant = (current_quadrant == 0 || current_quadrant == 3) ? 0 : 1;
                }
                else
                {
                    world_quadrant = (current_quadrant == 0 || current_quadrant == 3) ? 3 : 2;
                }
            }
            else
            {
                if (center_x > 0)
                {
                    world_quadrant = (current_quadrant == 0 || current_quadrant == 1) ? 0 : 3;
                }
                else 
                {
                    world_quadrant = (current_quadrant == 0 || current_quadrant == 1) ? 1 : 2;
                }
            }
        }
        else if (center_x > 0 && center_z > 0)
        {
            world_quadrant = 0;
        }
        else if (center_x < 0 && center_z > 0)
        {
            world_quadrant = 1;
        }
        else if (center_x < 0 && center_z < 0)
        {
            world_quadrant = 2;
        }
        else
        {
            world_quadrant = 3;
        }
        int x_sign = current_quadrant == 0 || current_quadrant == 3 ? 1 : -1;
        int z_sign = current_quadrant == 0 || current_quadrant == 1 ? 1 : -1;
        // When the panel runs against the world quadrant's direction, the cell edge 19 units
        // further out is passed, so the coordinate is always the cell edge nearest the world
        // origin. With center_x 199, panel 1 and index_x 0 this gives 180; with panel 0 it gives
        // 199.
        int x_far = (world_quadrant == 0 || world_quadrant == 3 ? 1 : -1) != x_sign ? 19 : 0;
        int z_far = (world_quadrant == 0 || world_quadrant == 1 ? 1 : -1) != z_sign ? 19 : 0;
        canvas.GetComponent<UI_Controller>().MoveMiniMap();
        canvas.GetComponent<UI_Controller>().MiniMap.GetComponent<MiniMapUI_Controller>().MinimapSetting(world_quadrant, center_x + x_sign * (index_x * 20 + x_far), center_z + z_sign * (index_z * 20 + z_far), MapStatus.Map_20);
    }
    /// <summary>
    /// With no pending offset, the move starts from the selected cell. Otherwise it starts from the
    /// last focus. Either way record grows by 199, so later moves use position_x/position_z until a
    /// cell is clicked.
    /// </summary>
    public void OnUp()
    {
        if (record == Vector3.zero)
        {
            int index_x = current_index % 5;
            int index_z = current_index / 5;
            int temp_x;
            int temp_z;
            switch (current_quadrant)
            {
                case 0:
                    temp_x = center_x + index_x * 20;
                    temp_z = center_z + index_z * 20;
                    TotalmapSetting(temp_x, temp_z + 199, (int)record.x, (int)record.z + 199);
                    break;
                case 1:
                    temp_x = center_x - index_x * 20;
                    temp_z = center_z + index_z * 20;
                    TotalmapSetting(temp_x, temp_z + 199, (int)record.x, (int)record.z + 199);
                    break;
                case 2:
                    temp_x = center_x - index_x * 20;
                    temp_z = center_z - index_z * 20;
                    TotalmapSetting(temp_x, temp_z + 199, (int)record.x, (int)record.z + 199);
                    break;
                case 3:
                    temp_x = center_x + index_x * 20;
                    temp_z = center_z - index_z * 20;
                    TotalmapSetting(temp_x, temp_z + 199, (int)record.x, (int)record.z + 199);
                    break;
                default:
                    TotalmapSetting(index_x, index_z + 199, (int)record.x, (int)record.z + 199);
                    break;
            }            
        }
        else TotalmapSetting(position_x, position_z + 199, (int)record.x, (int)record.z + 199);
    }
    /// <summary>
    /// Mirror of OnUp: shifts z by -199.
    /// </summary>
    public void OnDown()
    {
        if (record == Vector3.zero)
        {
            int index_x = current_index % 5;
            int index_z = current_index / 5;
            int temp_x = 0;
            int temp_z = 0;
            switch (current_quadrant)
            {
                case 0:
                     temp_x = center_x + index_x * 20;
                     temp_z = center_z + index_z * 20;
                    TotalmapSetting(temp_x, temp_z - 199, (int)record.x, (int)record.z - 199);
                    break;
                case 1:
                    temp_x = center_x - index_x * 20;
                    temp_z = center_z + index_z * 20;
                    TotalmapSetting(temp_x, temp_z - 199, (int)record.x, (int)record.z - 199);
                    break;
                case 2:
                    temp_x = center_x - index_x * 20;
                    temp_z = center_z - index_z * 20;
                    TotalmapSetting(temp_x, temp_z - 199, (int)record.x, (int)record.z - 199);
                    break;
                case 3:
                    temp_x = center_x + index_x * 20;
                    temp_z = center_z - index_z * 20;
                    TotalmapSetting(temp_x, temp_z - 199, (int)record.x, (int)record.z - 199);
                    break;
                default:
                    TotalmapSetting(index_x, index_z - 199, (int)record.x, (int)record.z - 199);
                    break;
            }            
        }
        else TotalmapSetting(position_x, position_z - 199, (int)record.x, (int)record.z - 199);
    }
    /// <summary>
    /// Mirror of OnUp along x: shifts by +199.
    /// </summary>
    public void OnRight()
    {
        if (record == Vector3.zero)
        {
            int index_x = current_index % 5;
            int index_z = current_index / 5;
            int temp_x = 0;
            int temp_z = 0;
            switch (current_quadrant)
            {
                case 0:
                    temp_x = center_x + index_x * 20;
                    temp_z = center_z + index_z * 20;
                    TotalmapSetting(temp_x + 199, temp_z, (int)record.x + 199, (int)record.z);
                    break;
                case 1:
                    temp_x = center_x - index_x * 20;
                    temp_z = center_z + index_z * 20;
                    TotalmapSetting(temp_x + 199, temp_z, (int)record.x + 199, (int)record.z);
                    break;
                case 2:
                    temp_x = center_x - index_x * 20;
                    temp_z = center_z - index_z * 20;
                    TotalmapSetting(temp_x + 199, temp_z, (int)record.x + 199, (int)record.z);
                    break;
                case 3:
                    temp_x = center_x + index_x * 20;
                    temp_z = center_z - index_z * 20;
                    TotalmapSetting(temp_x + 199, temp_z, (int)record.x + 199, (int)record.z);
                    break;
                default:
                    TotalmapSetting(index_x + 199, index_z, (int)record.x + 199, (int)record.z);
                    break;
            }
            
        }
        else TotalmapSetting(position_x + 199, position_z, (int)record.x + 199, (int)record.z);
    }
    /// <summary>
    /// Mirror of OnRight: shifts x by -199.
    /// </summary>
    public void OnLeft()
    {
        if (record == Vector3.zero)
        {
            int index_x = current_index % 5;
            int index_z = current_index / 5;
            int temp_x = 0;
            int temp_z = 0;
            switch (current_quadrant)
            {
                case 0:
                    temp_x = center_x + index_x * 20;
                    temp_z = center_z + index_z * 20;
                    TotalmapSetting(temp_x - 199, temp_z, (int)record.x - 199, (int)record.z);
                    break;
                case 1:
                    temp_x = center_x - index_x * 20;
                    temp_z = center_z + index_z * 20;
                    TotalmapSetting(temp_x - 199, temp_z, (int)record.x - 199, (int)record.z );
                    break;
                case 2:
                    temp_x = center_x - index_x * 20;
                    temp_z = center_z - index_z * 20;
                    TotalmapSetting(temp_x - 199, temp_z, (int)record.x - 199, (int)record.z);
                    break;
                case 3:
                    temp_x = center_x + index_x * 20;
                    temp_z = center_z - index_z * 20;
                    TotalmapSetting(temp_x - 199, temp_z, (int)record.x - 199, (int)record.z);
                    break;
                default:
                    TotalmapSetting(index_x - 199, index_z, (int)record.x - 199, (int)record.z);
                    break;
            }
        }
        else TotalmapSetting(position_x - 199, position_z, (int)record.x - 199, (int)record.z);
    }
    void CoordinateSetting()
    {
        // Labels mark the texture's edges, 99 units from the center along each axis.
        start_coordinate_1.text = string.Format("({0},{1})", center_x + 99, center_z);
        start_coordinate_2.text = string.Format("({0},{1})", center_x, center_z + 99);
        start_coordinate_3.text = string.Format("({0},{1})", center_x - 99, center_z);
        start_coordinate_4.text = string.Format("({0},{1})", center_x, center_z - 99);
    }
    /// <summary>
    /// Only odd pixel positions stand for world cells, giving 199 cells per side from center-99 to
    /// center+99 with white gap pixels between them. Rows are written flipped because pixel row 0
    /// is the bottom, so +z ends up at the top.
    /// </summary>
    void PixelSetting()
    {
        // Textures are not freed by dropping the reference, so the previous one is destroyed
        // before it is replaced.
        Destroy(_texture);
        _texture = new Texture2D(399, 399);
        Color[] cs = _texture.GetPixels();
        int k = 0;
        int index = 0;
        for (int i = 0; i < 399; i++)
        {
            for (int j = 0; j < 399; j++)
            {
                index = ((399 - 1) - j) * 399 + i;
                if (i % 2 == 1 && j % 2 == 1)
                {
                    int pixel_x = i / 2 - 99;
                    int pixel_z = (j / 2 - 99) * -1;
                    pixel_x += center_x;
                    pixel_z += center_z;
                    k++;
                    if(data_list.Find(tmp => (tmp.coordinate_x == pixel_x && tmp.coordinate_z == pixel_z)) != null)
                    {
                        cs[index] = Color.black;
                        k++;
                    }
                    else
                    {
                        cs[index] = Color.white;
                    }

                }
                else
                {
                   cs[index] = Color.white;
                }
            }
        }
        _texture.SetPixels(cs);
        _texture.Apply();
        wholeMap.texture = _texture;
    }
    /// <summary>
    /// Old listeners are removed first so repeated setups don't stack handlers. The loop indices
    /// are copied because the lambdas would otherwise share the loop variables.
    /// </summary>
    void PanelSetting()
    {
        for(int i=0;i<itemList.Count;i++)
        {
            for(int j=0;j<itemList[i].Length;j++)
            {
                int _i = i;
                int _j = j;
                itemList[i][j].GetComponent<Image>().color = unselect_color;
                itemList[i][j].GetComponent<Button>().onClick.RemoveAllListeners();
                itemList[i][j].GetComponent<Button>().onClick.AddListener(() => ButtonCallback(_i, _j));
            }

        }
    }
    public void ButtonCallback(int quadrant, int index)
    {
        // The quadrant*100+index key stays unique only while each panel array has fewer than 100
        // entries.
        int current_total_index = current_quadrant * 100 + current_index;
        int next_total_index = quadrant * 100 + index;
        // Clicking the already-selected cell changes nothing.
        if (current_total_index != next_total_index)
        {
            if (current_quadrant != -1)
            {
                itemList[current_quadrant][current_index].GetComponent<Image>().color = unselect_color;
            }
            itemList[quadrant][index].GetComponent<Image>().color = select_color;
            current_index = index;
            current_quadrant = quadrant;
            // A click clears the pending offset, so the next arrow move starts from the clicked
            // cell.
            record.x = 0;
            record.z = 0;
        }
    }
}
