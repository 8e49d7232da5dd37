using UnityEngine;

/// <summary>
/// Singleton holder: Awake stores this object in instance, so the last one to wake is the one
/// others reach. It also keeps the login email.
/// </summary>
public class MinimapManager : MonoBehaviour  // 미니맵 집합
{
    public static MinimapManager instance;

    [Header("맵열기 관련")]
    [SerializeField] public GameObject MapUI;

    private GameObject MinimapPanel;
    private GameObject TotalmapPanel;

    [SerializeField] private GameObject _camera;

    public bool openMap;  // 지도가 열려 있는지 체크

    private Vector3 distance;

    void Awake()
    {
        instance = this;
        login_email = "";
    }

	public string GetEmail()
	{
		return login_email;
	}

	public void SetEmail(string email)
	{
		login_email = email;
	}

	/// <summary>
	/// Caches both panels from MapUI's UI_Controller. Update reads them every frame, which Unity
	/// only starts after Start has run.
	/// </summary>
	private void Start()
	{
        MinimapPanel = MapUI.GetComponent<UI_Controller>().MiniMap;
        TotalmapPanel = MapUI.GetComponent<UI_Controller>().TotalMap;

        distance = MapUI.GetComponent<UI_Controller>().GetDistance();
    }
    private void Update()
    {
        // && binds tighter than ||. The shortcut fires whichever key is pressed second, and only
        // once per press.
        if (Input.GetKeyDown(KeyCode.M) && Input.GetKey(KeyCode.LeftControl) ||
            Input.GetKeyDown(KeyCode.LeftControl) && Input.GetKey(KeyCode.M))   // ctrl + m : 미니맵 열기
        {
            ControlMap();
        }

        // isNetworking is -1 or 2 outside a request. Only 0 (request running) blocks the WASD
        // moves.
        if (MinimapPanel.activeSelf && MinimapPanel.GetComponent<MiniMapUI_Controller>().isNetworking != 0)   // 네트워킹이 진행 중이지 않을 때만
        {
            if (Input.GetKeyDown(KeyCode.D))
            {
                MapUI.GetComponent<UI_Controller>().MiniMap.GetComponent<MiniMapUI_Controller>().OnRight();
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                MapUI.GetComponent<UI_Controller>().MiniMap.GetComponent<MiniMapUI_Controller>().OnLeft();
            }
            if (Input.GetKeyDown(KeyCode.W))
            {
                MapUI.GetComponent<UI_Controller>().MiniMap.GetComponent<MiniMapUI_Controller>().OnUp();
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                MapUI.GetComponent<UI_Controller>().MiniMap.GetComponent<MiniMapUI_Controller>().OnDown();
            }
        }

        if (TotalmapPanel.activeSelf && TotalmapPanel.GetComponent<TotalMapUI_Controller>().isNetworking != 0)   // 네트워킹이 진행 중이지 않을 때만
        {
            if (Input.GetKeyDown(KeyCode.D))
            {
                MapUI.GetComponent<UI_Controller>().TotalMap.GetComponent<TotalMapUI_Controller>().OnRight();
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                MapUI.GetComponent<UI_Controller>().TotalMap.GetComponent<TotalMapUI_Controller>().OnLeft();
            }
            if (Input.GetKeyDown(KeyCode.W))
            {
                MapUI.GetComponent<UI_Controller>().TotalMap.GetComponent<TotalMapUI_Controller>().OnUp();
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                MapUI.GetComponent<UI_Controller>().TotalMap.GetComponent<TotalMapUI_Controller>().OnDown();
            }
        }
    }

    public void ControlMap()
    {
        // openMap flips after either branch, so it only stays in step with the panels if the map
        // is toggled through here.
        if (openMap)    // 미니맵을 끄려는 경우
        {
            MapUI.GetComponent<UI_Controller>().OffMap();
        }
        else   // 미니맵을 켜려는 경우
        {
            MapUI.GetComponent<UI_Controller>().MoveTotalMap();

            Vector3 worldItem = MapUI.GetComponent<UI_Controller>().GetWorldItem();  // 현재 좌표 값을 카메라 위치로 전달
            // Integer division truncates toward zero, so the block start snaps toward the axis.
            // For example 437 gives 400, -437 gives -400 and -37 gives 0.
            MapUI.GetComponent<UI_Controller>().TotalMap.GetComponent<TotalMapUI_Controller>().TotalmapSetting((int)worldItem.x / 200 * 200, (int)worldItem.z / 200 * 200);
        }

        openMap = !openMap;
    }

    string login_email = "";
}
