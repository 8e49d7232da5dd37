using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Shows one 200x200 block of world coordinates as 100 panels, each 20x20. A panel index i covers x
/// offset i % 10 and z offset i / 10. A block is a start corner plus a quadrant: coordinates run
/// from start to start ± 199 away from the axes. Start 0 exists in all four quadrants, so the
/// quadrant is what tells them apart.
/// </summary>
public class TotalMapUI_Controller : MonoBehaviour  // 전체 맵을 제어
{
    [Header("카메라")]
    [SerializeField] private GameObject _camera;

    [Header("전체 캔버스")]
    [SerializeField] private GameObject canvas;

    [Header("전체맵 UI")]
    [SerializeField] private GameObject totalmap_ui;
    [SerializeField] private RawImage wholeMap;
    private Texture2D _texture;

    [Header("패널 컨트롤")]
    [SerializeField] private GameObject[] items;
    private GridLayoutGroup totalmap_contents;

    [Header("좌표 컨트롤")]
    [SerializeField] private Text start_coordinate_1;
    [SerializeField] private Text start_coordinate_2;
    [SerializeField] private Text start_coordinate_3;
    [SerializeField] private Text start_coordinate_4;

    [Header("디테일 패널 컨트롤")]
    [SerializeField] private Text current_coordinate_txt;

    [Header("버튼 컨트롤")]
    [SerializeField] private Button zoomIn;     // 이미지 전환
    [SerializeField] private Button upBtn;      // 위
    [SerializeField] private Button downBtn;    // 아래
    [SerializeField] private Button rightBtn;   // 오른쪽
    [SerializeField] private Button leftBtn;    // 왼쪽

    [Header("컬러 컨트롤")]
    [SerializeField] private Color unselect_color;      // 선택 X
    [SerializeField] private Color select_color;        // 선택 O
    [SerializeField] private Color recent_camera_color; // 현재 카메라 위치

    int position_start_x;         // 기준 값
    int position_start_z;

    int position_start_camera_index;
    int position_start_camera_x;           // 최신 카메라 값
    int position_start_camera_z;
    int position_start_camera_quadrant;
    MapPosition start_quadrant;            // 기준 값

    int position_x;               // 선택된 값
    int position_z;

    int position_search_x;        // 서버에 보낼 기준 값
    int position_search_z;

    int position_click_start_x;   // 패널 클릭 시점의 기준 값
    int position_click_start_z;

    int position_x_option;
    int position_z_option;

    /// <summary>
    /// -1 is set while a view is being rebuilt. Like 2, it leaves the buttons as they are.
    /// </summary>
    public int isNetworking;       // 0 = 진행 중, 1 = 진행 완료, 2 = 텍스처
    private TotalMapData _tdata;
    [HideInInspector] public int current_quadrant = -1;
    [HideInInspector] public int current_index = -1;

    Vector3 distance;
    Vector3 worldItem;

    List<Text> coordinates = new List<Text>();
    List<MapData> data_list = new List<MapData>();
    List<TotalMapData> data_list2 = new List<TotalMapData>();

    Stopwatch stopwatch = new Stopwatch();

    /// <summary>
    /// quadrant -1 means opening at the camera position: it derives the camera's quadrant and panel
    /// and remembers them. 0 to 3 come from the arrow moves and select Position_1 to Position_4.
    /// </summary>
    public void TotalmapSetting(int start_x, int start_z, int quadrant = -1)
    {
        data_list2 = canvas.GetComponent<UI_Controller>().GetTotalMapData();
        worldItem = canvas.GetComponent<UI_Controller>().GetWorldItem();

        isNetworking = -1;
        totalmap_contents = totalmap_ui.GetComponent<GridLayoutGroup>();

        PanelSetting();   // 패널 초기화

        // Set before the switch, because ButtonCallback below stores these values as the block of
        // the selection.
        position_start_x = start_x;        // 전체 맵의 기준 좌표를 설정
        position_start_z = start_z;

        switch (quadrant)
        {
            case -1:
                int value_x = (int)worldItem.x;
                int value_z = (int)worldItem.z;

                // Panel column and row inside the block, each 0 to 9. For x = 437 and z = -65: 37
                // / 20 = 1 and 65 / 20 = 3, giving index 31.
                int temp_x = (Mathf.Abs(value_x) % 200) / 20;
                int temp_z = (Mathf.Abs(value_z) % 200) / 20;

                if (value_x >= 0 && value_z >= 0)
                {
                    start_quadrant = MapPosition.Position_1;
                }
                else if (value_x < 0 && value_z >= 0)
                {
                    start_quadrant = MapPosition.Position_2;
                }
                else if (value_x < 0 && value_z < 0)
                {
                    start_quadrant = MapPosition.Position_3;
                }
                else if (value_x >= 0 && value_z < 0)
                {
                    start_quadrant = MapPosition.Position_4;
                }
                position_start_camera_quadrant = (int)start_quadrant;

                position_start_camera_x = position_start_x;
                position_start_camera_z = position_start_z;
                RecentCameraPositionClick(temp_x + temp_z * 10);
                ButtonCallback(temp_x + temp_z * 10);
                break;
            case 0:
                start_quadrant = MapPosition.Position_1;
                break;
            case 1:
                start_quadrant = MapPosition.Position_2;
                break;
            case 2:
                start_quadrant = MapPosition.Position_3;
                break;
            case 3:
                start_quadrant = MapPosition.Position_4;
                break;
        }

        current_coordinate_txt.text = string.Format("({0}, {1})", (int)worldItem.x, (int)worldItem.z);     // 디테일 패널에 현재 위치 출력
        SortingPanel();   // 현재 사/1/2/3 분면에 맞게 패널 정렬

        DataSet(start_x, start_z);   // 데이터 초기화 후 받아오기

        // Back on the camera's block and quadrant, its panel is marked again, since PanelSetting
        // cleared all colors.
        if ((position_start_camera_x == position_start_x) && (position_start_camera_z == position_start_z) && ((int)start_quadrant == position_start_camera_quadrant))
        {
            if (quadrant == -1)     // -1은 생성자 목적을 제외한 호출 시에는 쓰이지 않음                
            {
                items[position_start_camera_index].GetComponent<Image>().color = select_color;
            }
            else
            {
                items[position_start_camera_index].GetComponent<Image>().color = recent_camera_color;
            }
        }

        // Restores the earlier selection when navigation returns to its block. It is skipped for
        // -1 because ButtonCallback already colored it.
        if ((position_click_start_x == position_start_x) && (position_click_start_z == position_start_z) && ((int)start_quadrant == current_quadrant) && (quadrant != -1))
        {
            items[current_index].GetComponent<Image>().color = select_color;
        }
    }

    private void Update()
    {
        if (isNetworking == 0)   // 진행 중이면 비활성화
        {
            zoomIn.interactable = false;
            upBtn.interactable = false;
            downBtn.interactable = false;
            rightBtn.interactable = false;
            leftBtn.interactable = false;
        }
        else if (isNetworking == 1)   // 진행 완료되면 활성화
        {
            zoomIn.interactable = true;
            upBtn.interactable = true;
            downBtn.interactable = true;
            rightBtn.interactable = true;
            leftBtn.interactable = true;
        }

        if (isNetworking == 1)
        {
            isNetworking = 2;

            // 패널 착색
            PixelSetting();   // 패널의 좌표에 태그가 있으면 저장된 점(색)을 찍어줌
        }
    }
    public void EnterMinimap()  // '이동하기' 버튼
    {
        // Example: the click block starts at (-400, 200) in quadrant 1 and the index is 23. Then x
        // = -400 - 3 * 20 = -460 and z = 200 + 2 * 20 = 240.
        int dict_x = current_index % 10;
        int dict_z = current_index / 10;

        // Sign of the x and z direction. Position_1 and Position_4 grow in +x, Position_1 and
        // Position_2 in +z.
        int left_option = (current_quadrant == 0 || current_quadrant == 3) ? 1 : -1;
        int down_option = (current_quadrant == 0 || current_quadrant == 1) ? 1 : -1;

        canvas.GetComponent<UI_Controller>().MoveMiniMap();  // 미니맵 패널을 켬
        canvas.GetComponent<UI_Controller>().MiniMap.GetComponent<MiniMapUI_Controller>().MinimapSetting(current_quadrant, position_click_start_x + left_option * dict_x * 20, position_click_start_z + down_option * dict_z * 20, MapStatus.Map_20, 0, 0);
    }

    public void OnUp()
    {
        // The limit 49 keeps the start at 9800 or less, so blocks end at 9999. At z = 0 below the
        // axis, moving up switches to the matching upper quadrant at the same start instead of
        // adding 200.
        if ((position_start_z / 200) < 49)
        {
            if (position_start_z == 0)
            {
                if (start_quadrant == MapPosition.Position_4)
                {
                    TotalmapSetting(position_start_x, position_start_z, 0);
                }
                else if (start_quadrant == MapPosition.Position_3)
                {
                    TotalmapSetting(position_start_x, position_start_z, 1);
                }
                else
                    TotalmapSetting(position_start_x, position_start_z + 200, (int)start_quadrant);
            }
            else
                TotalmapSetting(position_start_x, position_start_z + 200, (int)start_quadrant);
        }
    }

    public void OnDown()
    {
        // Mirror of OnUp. Starts stay at -9800 or more, and at z = 0 the move switches from the
        // upper to the lower quadrant.
        if ((position_start_z / 200) > -49)
        {
            if (position_start_z == 0)
            {
                if (start_quadrant == MapPosition.Position_1)
                {
                    TotalmapSetting(position_start_x, position_start_z, 3);
                }
                else if (start_quadrant == MapPosition.Position_2)
                {
                    TotalmapSetting(position_start_x, position_start_z, 2);
                }
                else
                    TotalmapSetting(position_start_x, position_start_z - 200, (int)start_quadrant);
            }
            else
                TotalmapSetting(position_start_x, position_start_z - 200, (int)start_quadrant);
        }
    }

    public void OnRight()
    {
        // Same rule on x. At x = 0 on the negative side, the move switches quadrant instead of
        // stepping 200.
        if ((position_start_x / 200) < 49)
        {
            if (position_start_x == 0)
            {
                if (start_quadrant == MapPosition.Position_2)
                {
                    TotalmapSetting(position_start_x, position_start_z, 0);
                }
                else if (start_quadrant == MapPosition.Position_3)
                {
                    TotalmapSetting(position_start_x, position_start_z, 3);
                }
                else
                    TotalmapSetting(position_start_x + 200, position_start_z, (int)start_quadrant);
            }
            else
                TotalmapSetting(position_start_x + 200, position_start_z, (int)start_quadrant);
        }
    }

    public void OnLeft()
    {
        // Mirror of OnRight. At x = 0 on the positive side, the move switches to the negative-x
        // quadrant.
        if ((position_start_x / 200) > -49)
        {
            if (position_start_x == 0)
            {
                if (start_quadrant == MapPosition.Position_1)
                {
                    TotalmapSetting(position_start_x, position_start_z, 1);
                }
                else if (start_quadrant == MapPosition.Position_4)
                {
                    TotalmapSetting(position_start_x, position_start_z, 2);
                }
                else
                    TotalmapSetting(position_start_x - 200, position_start_z, (int)start_quadrant);
            }
            else
                TotalmapSetting(position_start_x - 200, position_start_z, (int)start_quadrant);
        }
    }

    private void SortingPanel()   // 패널 순서를 sorting함
    {
        // Grid start corner and direction signs make panel 0 sit at the block's start corner, with
        // indexes growing away from the axes.
        switch (start_quadrant)
        {
            case MapPosition.Position_1:
                position_x_option = 1;
                position_z_option = 1;
                totalmap_contents.startCorner = GridLayoutGroup.Corner.LowerLeft;
                break;
            case MapPosition.Position_2:
                position_x_option = -1;
                position_z_option = 1;
                totalmap_contents.startCorner = GridLayoutGroup.Corner.LowerRight;
                break;
            case MapPosition.Position_3:
                position_x_option = -1;
                position_z_option = -1;
                totalmap_contents.startCorner = GridLayoutGroup.Corner.UpperRight;
                break;
            case MapPosition.Position_4:
                position_x_option = 1;
                position_z_option = -1;
                totalmap_contents.startCorner = GridLayoutGroup.Corner.UpperLeft;
                break;
        }
        // CoordinateSetting must run first, because it rebuilds the list that Coordinate indexes.
        CoordinateSetting((int)start_quadrant);
        Coordinate(position_start_x, position_start_z);
    }

    private void DataSet(int start_x, int start_z)  // 데이터를 초기화 해준 후 서버에서 새로 받아옴
    {
        // The server is asked for the lowest corner of the block. For Position_2 with start_x -400
        // that is -599, covering -599 to -400.
        switch ((int)start_quadrant)      // ((start_x, start_z), (start_x - 199, start_z), (start_x - 199, start_z - 199), (start_x, start_z - 199))
        {
            case 0:
                position_search_x = start_x;
                position_search_z = start_z;
                break;
            case 1:
                position_search_x = start_x - 199;
                position_search_z = start_z;
                break;
            case 2:
                position_search_x = start_x - 199;
                position_search_z = start_z - 199;
                break;
            case 3:
                position_search_x = start_x;
                position_search_z = start_z - 199;
                break;
        }

        UI_Controller.instance.ClearTotalMap();
        isNetworking = 0;      // 비활성화

        // Resets the texture before the request. The painted result comes from Update once
        // isNetworking reaches 1.
        PixelSetting();        // 초기화 작업

        StartCoroutine(DataBaseManager.instance.getTotalmap(position_search_x, position_search_z, (UnityWebRequest www) =>
        {
            if (www.error == null)
            {
                string temp = www.downloadHandler.text;
                char delimiter = ';';
                string[] result = temp.Split(delimiter);

                // The last piece is skipped, so the response is expected to end with ';'.
                for (int i=0; i< result.Length - 1; i++)
				{
                    _tdata = JsonUtility.FromJson<TotalMapData>(result[i]);
                    UI_Controller.instance.AddTotalMapData(_tdata);
                }
            }
            // Set on error as well, so the buttons are re-enabled either way.
            isNetworking = 1;  // 완료하고 활성화
        }));
    }

    private void PixelSetting()    // 디테일 텍스처 초기화 및 설정
    {
        // Destroys the previous texture before creating a new one, since runtime textures are not
        // freed by dropping the reference.
        Destroy(_texture);
        _texture = new Texture2D(401, 401);
        Color[] _pixels = _texture.GetPixels();

        int cnt = 0;
        int index = 0;
        // Only cells with odd row and odd column (200x200) carry data. Even lines stay white as
        // separators.
        for (int row = 0; row < 401; row++)
        {
            for (int column = 0; column < 401; column++)
            {
                // In every case the texture keeps +x to the right and +z up. For example, case 3
                // stores row as x and column as y from the bottom.
                switch ((int)start_quadrant)        // 부호에 따른 X, Z 의 증감 현상을 생각해서 배열할 위치를 결정함
                {                                   // Position_1 : ((0, 0), (199, 0), (199, 199), (0, 199))
                    case 0:                         // Position_2 : ((0, 0), (-199, 0), (-199, 199), (0, 199))
                        index = (400 - column) * 401 + row;   // Position_3 : ((0, 0), (-199, 0), (-199, -199), (0, -199))
                        break;                      // Position_4 : ((0, 0), (199, 0), (199, -199), (0, -199))
                    case 1:
                        index = (400 - column) * 401 + (400 - row);
                        break;
                    case 2:
                        index = column * 401 + (400 - row);
                        break;
                    case 3:
                        index = column * 401 + row;
                        break;
                }

                if ((row % 2 == 1) && (column % 2 == 1))
                {
                    // Row 1 and column 399 map to offset (0, 0), the start corner. Row 399 and
                    // column 1 map to (199, 199) in the quadrant's direction.
                    int pixel_x = (row / 2) * position_x_option;
                    int pixel_z = (199 - (column / 2)) * position_z_option;
                    pixel_x += position_start_x;
                    pixel_z += position_start_z;
                    if (data_list2.Count == 0)
                    {
                        _pixels[index] = Color.white;
                    }
                    else if (data_list2.Find(x => x.coordinate_x == pixel_x && x.coordinate_z == pixel_z) != null)
                    {
                        _pixels[index] = Color.black;
                        cnt++;
                    }
                    else
                    {
                        _pixels[index] = Color.white;
                    }
                }
                else
                {
                    _pixels[index] = Color.white;
                }
            }
        }

        _texture.SetPixels(_pixels);
        _texture.Apply();

        wholeMap.texture = _texture;
    }

    private void PanelSetting()    // 패널 초기 세팅
    {
        for (int i = 0; i < items.Length; i++)
        {
            // A copy per iteration, so each listener keeps its own index rather than the final i.
            int temp = i;
            items[i].GetComponent<Image>().color = unselect_color;
            // Removed first, because this runs on every rebuild and would otherwise stack
            // callbacks.
            items[i].GetComponent<Button>().onClick.RemoveAllListeners();
            items[i].GetComponent<Button>().onClick.AddListener(() => { ButtonCallback(temp); });
        }
    }

    public void ButtonCallback(int index)  // 이동을 눌렀을 때 이벤트를 처리함
    {
        // Taken together, the conditions reject only a repeat click on the already selected panel
        // of the same block and quadrant.
        if ((current_index == -1) || ((position_start_x == position_click_start_x) && (position_start_z == position_click_start_z) && ((int)start_quadrant == current_quadrant) && (current_index != index))
            || ((position_start_x == position_click_start_x) && (position_start_z == position_click_start_z) && ((int)start_quadrant != current_quadrant))
            || ((position_start_x != position_click_start_x) || (position_start_z != position_click_start_z)))       // 최초 클릭 or 같은 사분면에 다시 클릭한 경우 or 바꾼 사분면에 클릭한 경우 and 맵을 이동한 경우
        {                                                            // && 표시는 조건을 연결하는 방식으로, 같은 사분면에 새로운 지역을 클릭한 경우가 됨.

            if (current_quadrant != -1)                              // 같은 사분면의 같은 지역을 클릭한 경우 current_quadrant가 초기화되므로 조건을 달성하지 못함.
            {
                // The panel being deselected goes back to the camera color if it is the camera's
                // panel in the camera's block.
                if ((current_index == position_start_camera_index) && ((int)start_quadrant == position_start_camera_quadrant)
                    && (position_start_camera_x == position_start_x) && (position_start_camera_z == position_start_z)) // 현재 카메라 위치를 클릭했을 때는 원래대로 돌아가지 않고 다른 색상을 출력
                {
                    items[current_index].GetComponent<Image>().color = recent_camera_color;
                }
                else
                {
                    items[current_index].GetComponent<Image>().color = unselect_color;       // 조건을 달성하였다면 현재 인덱스의 패널을 원래대로 돌림
                }
            }

            items[index].GetComponent<Image>().color = select_color;         // 다음 인덱스의 패널의 색상을 변경

            current_index = index;         // 인덱스의 값을 바꿔줌
            // Records which block and quadrant the selection belongs to. EnterMinimap and the
            // restore in TotalmapSetting use these.
            position_click_start_x = position_start_x;
            position_click_start_z = position_start_z;
            current_quadrant = (int)start_quadrant;

            position_x = index % 10;
            position_z = index / 10;
        }
    }

    public void RecentCameraPositionClick(int index)       // 최초 생성자 목적으로만 이용하는 코드
    {
        // The index must be 0 to 99, and items needs at least 100 entries.
        position_start_camera_index = index;
        items[index].GetComponent<Image>().color = recent_camera_color;
    }

    private void CoordinateSetting(int option)     // 좌표 보여주기 초기화
    {
        coordinates.Clear();

        // Orders the labels so [0] is the start corner, [1] is 199 along x, [2] is 199 along z and
        // [3] is the far corner.
        switch (option)
        {
            case 0:
                coordinates.Add(start_coordinate_1);
                coordinates.Add(start_coordinate_2);
                coordinates.Add(start_coordinate_4);
                coordinates.Add(start_coordinate_3);
                break;
            case 1:
                coordinates.Add(start_coordinate_2);
                coordinates.Add(start_coordinate_1);
                coordinates.Add(start_coordinate_3);
                coordinates.Add(start_coordinate_4);
                break;
            case 2:
                coordinates.Add(start_coordinate_3);
                coordinates.Add(start_coordinate_4);
                coordinates.Add(start_coordinate_2);
                coordinates.Add(start_coordinate_1);
                break;
            case 3:
                coordinates.Add(start_coordinate_4);
                coordinates.Add(start_coordinate_3);
                coordinates.Add(start_coordinate_1);
                coordinates.Add(start_coordinate_2);
                break;
        }
    }

    private void Coordinate(int x, int z)    // 좌표를 보여줌
    {
        // Example, Position_3 with start (-200, -400): (-200,-400), (-399,-400), (-200,-599),
        // (-399,-599).
        coordinates[0].text = string.Format("({0},{1})", x, z);
        coordinates[1].text = string.Format("({0},{1})", x + 199 * position_x_option, z);
        coordinates[2].text = string.Format("({0},{1})", x, z + 199 * position_z_option);
        coordinates[3].text = string.Format("({0},{1})", x + 199 * position_x_option, z + 199 * position_z_option);
    }
}
