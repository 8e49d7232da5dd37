using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


/// <summary>
/// Shows one 20×20 page of the map as a grid of panels. A page is fixed by its start corner
/// (start_position_x/z) and a quadrant, and the quadrant decides which way x and z grow from that
/// corner. Zoomed views show part of the page, and the arrow buttons step across it, moving to the
/// neighbouring page when they reach an edge.
/// </summary>
public class MiniMapUI_Controller : MonoBehaviour
{
    #region common values
    [Header("카메라")]
    [SerializeField]
    private GameObject _camera;

    [Header("전체 캔버스")]
    [SerializeField]
    private GameObject canvas;

    [Header("미니맵 전체 UI")]
    [SerializeField]
    private GameObject minimap_ui;

    [Header("미니맵 상세보기 컨트롤")]
    [SerializeField]
    private RawImage item_image;
    [SerializeField]
    private Text item_name;
    [SerializeField]
    private Text item_category;
    [SerializeField]
    private Text item_owner;
    [SerializeField]
    private Text item_position;
    [SerializeField]
    private Button enterBtn;

    [Header("버튼 컨트롤")]
    [SerializeField]
    private Button zoomIn;
    [SerializeField]
    private Button zoomOut;
    [SerializeField]
    private Button upBtn;
    [SerializeField]
    private Button downBtn;
    [SerializeField]
    private Button rightBtn;
    [SerializeField]
    private Button leftBtn;

    [Header("패널 컨트롤")]
    [SerializeField]
    private GameObject[] items;

    [Header("좌표 컨트롤")]
    [SerializeField]
    private Text start_coordinate_1;
    [SerializeField]
    private Text start_coordinate_2;
    [SerializeField]
    private Text start_coordinate_3;
    [SerializeField]
    private Text start_coordinate_4;
    private List<Text> coordinates = new List<Text>();
    private RectTransform mapPosition;
    private Vector2 anchorPosi = Vector2.zero;
    private Vector2 pivot;


    private int position_start_camera_index;
    private int position_start_camera_x;
    private int position_start_camera_z;
    private int position_start_camera_quadrant;


    [HideInInspector]
    public int current_index = -1;
    [HideInInspector]
    public int click_start_position_x = -1;
    [HideInInspector]
    public int click_start_position_z = -1;
    [HideInInspector]
    public int click_quadrant = -1;
    private List<MapData> data_list = new List<MapData>();
    private List<MapData> current_data_list = new List<MapData>();

    public Color common_color;
    public Color selected_color;
    public Color recent_camera_color;

    private MapPosition mapPos;
    private int start_position_x;
    private int start_position_z;
    private int position_x;
    private int position_z;
    private int position_x_option, position_z_option;

    private int x_count, z_count;
    private int x_current_count = 0, z_current_count = 0;
    private MapStatus status;


    private GridLayoutGroup minimap_contents;
    private MapData _data;
    private MapData currentData;
    private Vector3 distance;
    private Vector3 worldItem;


    
    //검색을 위한 좌표 변수
    private int position_search_x;
    private int position_search_z;

    public int isNetworking;
    #endregion

    #region minimap textureDraw
    /// <summary>
    /// 미니맵 설정
    /// </summary>
    /// <param name="quadrant">사분면</param>
    /// <param name="start_x">시작 x 좌표</param>
    /// <param name="start_z">시작 z 좌표</param>
    /// <param name="mapStatus">미니맵의 크기</param>
    public void MinimapSetting(int quadrant, int start_x, int start_z, MapStatus mapStatus = MapStatus.Map_20 , int xbefore_current_count = 0 , int zbefore_current_count = 0)
    {
        //월드맵 세팅후 미니맵 세팅
        data_list = canvas.GetComponent<UI_Controller>().GetMinimapData();//minimapdata
        worldItem = canvas.GetComponent<UI_Controller>().GetWorldItem();//worldItem
        distance = canvas.GetComponent<UI_Controller>().GetDistance();//distance
        
        isNetworking = -1;
        minimap_contents = minimap_ui.GetComponent<GridLayoutGroup>();
        mapPosition = minimap_ui.GetComponent<RectTransform>();
        status = mapStatus;
        switch (quadrant)
        {
            case 0:
                mapPos = MapPosition.Position_1;
                break;
            case 1:
                mapPos = MapPosition.Position_2;
                break;
            case 2:
                mapPos = MapPosition.Position_3;
                break;
            case 3:
                mapPos = MapPosition.Position_4;
                break;
        }
        start_position_x = start_x;
        start_position_z = start_z;
        // SortingPanel has to run before DataSet, ChangeUI and Coordinate. It sets the axis signs,
        // pivot, grid start corner and label order that they all read.
        SortingPanel();//지금 배치된 상태에 따라서 좌표와 패널 이미지 순서를 배치
        DataSet(start_x, start_z);//데이터셋: 패널 이미지, 좌표 순서, 컨트롤

        switch (status)
        {
            case MapStatus.Map_10:
                ChangeUI(74);
                // These overwrite the counts ChangeUI just derived, so a page change keeps the row
                // or column passed in by the arrow handler.
                x_current_count = xbefore_current_count;
                z_current_count = zbefore_current_count;
                x_count = 1;
                z_count = 1;


                // This places the view on the passed-in step. The step size is negative, so the
                // map shifts against the quadrant's growth direction.
                MovePosition(xbefore_current_count, zbefore_current_count, (92f * (int)status) * -1);

                break;
            case MapStatus.Map_5:
                ChangeUI(163);
                x_current_count = xbefore_current_count;
                z_current_count = zbefore_current_count;
                x_count = 3;
                z_count = 3;

                MovePosition(xbefore_current_count, zbefore_current_count, (183f * (int)status) * -1);

                break;
            case MapStatus.Map_20:
                // Map_20 ignores the passed-in counts, because ChangeUI(30) resets them to 0 and
                // centres the grid.
                zoomIn.interactable = true;
                ChangeUI(30);
                break;
        }


        // If (int)status is the number of cells per side, for example 10 with start (20,40) in
        // Position_1 and counts (1,0), the first label reads (30,40).
        Coordinate(start_position_x + x_current_count * (int)status * position_x_option, start_position_z + z_current_count * (int)status*position_z_option);


    }
    #endregion

    #region MovePanel
    private void Update()
    {
        // anchoredPosition is overwritten from anchorPosi every frame, so every move has to go
        // through anchorPosi. A direct write to the RectTransform is undone on the next frame.
        mapPosition.anchoredPosition = anchorPosi;

        if (current_index == -1)
            enterBtn.interactable = false;
        else
            enterBtn.interactable = true;
    
        //네트워킹
        if (isNetworking == 0)
        {
            upBtn.interactable = false;
            downBtn.interactable = false;
            rightBtn.interactable = false;
            leftBtn.interactable = false;
        }
        else if (isNetworking == 1)
        {
            upBtn.interactable = true;
            downBtn.interactable = true;
            rightBtn.interactable = true;
            leftBtn.interactable = true;
        }


        // isNetworking goes -1 (set up), then 0 (request in flight, arrows locked), then 1 (reply
        // handled, even on error), then 2 here. Moving to 2 makes SetPosition run once per load
        // instead of every frame.
        if (isNetworking == 1)
        {
            isNetworking = 2;
            SetPosition();
            //worldItem의 x,z 좌표 판별하고, 그 좌표 패널에 해당하는 곳에 최근 카메라 색 부여
            int xx = (int)worldItem.x;
            int zz = (int)worldItem.z;
            if ((( (xx >= start_position_x) && (xx < start_position_x + 20)) && position_x_option == 1) || 
                ( ((xx <= start_position_x) && (xx > start_position_x - 20)) && position_x_option == -1))
            {
                if ((( (zz >= start_position_z) && (zz < start_position_z + 20)) && position_z_option == 1) || 
                    ( ((zz <= start_position_z) && (zz > start_position_z - 20)) && position_z_option == -1))
                {
                    // Gives the camera cell's index, 20 cells per row. For example, worldItem (25,
                    // 43) on the page starting at (20, 40) gives 5 + 3*20 = 65, the same index
                    // SetPosition gives that cell.
                    int idx = Mathf.Abs(xx) % 20 + Mathf.Abs(zz) % 20 * 20;
                    RecentCameraPositionClick(idx);
                }
            }
            // The selected panel is repainted only when the selection belongs to this page and
            // quadrant, or to a cell this page shares with the mirrored quadrant.
            if ((click_start_position_x == start_position_x && click_start_position_z == start_position_z && current_index != -1 && click_quadrant == (int)mapPos)
              || CheckOtherQuadrant())
            {
                items[current_index].GetComponent<Image>().color = selected_color;
            }
        }
    }
    /// <summary>
    /// Pages of mirrored quadrants with the same start corner share their start column (index % 20
    /// == 0) or their start row (index &lt; 20). A selection there is valid on both pages. When it
    /// matches, click_quadrant is rewritten to the current quadrant, so later checks treat the
    /// selection as made here. Index 0 only takes the column pairs (0↔1, 2↔3), because the column
    /// test runs first.
    /// </summary>
    private bool CheckOtherQuadrant()
    {
        if (current_index != -1 && click_start_position_x == start_position_x && click_start_position_z == start_position_z 
          && click_quadrant != (int)mapPos)
        {
            // 1 4
            if (current_index % 20 == 0)
            {
                if (click_quadrant == 0 && mapPos == MapPosition.Position_2 || click_quadrant == 1 && mapPos == MapPosition.Position_1 ||
                    click_quadrant == 2 && mapPos == MapPosition.Position_4 || click_quadrant == 3 && mapPos == MapPosition.Position_3)
                {
                    click_quadrant = (int)mapPos;
                    return true;       
                }
                else
                {
                    return false;
                }
            }
            // 1 2
            else if (current_index < 20)
            {
                if (click_quadrant == 0 && mapPos == MapPosition.Position_4 || click_quadrant == 1 && mapPos == MapPosition.Position_3 ||
                   click_quadrant == 2 && mapPos == MapPosition.Position_2 || click_quadrant == 3 && mapPos == MapPosition.Position_1)
                {
                    click_quadrant = (int)mapPos;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    #region coordinate setting

    /// <summary>
    /// 미니맵의 네개 사분면의 좌표 순서 설정
    /// </summary>
    private void CoordinateSetting(int option)
    {
        // option must be 1 to 4. Any other value leaves the list empty, and Coordinate then
        // throws.
        coordinates.Clear();
        switch (option)
        {
            case 1:
                coordinates.Add(start_coordinate_1);
                coordinates.Add(start_coordinate_2);
                coordinates.Add(start_coordinate_4);
                coordinates.Add(start_coordinate_3);
                break;
            case 2:
                coordinates.Add(start_coordinate_2);
                coordinates.Add(start_coordinate_1);
                coordinates.Add(start_coordinate_3);
                coordinates.Add(start_coordinate_4);
                break;
            case 3:
                coordinates.Add(start_coordinate_3);
                coordinates.Add(start_coordinate_4);
                coordinates.Add(start_coordinate_2);
                coordinates.Add(start_coordinate_1);
                break;
            case 4:
                coordinates.Add(start_coordinate_4);
                coordinates.Add(start_coordinate_3);
                coordinates.Add(start_coordinate_1);
                coordinates.Add(start_coordinate_2);
                break;
        }
    }

    /// <summary>
    /// 미니맵의 좌표 표기를 해주는 함수
    /// </summary>
    /// <param name="x">시작 x 좌표</param>
    /// <param name="z">시작 z 좌표</param>
    private void Coordinate(int x, int z)
    {
        // The labels span (int)status - 1 cells in the quadrant's directions. Index 0 is the start
        // corner, 1 is along x, 2 is along z and 3 is the opposite corner. With a status value of
        // 10 and x 30 in Position_2, the x label reads 21.
        coordinates[0].text = string.Format("({0},{1})", x, z);
        coordinates[1].text = string.Format("({0},{1})", x + ((int)status - 1) * position_x_option, z);
        coordinates[2].text = string.Format("({0},{1})", x, z + ((int)status - 1) * position_z_option);
        coordinates[3].text = string.Format("({0},{1})", x + ((int)status - 1) * position_x_option, z + ((int)status - 1) * position_z_option);

    }
    #endregion


    /// <summary>
    /// 선택한 아이템 위치로 이동
    /// </summary>
    public void EnterNewPosition()
    {
        // currentData is set only by OnPanelClick. The enter button stays disabled while
        // current_index is -1.
        canvas.GetComponent<UI_Controller>().SetWorldItem(currentData.coordinate_x, 0, currentData.coordinate_z);
        canvas.GetComponent<UI_Controller>().OffMap();
        MinimapManager.instance.GetComponent<MinimapManager>().openMap = false;
        ResetDetail();
    }
    /// <summary>
    /// 미니맵에서 백버튼
    /// </summary>
    public void onBackPressed()
    {
        canvas.GetComponent<UI_Controller>().MoveTotalMap();
        // Integer division truncates toward zero, so -220 and 340 become -200 and 200, the
        // 200-cell block holding this page.
        canvas.GetComponent<UI_Controller>().TotalMap.GetComponent<TotalMapUI_Controller>().TotalmapSetting(start_position_x/200*200, start_position_z/200*200, (int)mapPos);
        // This selects the 20-cell page inside that block on a 10-per-row grid. For example, start
        // (340, 60) gives 140/20 + 60/20*10 = 37.
        canvas.GetComponent<UI_Controller>().TotalMap.GetComponent<TotalMapUI_Controller>().ButtonCallback(
            (Mathf.Abs(start_position_x) % 200) / 20 + (Mathf.Abs(start_position_z) % 200) / 20 * 10);
    }

    /// <summary>
    /// 미니맵 상세보기 디테일 초기화
    /// </summary>
    public void ResetDetail()
    {
        
        item_image.texture = null;
        item_name.text = "아이템을 선택해주세요";
        item_category.text = "";
        item_owner.text = "";
        item_position.text = "";
       
    }


    #endregion

    #region Zoom Button Callback

    /// <summary>
    /// 줌아웃 버튼
    /// </summary>
    public void OnZoomOut()
    {
        
        switch (status)
        {
            case MapStatus.Map_10:
                {
                    ChangeUI(30);
                    status = MapStatus.Map_20;
                    
                    break;
                }
            case MapStatus.Map_5:
                {
                    ChangeUI(74);
                    zoomIn.interactable = true;
                    status = MapStatus.Map_10;
                    MovePosition(x_current_count, z_current_count, (92f * (int)status) * -1);
                    break;
                }
            case MapStatus.Map_20:
                {
                    {
                        // At Map_20 zoom-out leaves for the total map, and status stays Map_20.
                        onBackPressed();
                        break;
                    }
                }

        }

        Coordinate(start_position_x + x_current_count * (int)status * position_x_option, start_position_z + z_current_count * (int)status * position_z_option);
    }
    /// <summary>
    /// 줌인 버튼
    /// </summary>
    public void OnZoomIn()
    {       
        switch (status)
        {
            case MapStatus.Map_10:
                {
                    //1,1 상태 -> 3,3 으로 바꿔야함
                    ChangeUI(163);
                    status = MapStatus.Map_5;
                    // Map_5 is the deepest zoom, so zoom-in is disabled until OnZoomOut re-enables
                    // it.
                    zoomIn.interactable = false;
                    MovePosition(x_current_count, z_current_count, (183f * (int)status) * -1);
                    break;
                }
            case MapStatus.Map_20:
                {
                    status = MapStatus.Map_10;
                    ChangeUI(74);

                    MovePosition(x_current_count, z_current_count, (92f * (int)status) * -1);

                    break;
                }

        }
        Coordinate(start_position_x + x_current_count * (int)status * position_x_option, start_position_z + z_current_count * (int)status * position_z_option);
    }
    /// <summary>
    /// 편의를 위해 임의 지정한 것
    /// </summary>
    /// <param name="size"></param>
    private void ChangeUI(int size)
    {
        // The quadrant's pivot from SortingPanel is restored first. Only the Map_20 case centres
        // it.
        mapPosition.pivot = pivot;
        switch (size)
        {
            //20대일께 1,1..[x_current_count+z_current_count]*[x_option,z_option]         
            
            case 30:
                x_current_count = 0;
                z_current_count = 0;
                //정중앙
                x_count = 0;
                z_count = 0;
                anchorPosi = Vector2.zero;
                mapPosition.pivot = new Vector2(0.5f, 0.5f);
                minimap_contents.cellSize = new Vector2(30, 30);
                minimap_contents.spacing = new Vector2(15, 15);
                break;
            
            case 74:
                // When the selection is on this page, the view opens on the step holding it. For
                // example, column 13 becomes step 1 at size 10.
                if (click_start_position_x == start_position_x && click_start_position_z == start_position_z && click_quadrant == (int)mapPos)
                {
                    x_current_count = position_x / 10;
                    z_current_count = position_z / 10;
                }
                else
                {
                    // When nothing is selected yet (-1) and the camera cell was marked on this
                    // page, the view opens on the camera's step.
                    if (click_start_position_x == -1 && click_start_position_z == -1 && position_start_camera_x == start_position_x 
                     && position_start_camera_z == start_position_z && position_start_camera_quadrant == (int)mapPos)
                    {
                        //마지막위치
                        int xx = (int)worldItem.x;
                        int zz = (int)worldItem.z;
                        int index = Mathf.Abs(xx) + Mathf.Abs(zz) * 20 - Mathf.Abs(start_position_x) - Mathf.Abs(start_position_z) * 20;
                        index = Mathf.Abs(index);
                        // For example, index 65 gives column 65 % 20 = 5 and row 65 / 20 = 3,
                        // which are both step 0 at size 10.
                        x_current_count = index % 20 / 10;
                        z_current_count = index / 20 / 10;
                    }
                    else
                    {
                        // x_count still holds the previous view's value here. 0 means coming from
                        // Map_20, where the counts are already 0. Otherwise this is a zoom-out
                        // from Map_5, which halves steps 0–3 to 0–1.
                        if (x_count == 0)
                        {
                            x_current_count = x_current_count* 2;
                            z_current_count = z_current_count* 2;
                        }
                        else
                        {
                            x_current_count = x_current_count/ 2;
                            z_current_count = z_current_count/ 2;
                        }
                    }
                    
                }
                x_count = 1;
                z_count = 1;
                //1,1 2,1 1,2 2,2
                minimap_contents.cellSize = new Vector2(74, 74);
                minimap_contents.spacing = new Vector2(18, 18);
                break;
              
            case 163:
                if (click_start_position_x == start_position_x && click_start_position_z == start_position_z && click_quadrant == (int)mapPos)
                {
                    x_current_count = position_x / 5;
                    z_current_count = position_z / 5;
                }
                else
                {
                    if (click_start_position_x == -1 && click_start_position_z == -1 && position_start_camera_x == start_position_x 
                     && position_start_camera_z == start_position_z && position_start_camera_quadrant == (int)mapPos)
                    {
                        int xx = (int)worldItem.x;
                        int zz = (int)worldItem.z;
                        int index = Mathf.Abs(xx) + Mathf.Abs(zz) * 20 - Mathf.Abs(start_position_x) - Mathf.Abs(start_position_z) * 20;
                        index = Mathf.Abs(index);
                        x_current_count = index % 20 / 5;
                        z_current_count = index / 20 / 5;
                    }
                    else
                    {
                        // Zooming in from Map_10 maps steps 0–1 to 0 or 2.
                        x_current_count = x_current_count* 2;
                        z_current_count = z_current_count* 2;
                    }
                }
                x_count = 3;
                z_count = 3;
                //0,0 0,1 0,2 / 1,0 1,1 1,2 / 2,0 2,1 2,2
                minimap_contents.cellSize = new Vector2(163, 163);
                minimap_contents.spacing = new Vector2(20, 20);
                break;         
            case 425:
                minimap_contents.cellSize = new Vector2(425, 425);
                minimap_contents.spacing = new Vector2(42, 42);
                break;
        }
    }
    /// <summary>
    /// 미니맵의 사이즈를 변경 후 이동
    /// </summary>
    private void MovePosition(int x, int z,float size)
    {
        //기존의 position_xz에서 바꿀때마다 어떤 값이 (x,z) 되는지 넣으면 됨
        anchorPosi = new Vector2(size * position_x_option * x, size * position_z_option * z);
    }
    #endregion


    #region Arrow Button Callback


    /// <summary>
    /// 미니맵의 패널 UI manual 
    /// </summary>

    //x-count 숫자에 따라 상하좌우 이동못하도록 설정
    public void OnUp()
    {

        //우상, 좌하일땐 최대 한계까지 y count를 증가시키며 위로 올라감(y-count)
        if ((z_current_count < z_count && (int)mapPos <= 1) || (z_current_count > 0 && (int)mapPos > 1))
        {
            // The first branch steps within the page. In Positions 1 and 2, z_current_count grows
            // upward, and in Positions 3 and 4 it grows downward. At Map_20 both counts are 0, so
            // every arrow press goes straight to the next page.
            switch (status)
            {
                case MapStatus.Map_10:
                    // One step is the cell pitch times the cells per page step: 92 = 74 cell + 18
                    // spacing, 183 = 163 + 20, 467 = 425 + 42.
                    anchorPosi += new Vector2(0, (92f * (int)status) * -1);
                    break;
                case MapStatus.Map_5:
                    anchorPosi += new Vector2(0, (183f * (int)status) * -1);
                    break;
                case MapStatus.Map_2:
                    anchorPosi += new Vector2(0, (467f * (int)status) * -1);
                    break;
                default:
                    break;
            }

            if ((int)mapPos <= 1)
                z_current_count++;
            else
                z_current_count--;
            Coordinate(start_position_x + x_current_count * (int)status * position_x_option, start_position_z + z_current_count * (int)status * position_z_option);
        }

        //좌하, 우상일때는 y-count가 0이되면, 하나씩 선택되며 다음 미니맵 좌표로 넘어감
        else if (z_current_count >= z_count && (int)mapPos <= 1 || (z_current_count <= 0 && (int)mapPos > 1))
        {//벽에 닿을때 down
            // StopAllCoroutines cancels the old page's map request and texture loads before
            // MinimapSetting starts new ones. Otherwise a late reply could add the old page's data
            // and unlock the arrows.
            StopAllCoroutines();
            //MapPosition.Position_n같은 말도 안되는 MapPosition 다루지 말아라
            if (start_position_z == 0 && (int)mapPos > 1)
            {
                //3    0 1
                //0    2 3
                //  1  2  3
                switch (mapPos)
                {
                    case MapPosition.Position_1:
                    case MapPosition.Position_2:
                        break;
                    case MapPosition.Position_3:
                        // Crossing z = 0 from a lower quadrant switches to the mirrored upper
                        // quadrant with the same start corner, entering at row 0.
                        MinimapSetting((int)MapPosition.Position_2, start_position_x, start_position_z, status , x_current_count, 0);
                        break;
                    case MapPosition.Position_4:
                        MinimapSetting((int)MapPosition.Position_1, start_position_x, start_position_z, status, x_current_count, 0);
                        break;
                }
            }
            else if (start_position_z + 20 < 10000)
            {
                switch (mapPos)
                {
                    case MapPosition.Position_1:
                    case MapPosition.Position_2:
                        MinimapSetting((int)mapPos, start_position_x, start_position_z + 20, status, x_current_count, 0);
                        break;
                    case MapPosition.Position_3:
                    case MapPosition.Position_4:
                        // Lower quadrants count rows downward from the start corner, so moving up
                        // onto the next page enters at its far row, z_count. Upper quadrants enter
                        // at row 0.
                        MinimapSetting((int)mapPos, start_position_x, start_position_z + 20, status, x_current_count, z_count);
                        break;
                    default:
                        break;
                }
            }
        }

        return;
    }
    public void OnDown()
    {

        //아래에서 더아래로 x-count를 하강
        if ((z_current_count > 0 && (int)mapPos <= 1) || (z_current_count < z_count && (int)mapPos > 1))
        {
            switch (status)
            {
                case MapStatus.Map_10:
                    anchorPosi += new Vector2(0, (92f * (int)status));
                    break;
                case MapStatus.Map_5:
                    anchorPosi += new Vector2(0, (183f * (int)status));
                    break;
                case MapStatus.Map_2:
                    anchorPosi += new Vector2(0, (467f * (int)status));
                    break;
                default:
                    break;
            }

            if ((int)mapPos <= 1)
                z_current_count--;
            else
                z_current_count++;

            Coordinate(start_position_x + x_current_count * (int)status * position_x_option, start_position_z + z_current_count * (int)status * position_z_option);
        }
        //바닥에 닿았을때 overflow
        else if (((z_current_count <= 0 && ((int)mapPos <= 1))) || ((z_current_count >= z_count && ((int)mapPos > 1))))
        {//벽에 닿을때 Down
            StopAllCoroutines();
            // Crossing z = 0 downward from an upper quadrant switches to the mirrored lower
            // quadrant with the same start corner. The lowest page start that can be reached is
            // -9980.
            if (start_position_z == 0 && (int)mapPos <= 1)
            {
                //0    1 2                        
                //3    0 1
                //  2  3  0
                //  1  2  3
                switch (mapPos)
                {
                    case MapPosition.Position_3:
                    case MapPosition.Position_4:
                        break;
                    case MapPosition.Position_1:
                        MinimapSetting((int)MapPosition.Position_4, start_position_x, start_position_z, status, x_current_count, 0);
                        break;
                    case MapPosition.Position_2:
                        MinimapSetting((int)MapPosition.Position_3, start_position_x, start_position_z, status, x_current_count, 0);
                        break;
                }

            }
            else if (start_position_z - 20 > -10000)
            {
                switch (mapPos)
                {
                    case MapPosition.Position_1:
                    case MapPosition.Position_2:
                        MinimapSetting((int)mapPos, start_position_x, start_position_z - 20 , status, x_current_count, z_count);
                        break;
                    case MapPosition.Position_3:
                    case MapPosition.Position_4:
                        MinimapSetting((int)mapPos, start_position_x, start_position_z - 20, status, x_current_count, 0);
                        break;
                    default:
                        break;
                }
            }

        }
        return;
    }
    public void OnLeft()
    {

        //우하단,좌상단에서 x-count를 증가
        if ((x_current_count > 0 && (mapPos == MapPosition.Position_1 || mapPos == MapPosition.Position_4)) ||
            (x_current_count < x_count && (mapPos == MapPosition.Position_2 || mapPos == MapPosition.Position_3)))
        {
            // Positions 1 and 4 count columns in +x, so a left step lowers x_current_count there
            // and raises it in Positions 2 and 3.
            switch (status)
            {
                case MapStatus.Map_10:
                    anchorPosi += new Vector2((92f * (int)status), 0);
                    break;
                case MapStatus.Map_5:
                    anchorPosi += new Vector2((183f * (int)status), 0);
                    break;
                case MapStatus.Map_2:
                    anchorPosi += new Vector2((467f * (int)status), 0);
                    break;
                default:
                    break;
            }

            if (mapPos == MapPosition.Position_1 || mapPos == MapPosition.Position_4)
                x_current_count--;
            else
                x_current_count++;

            Coordinate(start_position_x + x_current_count * (int)status * position_x_option, start_position_z + z_current_count * (int)status * position_z_option);
        }
        //좌상단, 우하단에서 x-count가 0이되면 다음 미니맵 좌표로 이동
        else if (((x_current_count <= 0 && ((mapPos == MapPosition.Position_1 || mapPos == MapPosition.Position_4)))) ||
            ((x_current_count >= x_count && ((mapPos == MapPosition.Position_2 || mapPos == MapPosition.Position_3)))))
        {
            // At start_position_x 0, Positions 1 and 4 switch to the mirrored quadrant (1→2, 4→3)
            // and keep the row. Otherwise the page moves 20 cells in -x, and Positions 1 and 4
            // enter at the far column x_count.
            StopAllCoroutines();
            //1    2    3    0    1       2
            //0    3    0    1    2    3
            //1    2    3    0    1    2
            //0    3    0    1    2    3
            if (start_position_x == 0 && (mapPos == MapPosition.Position_1 || mapPos == MapPosition.Position_4))
            {
                switch (mapPos)
                {
                    case MapPosition.Position_2:
                    case MapPosition.Position_3:
                        break;
                    case MapPosition.Position_1:
                        MinimapSetting((int)MapPosition.Position_2, start_position_x, start_position_z, status, 0, z_current_count);
                        break;
                    case MapPosition.Position_4:
                        MinimapSetting((int)MapPosition.Position_3, start_position_x, start_position_z, status, 0, z_current_count);
                        break;
                }
            }
            else if (start_position_x - 20 > -10000)
            {
                switch (mapPos)
                {
                    case MapPosition.Position_1:
                        MinimapSetting((int)mapPos, start_position_x - 20, start_position_z, status, x_count, z_current_count);
                        break;
                    case MapPosition.Position_2:
                    case MapPosition.Position_3:
                        MinimapSetting((int)mapPos, start_position_x - 20, start_position_z, status, 0, z_current_count);
                        break;
                    case MapPosition.Position_4:
                        MinimapSetting((int)mapPos, start_position_x - 20, start_position_z, status, x_count, z_current_count);
                        break;
                    default:
                        break;
                }
            }
        }
    }
    public void OnRight()
    {

        //우하단,좌상단에서 x-count를 감소
        if ((x_current_count < x_count && (mapPos == MapPosition.Position_1 || mapPos == MapPosition.Position_4)) ||
            (x_current_count > 0 && (mapPos == MapPosition.Position_2 || mapPos == MapPosition.Position_3)))
        {
            switch (status)
            {
                case MapStatus.Map_10:
                    anchorPosi += new Vector2((92f * (int)status) * -1, 0);
                    break;
                case MapStatus.Map_5:
                    anchorPosi += new Vector2((183f * (int)status) * -1, 0);
                    break;
                case MapStatus.Map_2:
                    anchorPosi += new Vector2((467f * (int)status) * -1, 0);
                    break;
                default:
                    break;
            }

            if (mapPos == MapPosition.Position_1 || mapPos == MapPosition.Position_4)
                x_current_count++;
            else
                x_current_count--;

            Coordinate(start_position_x + x_current_count * (int)status * position_x_option, start_position_z + z_current_count * (int)status * position_z_option);

        }
        //좌상단, 우하단에서 x-count가 0이되면 이하로 overflow..
        else if (((x_current_count >= x_count && ((mapPos == MapPosition.Position_1 || mapPos == MapPosition.Position_4)))) ||
            ((x_current_count <= 0 && ((mapPos == MapPosition.Position_2 || mapPos == MapPosition.Position_3)))))
        {
            // Mirror of OnLeft. At start_position_x 0, Positions 2 and 3 switch to 1 and 4.
            // Otherwise the page moves 20 cells in +x, and Positions 2 and 3 enter at x_count.
            StopAllCoroutines();
            //1    2    3    0    1       
            //0    3    0    1    2    
            //1    2    3    0    1    2
            //0    3    0    1    2    3
            if (start_position_x == 0 && (mapPos == MapPosition.Position_2 || mapPos == MapPosition.Position_3))
            {
                switch (mapPos)
                {
                    case MapPosition.Position_1:
                    case MapPosition.Position_4:
                        break;
                    case MapPosition.Position_2:
                        MinimapSetting((int)MapPosition.Position_1, start_position_x, start_position_z, status, 0, z_current_count);
                        break;
                    case MapPosition.Position_3:
                        MinimapSetting((int)MapPosition.Position_4, start_position_x, start_position_z, status, 0, z_current_count);
                        break;
                }
            }
            else if (start_position_x + 20 < 10000)
            {
                switch (mapPos)
                {
                    case MapPosition.Position_1:
                        MinimapSetting((int)mapPos, start_position_x + 20, start_position_z, status, 0, z_current_count);
                        break;
                    case MapPosition.Position_2:
                    case MapPosition.Position_3:
                        MinimapSetting((int)mapPos, start_position_x + 20, start_position_z, status, x_count, z_current_count);
                        break;
                    case MapPosition.Position_4:
                        MinimapSetting((int)mapPos, start_position_x + 20, start_position_z, status, 0, z_current_count);
                        break;
                    default:
                        break;
                }
            }
        }
    }
    #endregion

    #region 미니맵 데이터처리 모음
    /// <summary>
    /// (MakeCircle)미니맵의 각 사분면 UI를 정렬
    /// </summary>
    private void SortingPanel()
    {
        // Each quadrant puts cell 0 at its start corner. The grid's start corner and the pivot
        // both sit there, and the axis signs follow.
        switch (mapPos)
        {
            case MapPosition.Position_1:
                position_x_option = 1;
                position_z_option = 1;
                pivot = new Vector2(0, 0);
                minimap_contents.startCorner = GridLayoutGroup.Corner.LowerLeft;
                CoordinateSetting(1);
                break;
            case MapPosition.Position_2:
                position_x_option = -1;
                position_z_option = 1;
                pivot = new Vector2(1, 0);
                minimap_contents.startCorner = GridLayoutGroup.Corner.LowerRight;
                CoordinateSetting(2);
                break;
            case MapPosition.Position_3:
                position_x_option = -1;
                position_z_option = -1;
                pivot = new Vector2(1, 1);
                minimap_contents.startCorner = GridLayoutGroup.Corner.UpperRight;
                CoordinateSetting(3);
                break;
            case MapPosition.Position_4:
                position_x_option = 1;
                position_z_option = -1;
                pivot = new Vector2(0, 1);
                minimap_contents.startCorner = GridLayoutGroup.Corner.UpperLeft;
                CoordinateSetting(4);
                break;
        }

        // Anchors match the pivot so that anchorPosi is measured from the same corner.
        mapPosition.anchorMax = pivot;
        mapPosition.anchorMin = pivot;
    }

    /// <summary>
    /// Common 통신용 변수에 따라 데이터셋, list를 초기화하고 
    /// status 에 따라 데이터를 받아와서 세팅
    /// </summary>
    /// <param name="start_x">이 분면에서의 시작 x좌표</param>
    /// <param name="start_z">이 분면에서의 시작 z좌표</param>
    private void DataSet(int start_x, int start_z)
    {
        // The search origin is the minimum corner of the page. Pages growing in -x or -z reach 19
        // cells back from the start. For example, Position_3 with start (-40,-60) searches from
        // (-59,-79).
        switch ((int)mapPos)
        {
            case (int)MapPosition.Position_1:
                position_search_x = start_x;
                position_search_z = start_z;
                break;
            case (int)MapPosition.Position_2:
                position_search_x = start_x - 19;
                position_search_z = start_z;
                break;
            case (int)MapPosition.Position_3:
                position_search_x = start_x - 19;
                position_search_z = start_z - 19;
                break;
            case (int)MapPosition.Position_4:
                position_search_x = start_x;
                position_search_z = start_z - 19;
                break;
        }


        UI_Controller.instance.ClearMiniMap();

        // The arrows stay locked from here until the reply arrives.
        isNetworking = 0;

        ClearPosition();

        StartCoroutine(DataBaseManager.instance.getMinimap(position_search_x, position_search_z, (UnityWebRequest www) =>
        {
            if (www.error == null)
            {
                string response = www.downloadHandler.text;
                char charSplit = ';';
                string[] splitResult = response.Split(charSplit);

                // Each record is a JSON object followed by ';'. The piece after the last ';' is
                // skipped, so a record without a trailing ';' is dropped.
                for (int i = 0; i < splitResult.Length - 1; i++)
                {
                    _data = JsonUtility.FromJson<MapData>(splitResult[i]);
                    UI_Controller.instance.AddMinimapData(_data);
                }
               
            }
            // This is set on error too, so the arrows unlock and Update lays out the panels with
            // whatever data_list holds.
            isNetworking = 1;
        }));
        //코루틴 && status에 따라 미니맵 20*20상태로 받아옴
    }

    /// <summary>
    /// 통신을 한 뒤 데이터 전체를 받아올 때까지 이전 데이터를 유지하기 위해 패널을 초기화
    /// </summary>
    private void ClearPosition()
    {
        for (int i = 0; i < items.Length; i++)
        {
            // temp is copied per iteration. A lambda capturing i would see the loop's final value,
            // items.Length, on every button.
            int temp = i;
            items[i].GetComponent<Image>().color = Color.white;
            items[i].GetComponent<Button>().interactable = false;
            // ClearPosition runs twice per load (DataSet and SetPosition). Removing the listeners
            // first keeps each button to a single callback.
            items[i].GetComponent<Button>().onClick.RemoveAllListeners();
            items[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                ButtonCallback(temp);
            });
            items[i].GetComponent<Panel_Controller>().resetImage();
        }
    }

    /// <summary>
    /// 미니맵의 데이터를 추가해주고 20*20 패널을 배치해주는 함수
    /// </summary>
    private void SetPosition()
    {
        ClearPosition();
        for (int i = 0; i < data_list.Count; ++i)
        {
            int x_coord = data_list[i].coordinate_x;
            int z_coord = data_list[i].coordinate_z;

            // Keeps only data inside this page. mapPos <= 1 (Positions 1, 2) grows in +z, and
            // mapPos % 3 == 0 (Positions 1, 4) grows in +x.
            if (((int)mapPos <= 1 &&  //1,1이 왼쪽 아래가 되는 분면 
                start_position_z <= z_coord && start_position_z + 20 > z_coord)
                ||  //좌하분면
                ((int)mapPos > 1 &&  //1,1이 오른쪽 위가 되는 분면
                 start_position_z >= z_coord && start_position_z - 20 < z_coord))//우상분면
            {
                //검색된 적절한 데이터
                if (((int)mapPos % 3 == 0 &&  //0,3 분면
                 start_position_x <= x_coord && start_position_x + 20 > x_coord) || //우하분면
                 ((int)mapPos % 3 != 0 &&  //1,2분면
                 start_position_x >= x_coord && start_position_x - 20 < x_coord))//좌상분면
                {
                    // For example, in Position_1 with start (20,40), the point (25,43) gives 25 +
                    // 860 - 20 - 800 = 65, which is column 5, row 3.
                    int index = Mathf.Abs(x_coord) + Mathf.Abs(z_coord) * 20 - Mathf.Abs(start_position_x) - Mathf.Abs(start_position_z) * 20;
                    index = Mathf.Abs(index);

                    data_list[i].index = index;

                    // Records without an image get a placeholder URL, so SetTexture always has
                    // one.
                    if(data_list[i].img_url==null|| data_list[i].img_url == "")
                    {
                        data_list[i].img_url = "https://picsum.photos/640/360";
                    }
                    items[index].GetComponent<Image>().color = common_color;
                    items[index].GetComponent<Button>().interactable = true;
                    StartCoroutine(SetTexture(items[index].GetComponent<Panel_Controller>().GetRawImage(), data_list[i].img_url));

                }
            }
        }
    }

    /// <summary>
    /// 미니맵 패널 버튼 클릭 체크해서 상세보기 창을 활성화 시켜주는 함수
    /// </summary>
    /// <param name="index"></param>
    private void ButtonCallback(int index)
    {
        // Clicking the already selected panel again does nothing. The same index on another page
        // or quadrant counts as a new selection.
        if (current_index != index || (current_index != -1 && current_index == index && 
            ((click_start_position_x!=start_position_x || click_start_position_z!=start_position_z) && click_quadrant==(int)mapPos ||
            click_quadrant!=(int)mapPos)))
        {
            OnPanelClick(index);
        }
    }

    /// <summary>
    /// 패널을 클릭했을 때, 상세보기를 갱신해주는 함수
    /// </summary>
    /// <param name="index"> 누른 공간의 인덱스 </param>
    private void OnPanelClick(int index)
    {
        // The previously selected panel is recoloured only if it belongs to this page.
        if (current_index != -1 && start_position_x == click_start_position_x && click_start_position_z == start_position_z && click_quadrant == (int)mapPos)
        {
            items[current_index].GetComponent<Image>().color = common_color;
        }

        // If the previous selection was the camera's cell on this page, it goes back to the camera
        // colour instead of the common colour.
        if(current_index == position_start_camera_index && position_start_camera_x == start_position_x && position_start_camera_z == start_position_z && position_start_camera_quadrant == (int)mapPos)
        {
            items[current_index].GetComponent<Image>().color = recent_camera_color;
        }


        items[index].GetComponent<Image>().color = selected_color;

        // Only panels with data are made interactable, so a clicked index is expected to match a
        // record set by SetPosition.
        currentData = data_list.Find(i => i.index == index);
        
        StartCoroutine(SetTexture(item_image, currentData.img_url));
        item_name.text = currentData.item_name;
        item_category.text = currentData.category_name;
        item_owner.text = currentData.item_owner;
        item_position.text = string.Format("({0}, {1})", currentData.coordinate_x, currentData.coordinate_z);

        current_index = index;
        click_start_position_x = start_position_x;
        click_start_position_z = start_position_z;
        click_quadrant = (int)mapPos;
        // The selected column and row within the page are kept for ChangeUI to open zoomed views
        // on.
        position_x = index % 20;
        position_z = index / 20;
    }


    /// <summary>
    /// 최근 좌표 보기 위한 함수
    /// </summary>
    /// <param name="index"></param>
    public void RecentCameraPositionClick(int index)
    {
        // This remembers which page and quadrant hold the camera cell, so zoomed views and
        // reselection can restore its colour.
        position_start_camera_quadrant = (int)mapPos;
        position_start_camera_index = index;
        position_start_camera_x = start_position_x;
        position_start_camera_z = start_position_z;
        items[index].GetComponent<Image>().color = recent_camera_color;
    }

    /// <summary>
    /// 테스트 이미지 텍스처 받아오기
    /// </summary>
    /// <param name="img"></param>
    /// <returns></returns>
    IEnumerator GetTexture(RawImage img)
    {
        string test_url = "https://picsum.photos/640/360";
        using UnityWebRequest www = UnityWebRequestTexture.GetTexture(test_url);
        yield return www.SendWebRequest();

        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            img.texture = ((DownloadHandlerTexture)www.downloadHandler).texture;
        }

    }

    /// <summary>
    /// 텍스처 그려주는 함수
    /// </summary>
    /// <param name="img"> 그릴 텍스처 </param>
    /// <param name="file_name"> 이름 혹은 url </param>
    /// <returns></returns>
    private IEnumerator SetTexture(RawImage img, string file_name)
    {
        string get_url;

        // Values containing "https" are used as full URLs. Anything else is treated as a file name
        // under the image base URL.
        if (file_name.Contains("https"))
            get_url = file_name;
        else
            get_url = DataBaseManager.instance.getImageUrl() + file_name;

        using UnityWebRequest www = UnityWebRequestTexture.GetTexture(get_url);
        yield return www.SendWebRequest();

        // On failure the image keeps its previous texture, and the error is only logged.
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            img.texture = ((DownloadHandlerTexture)www.downloadHandler).texture;
        }
    }

    #endregion

}
