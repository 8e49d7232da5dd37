/*
 * Builds the whole editing scene from code. A GameController object carries the editing
 * components, and the block parent, spawn points, camera rigs, grid colliders and UI canvas are
 * created around it. Each component's fields are wired to the objects made here: directly, or
 * through SceneKit.Set by reflection for non-public ones. Several components share one object,
 * such as the Blocks transform, the save list popup and the YesOrNo panel. Buttons get their click
 * handlers as they are created. WorldScene.Build finds "World", "Target", "GameController" and
 * "Capture Camera" by name, so it has to run after this.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

// The editing scene in code: the objects, components, fields and button listeners the editing scripts read
public static class EditScene
{
    // ColorSelect's order; the materials are Materials/<index>.<colour>
    static readonly string[] Colours = { "Red", "Orange", "Yellow", "Green", "Blue", "Purple", "White", "Black", "Brown", "Pink", "LightGreen", "Gray", "Apricot", "Indigo", "FluorescentYellow", "FluorescentPink" };
    // the block prefabs of Resources/Block
    static readonly string[] Blocks = { "Cuboid_222", "Cuboid_224", "Cuboid_226" };

    public static void Build()
    {
        GameObject gc = Make("GameController");
        // "GameController" and "MainCamera" are built-in Unity tags. The MainCamera tag below is
        // what makes Camera.main return this camera, and CameraRotateAlt raycasts through
        // Camera.main.
        gc.tag = "GameController";
        // gc is active, so each AddComponent runs that component's Awake at once, before any field
        // below is set. Start runs later, once the wiring is done.
        Create create = gc.AddComponent<Create>();
        ColorSelect colorSelect = gc.AddComponent<ColorSelect>();
        Spawn spawn = gc.AddComponent<Spawn>();
        Grid grid = gc.AddComponent<Grid>();
        CameraRotate cameraRotate = gc.AddComponent<CameraRotate>();
        BlockMove blockMove = gc.AddComponent<BlockMove>();
        BlockRotaeButton rotate = gc.AddComponent<BlockRotaeButton>();
        BlockScale scale = gc.AddComponent<BlockScale>();
        Save save = gc.AddComponent<Save>();
        Load load = gc.AddComponent<Load>();
        StepMadeGuide stepMade = gc.AddComponent<StepMadeGuide>();
        NewQuit newQuit = gc.AddComponent<NewQuit>();
        gc.AddComponent<FocusCancel>();
        gc.AddComponent<DestroyBlock>();
        deform deform = gc.AddComponent<deform>();

        // the editing place at the origin
        Transform blocks = Make("Blocks").transform;
        // A chained assignment, so the five components hold the very same Blocks transform.
        create.blocks_parent = save.blocks_parent = load.blocks_parent = scale.blocks_parent = newQuit.blocks = blocks;
        GameObject target = Make("Target");
        GameObject world = Make("World");
        Transform spawns = Make("SpawnPoints").transform;
        // The three spawn points sit 10 units out along x, y and z from the origin.
        create.spawnPoint_X = Make("SpawnPoint_X", spawns, new Vector3(10, 0, 0)).transform;
        create.spawnPoint_Y = Make("SpawnPoint_Y", spawns, new Vector3(0, 10, 0)).transform;
        create.spawnPoint_Z = Make("SpawnPoint_Z", spawns, new Vector3(0, 0, 10)).transform;
        spawn.shadowLight = Make("Directional Light").transform;
        Transform bottom = Make("Bottom").transform;
        // Both plates use Plate, which puts them at local y -299 under Bottom.
        save.bottomSmall = Plate("bottomSmall", bottom);
        save.bottomVerySmall = Plate("bottomVerySmall", bottom);

        // camera rig: CameraP > CameraRotateAlt (orbits about a point ahead) > Pivot > Main Camera, and the capture rig beside it
        Transform cameraP = Make("CameraP", null, new Vector3(0, 12, -50)).transform;
        // With CameraP at (0,12,-50), this pivot sits at (0,12,0). CameraRotateAlt turns it, so
        // the camera orbits that point.
        Transform alt = Make("CameraRotateAlt", cameraP, new Vector3(0, 0, 50)).transform;
        alt.gameObject.AddComponent<CameraRotateAlt>();
        // The camera is pulled back 50 along the pivot's z. Unrotated, it therefore sits at
        // CameraP's own place, (0,12,-50).
        GameObject mainCamera = Make("Main Camera", Make("Pivot", alt).transform, new Vector3(0, 0, -50));
        mainCamera.tag = "MainCamera";
        Camera camera = mainCamera.AddComponent<Camera>();
        // The capture rig copies the main rig's position and offsets, so the capture camera starts
        // at the same pose. It is a separate hierarchy, though, and CameraRotateAlt does not turn
        // it.
        Transform captureP = Make("CaptureP", null, cameraP.localPosition).transform;
        Transform captureAlt = Make("CaptureAlt", captureP, new Vector3(0, 0, 50)).transform;
        Make("Capture Camera", Make("CapturePivot", captureAlt).transform, new Vector3(0, 0, -50)).AddComponent<Camera>();
        cameraRotate.cameraP = cameraP;
        cameraRotate.target = target.transform;
        cameraRotate.world = world;
        // Save is given the rig roots CameraP and CaptureP, not the camera objects themselves.
        Set(save, "mainCamera", cameraP.gameObject);
        Set(save, "captureCamera", captureP.gameObject);

        // grid: the planes xy, xz, yz (layer 9, what the guide lines hit) and xyz, the line, the screenshot panel's parent
        GameObject gridCanvas = Make("GridCanvas");
        // Each plane is an inactive object at the origin whose box is shifted by its centre. The
        // xy box spans x -100..100 and y 0..100; xz spans 200 x 200 at y 0; yz spans y 0..100 and
        // z -100..100.
        GridPlane("xy", gridCanvas.transform, new Vector3(0, 50, 0), new Vector3(200, 100, 0.02f));
        GridPlane("xz", gridCanvas.transform, Vector3.zero, new Vector3(200, 0.02f, 200));
        GridPlane("yz", gridCanvas.transform, new Vector3(0, 50, 0), new Vector3(0.02f, 100, 200));
        Make("xyz", gridCanvas.transform, Vector3.zero, false);
        grid.gridCanvas = gridCanvas;
        grid.line = Make("Line");
        grid.line.AddComponent<LineRenderer>();
        grid.Gridxz = Make("Gridxz");
        grid.target = target;
        grid._camera = camera;

        Make("FirebaseManager").AddComponent<FirebaseManager>();
        cloudstorage cloud = Make("cloudstorage").AddComponent<cloudstorage>();

        // UI
        Transform canvas = Make("Canvas").transform;
        // All three buttons share Create_NormalBlock, so each is named after its prefab instead of
        // the handler, which would give three identical names.
        foreach (string block in Blocks)
        {
            Button(canvas, create.Create_NormalBlock, block);
        }
        colorSelect.colors = new Material[Colours.Length];
        colorSelect.checks = new GameObject[Colours.Length];
        for (int i = 0; i < Colours.Length; i++)
        {
            // The index and the colour name form the path, e.g. i = 2 gives "Materials/2.Yellow".
            colorSelect.colors[i] = Resources.Load<Material>("Materials/" + i + "." + Colours[i]);
            // Each check mark is a child of its colour button, e.g. "YellowCheck". Only index 0,
            // Red, starts active.
            colorSelect.checks[i] = Make(Colours[i] + "Check", Button(canvas, colorSelect.ClickColor, Colours[i]).transform, Vector3.zero, i == 0);
            colorSelect.checks[i].AddComponent<Image>();
        }
        // SceneKit.Button adds an Image before the Button, so GetComponent finds that button's own
        // image.
        spawn.image_X = Button(canvas, spawn.ClickX).GetComponent<Image>();
        spawn.image_Y = Button(canvas, spawn.ClickY).GetComponent<Image>();
        spawn.image_Z = Button(canvas, spawn.ClickZ).GetComponent<Image>();

        // These two are named explicitly because BlockRotaeButton also has ClickLeft and
        // ClickRight; naming by handler would produce duplicate names.
        Button(canvas, cameraRotate.ClickLeft, "CameraRotate.ClickLeft");
        Button(canvas, cameraRotate.ClickRight, "CameraRotate.ClickRight");
        cameraRotate.upDownImage = Button(canvas, cameraRotate.ClickUpDown).GetComponent<Image>();
        cameraRotate.look = Text(canvas, "Look", "N");

        grid.image_Grid = Button(canvas, grid.GridOnOff).GetComponent<Image>();
        grid.detailCounterObject = Panel(canvas, "DetailCounter", false);

        Button(canvas, blockMove.PlusClick);
        Button(canvas, blockMove.MinusClick);
        // The array keeps the order clock, unclock, left, right, up, down.
        rotate.buttons = new[]
        {
            Button(canvas, rotate.ClickClock), Button(canvas, rotate.ClickUnClock),
            Button(canvas, rotate.ClickLeft, "BlockRotaeButton.ClickLeft"), Button(canvas, rotate.ClickRight, "BlockRotaeButton.ClickRight"),
            Button(canvas, rotate.ClickUp), Button(canvas, rotate.ClickDown)
        };
        foreach (Button b in rotate.buttons)
        {
            // All six rotate buttons start non-interactable.
            b.interactable = false;
        }
        rotate.ctrlBtn = Button(canvas, rotate.ClickCtrl).GetComponent<Image>();

        // save, load, step load, step made; the load buttons also open the save list popup (child 0 > child 0 the content) that their handlers fill
        Transform list = Panel(canvas, "SaveListPopup", false).transform;
        // Scroll is created before any button is added to the popup, so it stays child 0 and
        // Content stays its child 0. Adding the popup's buttons before this line would shift those
        // indices.
        Make("Content", Make("Scroll", list).transform);
        save.saveListPopup = load.saveListPopup = stepMade.saveListPopup = deform.saveListPopup = list;
        // Each of the four buttons is stored on save, load and stepMade alike.
        save.save = load.save = stepMade.save = Button(canvas, save.SaveClick);
        // The lambda activates the popup before calling the handler that fills it. A name is
        // passed because Button otherwise names the object after the handler's method.
        save.load = load.load = stepMade.load = Button(canvas, () => { list.gameObject.SetActive(true); load.LoadClick(); }, "LoadClick");
        save.stepLoad = load.stepLoad = stepMade.stepLoad = Button(canvas, () => { list.gameObject.SetActive(true); load.StepLoadClick(); }, "StepLoadClick");
        save.stepMade = load.stepMade = stepMade.stepMade = Button(canvas, () => { list.gameObject.SetActive(true); stepMade.StepMadeClick(); }, "StepMadeClick");
        GameObject popup = Panel(canvas, "MessagePopup", false);
        // The message popup starts inactive, and both its panel and its text are fully transparent
        // (alpha 0).
        popup.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        save.messagePopupText = Text(popup.transform, "MessageText");
        save.messagePopupText.color = new Color(1, 1, 1, 0);
        // Hidden returns the GameObject, so the reflected field receives a GameObject, not the
        // Button. If the field's type cannot hold a GameObject, SetValue throws.
        Set(save, "cameraConfirmBTN", Hidden(Button(canvas, save.MovePosion)));
        // the name panel follows SaveCtrl (file name confirm, and yes of New) to name the creation
        Set(save, "MovePositionConfirmBTN", Hidden(Button(canvas, () => { save.InputFilename(); save.saveNamePanel.SetActive(true); }, "InputFilename")));
        // The lambda two lines up reads save.saveNamePanel only when clicked, so assigning the
        // panel after it is fine. The NewYes lambda below relies on the same thing.
        save.saveNamePanel = Panel(canvas, "SaveNamePanel", false);
        save.inputNameTxt = Text(save.saveNamePanel.transform, "InputName");
        Button(save.saveNamePanel.transform, save.NameSaveClick);
        // Named "Save.XClick" to keep it apart from Load's and deform's XClick buttons.
        Button(save.saveNamePanel.transform, save.XClick, "Save.XClick");
        save.userDataUI = Panel(canvas, "UserDataUI", false);
        save.itemnameTXT = Text(save.userDataUI.transform, "UserItemName");
        save.findUI = Panel(canvas, "FindUI", false);

        // the save list popup: the folder list of loading and the deform menu
        Button(list, load.XClick, "Load.XClick");
        // These buttons go under the popup after Scroll, so they never take its child-0 place.
        Button(list, load.SaveListDelete);
        Button(list, load.CanBtnClick, "Load.CanBtnClick");
        Button(list, stepMade.CanBtnClick, "StepMadeGuide.CanBtnClick");
        Button(list, deform.SetSmall);
        Button(list, deform.SetVerySmall);
        Button(list, deform.SetList);
        Button(list, deform.XClick, "deform.XClick");
        Button(canvas, deform.doDeform);
        // deform's "canbas" field receives the GameController object.
        Set(deform, "canbas", gc);
        Set(deform, "position", target);

        // The step panel starts inactive and holds the next, back, next-all and pause buttons.
        load.next = Panel(canvas, "Next", false);
        Button(load.next.transform, load.NextStep);
        Button(load.next.transform, load.BackStep);
        Button(load.next.transform, load.NextAllStep);
        Button(load.next.transform, load.PauseStep);
        // One hidden "Complete!" text is shared by load and stepMade.
        load.complete = stepMade.complete = Hidden(Text(canvas, "Complete", "Complete!"));
        load.helpText = Hidden(Text(canvas, "HelpText"));

        // new and quit
        newQuit.yesOrNo = load.yesOrNo = stepMade.yesOrNo = Panel(canvas, "YesOrNo", false);
        // Answering yes first runs NewYes, then opens the name panel.
        Button(newQuit.yesOrNo.transform, () => { newQuit.NewYes(); save.saveNamePanel.SetActive(true); }, "NewYes");
        Button(newQuit.yesOrNo.transform, newQuit.NewNo);
        Button(canvas, newQuit.ClickNew);
        Button(canvas, newQuit.ClickQuit);

        GameObject toggle = Make("ToggleSwitch", canvas);
        // The Slider is added before ToggleSwitch on the same object.
        toggle.AddComponent<Slider>();
        toggle.AddComponent<ToggleSwitch>();
        Button(canvas, cloud.uploadfile);
        Button(canvas, cloud.getfile);
    }

    /// <summary>
    /// Deactivates the component's object and returns that object, so callers store a hidden
    /// GameObject.
    /// </summary>
    static GameObject Hidden(Component c)
    {
        c.gameObject.SetActive(false);
        return c.gameObject;
    }

    static void GridPlane(string name, Transform parent, Vector3 center, Vector3 size)
    {
        GameObject plane = Make(name, parent, Vector3.zero, false);
        // Layer 9 lies outside CameraRotateAlt's raycast mask (1 << 8, layer 8 only), so these
        // planes never stop a camera drag from starting.
        plane.layer = 9;
        BoxCollider box = plane.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
    }

    static GameObject Plate(string name, Transform parent)
    {
        // Plates are placed 299 units below their parent.
        GameObject plate = Make(name, parent, new Vector3(0, -299, 0));
        // The material follows the Colours naming: index 6 is White.
        plate.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Materials/6.White");
        return plate;
    }
}
