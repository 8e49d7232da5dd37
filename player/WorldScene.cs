/*
 * Adds the world and map layer on top of the edit scene. It attaches the database, upload, IO and
 * world-data components to the objects EditScene made, then builds a world canvas and a map canvas
 * with three views: total, mini and sample. The map images and panel arrays are kept in static
 * fields so Show can later describe the screen as text lines. Show depends on Build having run and
 * on IOcontrol.IO and WorldDataManager.instance being set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneKit;

// The world and map part of the scene: the rooms around, the world's data and server, the total map, the minimap and the sample map
public static class WorldScene
{
    /// <summary>
    /// Show recognises selected and camera panels by comparing their colour with these values,
    /// which are the same ones handed to the controllers below.
    /// </summary>
    static readonly Color Selected = new Color(1f, 0.8f, 0f), CameraPlace = new Color(0f, 0.8f, 0.3f), Common = new Color(0.6f, 0.8f, 1f);
    static UI_Controller ui;
    static RawImage totalImage, testImage;
    /// <summary>
    /// 100 panels for the 10 x 10 total map and 400 for the 20 x 20 minimap; Grid fills these
    /// arrays in place.
    /// </summary>
    static GameObject[] totalPanels = new GameObject[100], miniPanels = new GameObject[400];
    /// <summary>
    /// Four sample quadrants; Build gives each one a 25-panel array.
    /// </summary>
    static GameObject[][] testPanels = new GameObject[4][];

    public static void Build(string serverUrl)
    {
        // the world's data and the game's web server (DataBaseManager first: the others use it in their Start)
        GameObject world = GameObject.Find("World");
        DataBaseManager db = world.AddComponent<DataBaseManager>();
        // Any trailing slashes are cut and exactly one is added, so "x" and "x//" both become "x/"
        // before the sub-paths are appended.
        serverUrl = serverUrl.TrimEnd('/') + "/";
        db.setMainUrl(serverUrl);
        db.setImageUrl(serverUrl + "images/");
        db.setXmlUrl(serverUrl + "xml/");
        db.setuploadPHP(serverUrl + "upload.php");
        world.AddComponent<XmlUploadScript>();
        // Finds the camera EditScene created under CapturePivot.
        world.AddComponent<CaptureUploadScript>().captureCamera = GameObject.Find("Capture Camera").GetComponent<Camera>();
        IOcontrol io = GameObject.Find("Target").AddComponent<IOcontrol>();
        // IOcontrol's target is its own transform, so SetTarget moves the Target object itself.
        io.target = io.transform;
        world.AddComponent<WorldDataManager>();

        // the current room: its place, item name and owner, the logged-in e-mail, and bringing it home
        Transform canvas = Make("WorldCanvas").transform;
        Load load = GameObject.Find("GameController").GetComponent<Load>();
        // Load and IOcontrol share the same two labels, which start at "0".
        load.WX = io.WX = Text(canvas, "WX", "0");
        load.WZ = io.WZ = Text(canvas, "WZ", "0");
        Transform home = Make("HomeRoom").transform;
        // HomeRoom gets the same three placeholder children that WorldDataManager.MakeRoom gives
        // every room. Show relies on that count of three.
        foreach (string part in new[] { "url", "itemname", "username" })
        {
            Make("HomeRoom" + part, home);
        }
        loadxml xml = Add<loadxml>("loadxml");
        // Home room blocks are loaded under HomeRoom.
        xml.blocks_parent = home;
        load.itemnameTXT = xml.itemnameTXT = Text(canvas, "Itemname");
        load.ownernameTXT = xml.ownernameTXT = Text(canvas, "Owner");
        xml.logedEmail = Text(canvas, "LogedEmail");
        Button(canvas, load.wholeLoadClick);
        Button(canvas, load.wholeStepLoadClick);
        Button(canvas, load.wholeStepMadeClick);
        Button(canvas, xml.wholeXmlLoadClick);

        // the map canvas
        GameObject map = Make("MapCanvas");
        ui = map.AddComponent<UI_Controller>();
        Set(ui, "myIO", io.gameObject);
        map.AddComponent<MinimapManager>().MapUI = map;
        Button(canvas, ui.MapAct);

        // total map: 10 x 10 panels of 20 x 20 rooms, the picture of its 200 x 200 rooms
        ui.TotalMap = Make("TotalMap", map.transform, Vector3.zero, false);
        TotalMapUI_Controller total = ui.TotalMap.AddComponent<TotalMapUI_Controller>();
        // Buttons returns buttons in handler order, so b[0] is EnterMinimap through b[4] OnLeft.
        // The Fields call below maps those indices to field names.
        Button[] b = Buttons(total, total.EnterMinimap, total.OnUp, total.OnDown, total.OnRight, total.OnLeft);
        Button(ui.TotalMap.transform, ui.OffMap);
        totalImage = Add<RawImage>("TotalMapImage", ui.TotalMap.transform);
        // 100 plain panels, named TotalMapPanel0 to TotalMapPanel99.
        GameObject totalGrid = Grid("TotalMapContents", ui.TotalMap.transform, totalPanels, "TotalMapPanel", false);
        // Arguments come in name/value pairs, and each name must match a field of
        // TotalMapUI_Controller.
        Fields(total, "canvas", map, "totalmap_ui", totalGrid, "wholeMap", totalImage, "items", totalPanels,
            "current_coordinate_txt", Text(ui.TotalMap.transform, "TotalMapCurrent"),
            "zoomIn", b[0], "upBtn", b[1], "downBtn", b[2], "rightBtn", b[3], "leftBtn", b[4],
            "unselect_color", Color.white, "select_color", Selected, "recent_camera_color", CameraPlace);
        // Creates TotalMapStart1 to TotalMapStart4 for start_coordinate_1 to start_coordinate_4.
        Coordinates(total, "TotalMapStart");

        // minimap: 20 x 20 panels with a picture each, the chosen item's details
        ui.MiniMap = Make("MiniMap", map.transform, Vector3.zero, false);
        MiniMapUI_Controller mini = ui.MiniMap.AddComponent<MiniMapUI_Controller>();
        // b[0] to b[6] are OnZoomIn through EnterNewPosition, in the order of the Fields pairs
        // below.
        b = Buttons(mini, mini.OnZoomIn, mini.OnZoomOut, mini.OnUp, mini.OnDown, mini.OnRight, mini.OnLeft, mini.EnterNewPosition, mini.onBackPressed);
        // 400 panels, each with a picture child.
        GameObject miniGrid = Grid("MiniMapContents", ui.MiniMap.transform, miniPanels, "MiniMapPanel", true);
        Transform detail = ui.MiniMap.transform;
        // The detail texts and image sit directly under MiniMap.
        Fields(mini, "canvas", map, "minimap_ui", miniGrid, "items", miniPanels, "item_image", Add<RawImage>("ItemImage", detail),
            "item_name", Text(detail, "ItemName"), "item_category", Text(detail, "ItemCategory"),
            "item_owner", Text(detail, "ItemOwner"), "item_position", Text(detail, "ItemPosition"),
            "zoomIn", b[0], "zoomOut", b[1], "upBtn", b[2], "downBtn", b[3], "rightBtn", b[4], "leftBtn", b[5], "enterBtn", b[6],
            "common_color", Common, "selected_color", Selected, "recent_camera_color", CameraPlace);
        Coordinates(mini, "MiniMapStart");

        // the sample total map with built-in data: four quadrants of 5 x 5 panels
        ui.TestPanel = Make("TestPanel", map.transform, Vector3.zero, false);
        TotalMapUI_Controller_ex test = ui.TestPanel.AddComponent<TotalMapUI_Controller_ex>();
        Buttons(test, test.EnterMinimap, test.OnUp, test.OnDown, test.OnRight, test.OnLeft);
        testImage = Add<RawImage>("TestMapImage", ui.TestPanel.transform);
        for (int q = 0; q < 4; q++)
        {
            testPanels[q] = new GameObject[25];
            // Names run from TestMapPanel1_0 to TestMapPanel4_24, inside TestMapContents1 to
            // TestMapContents4.
            Grid("TestMapContents" + (q + 1), ui.TestPanel.transform, testPanels[q], "TestMapPanel" + (q + 1) + "_", false);
        }
        Fields(test, "canvas", map, "wholeMap", testImage, "items1", testPanels[0], "items2", testPanels[1], "items3", testPanels[2], "items4", testPanels[3],
            "current_coordinate_txt", Text(ui.TestPanel.transform, "TestMapCurrent"), "unselect_color", Color.white, "select_color", Selected);
        Coordinates(test, "TestMapStart");
        Button(canvas, () =>
        {
            // The panel is activated before TotalmapSetting is called with the current world
            // position.
            ui.TestPanel.SetActive(true);
            test.TotalmapSetting(IOcontrol.IO.wx, IOcontrol.IO.wz);
        }, "TotalMapUI_Controller_ex.TotalmapSetting");

        // e-mail and world position kept between runs
        Add<DataController>("DataController");
        SaveLoadScript saveLoad = Add<SaveLoadScript>("SaveLoadScript");
        // The map canvas object goes into SaveLoadScript's field named UI_Controller.
        Set(saveLoad, "UI_Controller", map);
        Button(canvas, saveLoad.Save, "SaveLoadScript.Save");
        Button(canvas, saveLoad.Load, "SaveLoadScript.Load");
    }

    // one button a handler, named Script.Handler, on the script's object
    static Button[] Buttons(Component script, params UnityAction[] handlers)
    {
        // Each name is built from the script's type and the method, e.g.
        // "TotalMapUI_Controller.OnUp". Controllers that share handler names therefore get
        // distinct buttons.
        return handlers.Select(h => Button(script.transform, h, script.GetType().Name + "." + h.Method.Name)).ToArray();
    }

    // a grid of panel buttons (with a picture each on the minimap)
    static GameObject Grid(string name, Transform parent, GameObject[] panels, string panelName, bool picture)
    {
        GameObject grid = Make(name, parent);
        grid.AddComponent<RectTransform>();
        // The RectTransform is added before the GridLayoutGroup that lays out the panels.
        grid.AddComponent<GridLayoutGroup>();
        for (int i = 0; i < panels.Length; i++)
        {
            // Panels are named panelName plus index, e.g. "MiniMapPanel5", and written into the
            // caller's array.
            panels[i] = Panel(grid.transform, panelName + i);
            panels[i].AddComponent<Button>();
            if (picture)
            {
                // The RawImage child, e.g. "MiniMapPanel5Picture", fills Panel_Controller's
                // "image" field. Show later finds it with GetComponentInChildren.
                Set(panels[i].AddComponent<Panel_Controller>(), "image", Add<RawImage>(panelName + i + "Picture", panels[i].transform));
            }
        }
        return grid;
    }

    static void Coordinates(Component script, string name)
    {
        for (int i = 1; i <= 4; i++)
        {
            // Fields start_coordinate_1 to start_coordinate_4 each receive a text named name plus
            // the same number.
            Set(script, "start_coordinate_" + i, Text(script.transform, name + i));
        }
    }

    static void Fields(Component script, params object[] pairs)
    {
        // Steps by two over name/value pairs; an odd count throws at the last name.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            Set(script, (string)pairs[i], pairs[i + 1]);
        }
    }

    // what the screen shows of the world: the current room, the rooms around, the map dots and panels
    public static void Show(List<string> lines)
    {
        // The header line shows the position and which backend ToggleSwitch.isSQL selects.
        lines.Add("world wx=" + IOcontrol.IO.wx + " wz=" + IOcontrol.IO.wz + (ToggleSwitch.isSQL ? " SQL" : " Firebase"));
        // Iterating the 3 x 3 array goes row by row, so the row with z = wz + 1 comes first, with
        // x increasing along it.
        foreach (MapData d in WorldDataManager.instance.datas)
        {
            // Uses the same room name MakeRoom gives; a record without an item has no object and
            // is reported as empty.
            string name = "WX" + d.coordinate_x + "WZ" + d.coordinate_z;
            GameObject room = GameObject.Find(name);
            lines.Add("room (" + d.coordinate_x + "," + d.coordinate_z + ")" + (room == null ? " empty"
                : " item=" + d.item_name + " owner=" + d.item_owner + (d.pay == -1 ? " private" : "") + Shown(room, name + "displayed")));
        }
        Transform home = GameObject.Find("HomeRoom").transform;
        // HomeRoom holds three placeholder children from the start, so more than three means
        // something has been loaded into it.
        if (home.childCount > 3)
        {
            lines.Add("room home" + Shown(home.gameObject, "WX0WZ0displayed"));
        }
        if (ui.TotalMap.activeSelf)
        {
            // Counts exactly black pixels on the total map picture, then lists each record's
            // coordinates.
            lines.Add("total map dots " + Dots(totalImage) + ":" + string.Concat(ui.GetTotalMapData().Select(d => " (" + d.coordinate_x + "," + d.coordinate_z + ")")));
        }
        if (ui.MiniMap.activeSelf)
        {
            // Only minimap panels that are interactable are listed, and d.index must lie in 0..399
            // to address miniPanels.
            foreach (MapData d in ui.GetMinimapData().Where(d => miniPanels[d.index].GetComponent<Button>().interactable))
            {
                lines.Add("minimap panel " + d.index + " (" + d.coordinate_x + "," + d.coordinate_z + ") item=" + d.item_name
                    + (miniPanels[d.index].GetComponentInChildren<RawImage>().texture != null ? " picture" : ""));
            }
        }
        if (ui.TestPanel.activeSelf)
        {
            lines.Add("sample map dots " + Dots(testImage));
        }
        // Walks every panel of the three views, skipping those not active in the hierarchy.
        foreach (GameObject panel in totalPanels.Concat(miniPanels).Concat(testPanels.SelectMany(p => p)).Where(p => p.activeInHierarchy))
        {
            Color c = panel.GetComponent<Image>().color;
            if (c == Selected || c == CameraPlace)
            {
                lines.Add("map panel " + panel.name + (c == Selected ? " selected" : " camera"));
            }
        }
    }

    // a displayed room: its blocks, as objects or combined into one mesh
    static string Shown(GameObject room, string nameObject)
    {
        // A room counts as displayed only when it has a child named like "WX1WZ2displayed".
        if (room.transform.Find(nameObject) == null)
        {
            return " not shown";
        }
        MeshCombiner combined = room.GetComponent<MeshCombiner>();
        // Combined parts plus MeshRenderers in the room, e.g. 3 parts and 2 renderers give "shown,
        // 5 blocks".
        int parts = (combined == null ? 0 : combined.parts.Count) + room.GetComponentsInChildren<MeshRenderer>().Length;
        return " shown, " + parts + " blocks";
    }

    static int Dots(RawImage image)
    {
        Texture2D texture = image.texture as Texture2D;
        // A missing or non-Texture2D texture yields 0.
        return texture == null ? 0 : texture.GetPixels().Count(c => c == Color.black);
    }
}
