using UnityEngine;
using UnityEngine.UI;
using System.IO;


public class Grid : MonoBehaviour
{
    [SerializeField] Text WXT;
    [SerializeField] Text WZT;
    public GameObject target;

    public GameObject Gridxz;
    Transform GridPanel;
    public Image image_Grid;
    public GameObject gridCanvas;
    public GameObject line;
    int gridInt = 100;
    int distants = 200;

    [HideInInspector]
    public bool isGridOn;

    Create create_script;

    [HideInInspector]
    public GameObject xy;
    [HideInInspector]
    public GameObject xz;
    [HideInInspector]
    public GameObject yz;
    [HideInInspector]
    public GameObject xyz;
    [HideInInspector]
    public GameObject xyz2;

    public GameObject detailCounterObject;

    int WX;
    int WZ;

    public Camera _camera;
    private int resWidth;
    private int resHeight;

    private string path;

    /// <summary>
    /// Screen size is read once here, so screenshots keep the start-up resolution.
    /// </summary>
    void Start()
    {
        resWidth = Screen.width;
        resHeight = Screen.height;
        path = Application.persistentDataPath + "/ScreenShot/";

        create_script = GetComponent<Create>();

        // gridCanvas children must be ordered xy, xz, yz, then xyz at index 3.
        xy = gridCanvas.transform.GetChild(0).gameObject;
        xz = gridCanvas.transform.GetChild(1).gameObject;
        yz = gridCanvas.transform.GetChild(2).gameObject;

        // With 49 passes, spacing 2 and gridInt 100, lines fall at ±2 to ±98, 490 in all. Each is
        // 200 long, except the upright lines of xy and yz, which run from 0 up to 100. The loop
        // never draws a line at 0.
        for (int i = 1; i < gridInt / 2; i++)
        {
            Transform xy1 = Instantiate(line.transform, xy.transform);
            Transform xy2 = Instantiate(line.transform, xy.transform);
            Transform xy3 = Instantiate(line.transform, xy.transform);

            xy1.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-gridInt, i * 2, 0));
            xy1.GetComponent<LineRenderer>().SetPosition(1, new Vector3(gridInt, i * 2, 0));
            xy2.GetComponent<LineRenderer>().SetPosition(0, new Vector3(i * 2, 0, 0));
            xy2.GetComponent<LineRenderer>().SetPosition(1, new Vector3(i * 2, gridInt, 0));
            xy3.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-i * 2, 0, 0));
            xy3.GetComponent<LineRenderer>().SetPosition(1, new Vector3(-i * 2, gridInt, 0));

            Transform xz1 = Instantiate(line.transform, xz.transform);
            Transform xz2 = Instantiate(line.transform, xz.transform);
            Transform xz3 = Instantiate(line.transform, xz.transform);
            Transform xz4 = Instantiate(line.transform, xz.transform);

            xz1.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-gridInt, 0, i * 2));
            xz1.GetComponent<LineRenderer>().SetPosition(1, new Vector3(gridInt, 0, i * 2));
            xz2.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-gridInt, 0, -i * 2));
            xz2.GetComponent<LineRenderer>().SetPosition(1, new Vector3(gridInt, 0, -i * 2));
            xz3.GetComponent<LineRenderer>().SetPosition(0, new Vector3(i * 2, 0, -gridInt));
            xz3.GetComponent<LineRenderer>().SetPosition(1, new Vector3(i * 2, 0, gridInt));
            xz4.GetComponent<LineRenderer>().SetPosition(0, new Vector3(-i * 2, 0, -gridInt));
            xz4.GetComponent<LineRenderer>().SetPosition(1, new Vector3(-i * 2, 0, gridInt));

            Transform yz1 = Instantiate(line.transform, yz.transform);
            Transform yz2 = Instantiate(line.transform, yz.transform);
            Transform yz3 = Instantiate(line.transform, yz.transform);

            yz1.GetComponent<LineRenderer>().SetPosition(0, new Vector3(0, i * 2, -gridInt));
            yz1.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, i * 2, gridInt));
            yz2.GetComponent<LineRenderer>().SetPosition(0, new Vector3(0, 0, i * 2));
            yz2.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, gridInt, i * 2));
            yz3.GetComponent<LineRenderer>().SetPosition(0, new Vector3(0, 0, -i * 2));
            yz3.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, gridInt, -i * 2));
        }

        xyz = gridCanvas.transform.GetChild(3).gameObject;

        // Cloned after the loop so the copy holds the xz lines, then raised 2 units.
        GridPanel = Instantiate(xz.transform, Gridxz.transform);
        GridPanel.transform.position = new Vector3(GridPanel.transform.position.x, GridPanel.transform.position.y + 2, GridPanel.transform.position.z);
    }

    public void GridUp()
    {
        // Acts only while the grid is off. The panel is shown before the shot so it is already
        // active when _camera renders.
        if (!isGridOn)
        {
            GridPanel.gameObject.SetActive(true);
            myClickScreenShot();
            detailCounterObject.SetActive(true);
        }
    }


    public void myClickScreenShot()
    {
        if (!new DirectoryInfo(path).Exists)
        {
            Directory.CreateDirectory(path);
        }

        // Names go to the second, so two shots within one second write the same file and the later
        // one replaces it.
        string name = System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png";
        string destination = path + name;

        RenderTexture screenTexture = new RenderTexture(resWidth, resHeight, 24);
        _camera.targetTexture = screenTexture;
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        Rect rec = new Rect(0, 0, screenShot.width, screenShot.height);

        _camera.Render();
        // ReadPixels copies from RenderTexture.active, so it must be set after rendering and
        // before reading.
        RenderTexture.active = screenTexture;

        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToPNG();
        File.WriteAllBytes(destination, bytes);

        // Detaching and freeing the temporary textures lets the camera draw to the screen again.
        _camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(screenTexture);
        Destroy(screenShot);
    }


    public void GridOnOff()
    {
        if (isGridOn)
        {
            isGridOn = false;
            image_Grid.color = Color.white;
        }
        else
        {
            isGridOn = true;
            // Vector4 converts to Color. This tint marks the grid as on.
            image_Grid.color = new Vector4(1, 0.8f, 0.2f, 1f);
        }
    }

    void OnEnable()
    {
    }

    private void Update()
    {
        // Ctrl+P in either order: one key goes down this frame while the other is held.
        if ((Input.GetKeyDown(KeyCode.P) && Input.GetKey(KeyCode.LeftControl)) || (Input.GetKeyDown(KeyCode.LeftControl) && Input.GetKey(KeyCode.P)))
        {
            GridUp();
        }

        if (target.transform.hasChanged)
        {
            xz.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
            yz.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
            xy.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
            xyz.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
        }

        if (isGridOn)
        {
            xyz.SetActive(true);
            // The plane shown is the one normal to the spawn axis: X shows yz, Y shows xz, Z shows
            // xy. If spawnPoint matches none, the planes keep their last state.
            if (create_script.spawnPoint == create_script.spawnPoint_X)
            {
                xy.SetActive(false);
                xz.SetActive(false);
                yz.SetActive(true);
            }
            if (create_script.spawnPoint == create_script.spawnPoint_Y)
            {
                xy.SetActive(false);
                xz.SetActive(true);
                yz.SetActive(false);
            }
            if (create_script.spawnPoint == create_script.spawnPoint_Z)
            {
                xy.SetActive(true);
                xz.SetActive(false);
                yz.SetActive(false);
            }
        }
        else
        {
            xyz.SetActive(false);
            xy.SetActive(false);
            xz.SetActive(false);
            yz.SetActive(false);
        }
    }
}
