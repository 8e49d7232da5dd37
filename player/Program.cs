using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SimpleFileBrowser;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The host: builds the scene, runs the frames and takes the player's input as commands
public class GamePlayer
{
    /// <summary>
    /// True paces frames to 60 a second on the wall clock. False lets time stand while web requests
    /// are out (see Frame).
    /// </summary>
    readonly bool realTime;
    readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
    long frames;
    /// <summary>
    /// Holds Engine.Pending as it was just before the last Step. Do keeps stepping while it is set,
    /// so the answer reaches Update.
    /// </summary>
    bool taken;

    GamePlayer(bool realTime)
    {
        this.realTime = realTime;
    }

    public static GamePlayer Start(string serverUrl, string dataDir, bool realTime)
    {
        Engine.Reset();
        FileBrowser.Reset();
        ToggleSwitch.isSQL = true;
        // The data folders are set before the scenes are built, so scripts that read them while
        // being built see the given folder.
        Application.persistentDataPath = dataDir;
        Application.streamingAssetsPath = Path.Combine(dataDir, "StreamingAssets");
        // the folders a build ships in its StreamingAssets
        Directory.CreateDirectory(Path.Combine(Application.streamingAssetsPath, "myblocks"));
        EditScene.Build();
        WorldScene.Build(serverUrl);
        GamePlayer player = new GamePlayer(realTime);
        player.Frame();
        return player;
    }

    public static void Main(string[] args)
    {
        string server = "http://127.0.0.1:8080/";
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PapaBlock");
        // Stops one short of the end, so a flag given last without a value is ignored. Other words
        // are skipped one by one.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--server") server = args[++i];
            else if (args[i] == "--data") data = args[++i];
        }
        Directory.CreateDirectory(data);
        GamePlayer player = Start(server, data, true);
        string line;
        // Ends at the end of input or once a quit command has run.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string result = player.Do(line);
            if (result != "") Console.WriteLine(result);
        }
    }

    // runs one command and returns what it prints
    public string Do(string command)
    {
        // Runs of spaces collapse, so "type f a  b" types "a b".
        string[] a = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return "";
        string result = "";
        try
        {
            switch (a[0])
            {
                case "click": result = Click(string.Join(" ", a.Skip(1))); break;
                case "key": Key(a[1]); break;
                case "mouse": Mouse(int.Parse(a[1]), F(a[2]), F(a[3])); break;
                case "drag": Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4]), a.Skip(5).ToArray()); break;
                case "type": result = Type(a[1], string.Join(" ", a.Skip(2))); break;
                case "pick":
                case "cancel":
                    if (!FileBrowser.IsOpen) return "no file dialog is open";
                    // A rooted name replaces InitialPath, as Path.Combine does. With no
                    // InitialPath the name stays relative.
                    string file = Path.Combine(FileBrowser.InitialPath ?? "", string.Join(" ", a.Skip(1)));
                    Script(() => { if (a[0] == "cancel") FileBrowser.Cancel(); else FileBrowser.Pick(file); });
                    Frame();
                    break;
                // Counts 60 frames a second: "wait 0.5" runs 30 frames, and zero or less runs
                // none.
                case "wait": for (int n = (int)Math.Round(F(a[1]) * 60); n > 0; n--) Frame(); break;
                case "show": result = Show(); break;
                case "quit": Application.Quit(); break;
                default: return "unknown command: " + a[0];
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            return "bad command: " + command;
        }
        catch (Exception e)
        {
            // a script's exception is logged, as the engine does
            Debug.LogException(e);
        }
        // answers out or just taken: frames until the scripts have seen them
        for (var w = System.Diagnostics.Stopwatch.StartNew(); (Engine.Pending || taken) && w.Elapsed.TotalSeconds < 10;) Frame();
        return result;
    }

    // a script's exception is logged, as the engine does, and the game goes on
    static void Script(Action run)
    {
        try { run(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under any system locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    void Frame()
    {
        // not in real time the game waits for the answers of its web requests: time stands while they are out
        for (var w = System.Diagnostics.Stopwatch.StartNew(); !realTime && Engine.Busy && w.Elapsed.TotalSeconds < 10;) System.Threading.Thread.Sleep(1);
        // a coroutine takes an answer in this frame: the scripts' Update sees it in the next
        taken = Engine.Pending;
        Engine.Step();
        frames++;
        if (realTime)
        {
            // Milliseconds until this frame's 60-per-second slot ends: frame 60 is due at 1000 ms.
            // A frame behind time does not sleep, so late frames catch up instead of drifting.
            long due = frames * 1000 / 60 - clock.ElapsedMilliseconds;
            if (due > 0) System.Threading.Thread.Sleep((int)due);
        }
    }

    // a button (or another clickable UI object) by its object name or the text it shows
    string Click(string name)
    {
        // A match by object name wins over one by shown text. Inactive objects never match, and
        // among equal matches the first in scene order is taken.
        GameObject go = Engine.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.name == name && Clickable(g))
            ?? Engine.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && Clickable(g) && g.GetComponentInChildren<Text>()?.text == name);
        if (go == null) return "no button " + name;
        Button button = go.GetComponent<Button>();
        // A disabled button is reported and not pressed.
        if (button != null && !button.interactable) return name + " is not interactable";
        EventSystem.current.SetSelectedGameObject(go);
        // Held over the click's frame so scripts checking for the pointer over UI treat this as a
        // UI click, and cleared afterwards.
        EventSystem.current.pointerOverUI = true;
        Script(() => { if (button != null) button.onClick.Invoke(); else go.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData(EventSystem.current)); });
        Frame();
        EventSystem.current.pointerOverUI = false;
        return "";
    }

    static bool Clickable(GameObject g) => g.GetComponent<Button>() != null || g.GetComponent<IPointerClickHandler>() != null;

    // text typed into an input field
    string Type(string name, string text)
    {
        // An object with both components gets the text in both.
        GameObject go = Engine.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.name == name && (g.GetComponent<InputField>() != null || g.GetComponent<Text>() != null));
        if (go == null) return "no input " + name;
        if (go.GetComponent<InputField>() != null) go.GetComponent<InputField>().text = text;
        if (go.GetComponent<Text>() != null) go.GetComponent<Text>().text = text;
        Frame();
        return "";
    }

    void Key(string keys)
    {
        // Names are case-insensitive and joined by '+', as "LeftControl+X". An unknown name throws
        // and the command is bad.
        KeyCode[] k = keys.Split('+').Select(s => Enum.Parse<KeyCode>(s, true)).ToArray();
        if (k.Length > 1)
        {
            // All but the last key go down a frame early, so the last key's down edge comes while
            // the others are already held. A check like GetKeyDown(X) && GetKey(LeftControl) needs
            // this.
            foreach (KeyCode key in k[..^1]) Input.SetKey(key, true);
            Frame();
        }
        Input.SetKey(k[^1], true);
        Frame();
        // Everything is released together in the next frame.
        foreach (KeyCode key in k) Input.SetKey(key, false);
        Frame();
    }

    void Mouse(int button, float x, float y)
    {
        // Cleared so the click goes to the world rather than the UI. Button 0 is Mouse0 and 1 is
        // Mouse1.
        EventSystem.current.pointerOverUI = false;
        Input.mousePosition = new Vector3(x, y, 0);
        Input.SetMouseButton(button, true);
        Frame();
        Input.SetMouseButton(button, false);
        Frame();
    }

    // options: a key held during the drag (e.g. LeftShift); hold: the button stays down (a later mouse or drag lets it go)
    void Drag(float x1, float y1, float x2, float y2, string[] options)
    {
        KeyCode[] keys = options.Where(o => o != "hold").Select(o => Enum.Parse<KeyCode>(o, true)).ToArray();
        foreach (KeyCode key in keys) Input.SetKey(key, true);
        EventSystem.current.pointerOverUI = false;
        Input.mousePosition = new Vector3(x1, y1, 0);
        Input.SetMouseButton(0, true);
        Frame();
        // Twenty frames of equal steps: from (0,0) to (100,40) the pointer moves by (5,2) each
        // frame.
        for (int i = 1; i <= 20; i++)
        {
            Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / 20, y1 + (y2 - y1) * i / 20, 0);
            Frame();
        }
        // With hold, the keys stay held as well as the button.
        if (options.Contains("hold")) return;
        Input.SetMouseButton(0, false);
        Frame();
        foreach (KeyCode key in keys) Input.SetKey(key, false);
    }

    // what the screen would show, one item a line
    string Show()
    {
        List<string> lines = new List<string>(), buttons = new List<string>();
        foreach (GameObject g in Engine.SceneObjects.Where(g => g.activeInHierarchy).ToList())
        {
            string text = g.GetComponent<Text>()?.text ?? g.GetComponent<TMP_Text>()?.text;
            Button button = g.GetComponent<Button>();
            Image image = g.GetComponent<Image>();
            // the UI is what is under a canvas
            Transform root = g.transform;
            while (root.parent != null) root = root.parent;
            // Only objects whose topmost ancestor's name ends in "Canvas" count as UI.
            if (!root.name.EndsWith("Canvas")) continue;
            // Newlines become spaces to keep one item a line.
            if (!string.IsNullOrEmpty(text)) lines.Add("text " + g.name + ": " + text.Replace("\n", " "));
            else if (image != null && button == null && g.GetComponent<Selectable>() == null) lines.Add("panel " + g.name);
            // the cells of a map grid are in the map's own lines
            if (button != null && g.transform.parent?.GetComponent<GridLayoutGroup>() == null) buttons.Add(g.name + (button.interactable ? "" : "(off)") + (image != null && image.color != Color.white ? "(lit)" : ""));
        }
        lines.Add("buttons " + string.Join(" ", buttons));
        if (FileBrowser.IsOpen) lines.Add("dialog " + FileBrowser.Title + ": " + FileBrowser.InitialPath);
        foreach (Transform block in GameObject.Find("Blocks").transform.Cast<Transform>())
        {
            Transform drag = block.GetComponentInChildren<global::Drag>().transform;
            MeshRenderer mesh = block.GetComponentInChildren<MeshRenderer>();
            // A guide counts when its first child is active. It is listed by its name after the
            // first ten characters, without a closing ')'.
            string guides = string.Join(",", block.GetComponentsInChildren<GuideLine>().Where(g => g.transform.GetChild(0).gameObject.activeSelf).Select(g => g.name.Substring(10).TrimEnd(')')));
            lines.Add("block " + block.name.Replace("(Clone)", "") + " pos=" + V(drag.GetChild(0).position) + " rot=" + V(drag.localEulerAngles)
                + " mat=" + mesh.sharedMaterial?.name + " size=" + V(mesh.transform.lossyScale) + (drag.CompareTag("FocusBlock") ? " focus" : "")
                + (block.GetComponentInChildren<BlockShatf>().transform.GetChild(0).gameObject.activeSelf ? " shaft" : "")
                + (guides != "" ? " guides=" + guides : "") + ScreenPoint(drag.position));
        }
        string grid = string.Join(",", GameObject.Find("GridCanvas").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        if (grid != "") lines.Add("grid " + grid);
        foreach (GameObject guide in GameObject.FindGameObjectsWithTag("MadeGuide"))
        {
            lines.Add("guide " + guide.name.Replace("(Clone)", "") + " pos=" + V(guide.transform.position) + " rot=" + V(guide.transform.eulerAngles) + ScreenPoint(guide.transform.position));
        }
        foreach (string plate in new[] { "bottomSmall", "bottomVerySmall" })
        {
            Transform t = GameObject.Find(plate).transform;
            Texture image = t.GetComponent<Renderer>().sharedMaterial.mainTexture;
            // An unnamed texture is listed by its size, as "256x256".
            lines.Add("plate " + plate + " pos=" + V(t.localPosition) + (image == null ? "" : " image=" + (string.IsNullOrEmpty(image.name) ? image.width + "x" + image.height : image.name)));
        }
        WorldScene.Show(lines);
        CameraRotate view = GameObject.FindWithTag("GameController").GetComponent<CameraRotate>();
        lines.Add("camera pos=" + V(Camera.main.transform.position) + " rot=" + V(Camera.main.transform.eulerAngles) + " view=" + view.cameraRotStateRL + (view.isCameraRotStateUp ? " top" : ""));
        return string.Join("\n", lines);
    }

    static string V(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", R(v.x), R(v.y), R(v.z));

    /// <summary>
    /// Rounds to two decimals. Adding 0.0 turns a negative zero into 0, so a tiny negative value
    /// prints "0" and not "-0".
    /// </summary>
    static double R(float f) => Math.Round(f, 2) + 0.0;

    static string ScreenPoint(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        // Only points in front of the camera (z > 0) get a screen position, in whole pixels.
        return p.z > 0 ? string.Format(CultureInfo.InvariantCulture, " screen=({0:0},{1:0})", p.x, p.y) : "";
    }
}
