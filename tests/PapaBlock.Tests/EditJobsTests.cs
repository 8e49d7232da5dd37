using System.Text.RegularExpressions;
using System.Xml.Linq;

public class EditJobsTests : PlayerTest
{
    /// <summary>
    /// The bytes J15 and J22 write as an image file; J22 checks that the upload stores exactly
    /// these bytes.
    /// </summary>
    const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==";

    [Fact]
    public void J1_PlacesChosenShapeAndColourAtChosenAxis()
    {
        Do("click Blue");
        Do("click ClickX");
        Do("click Cuboid_224");
        // The block takes the chosen colour, lands 10 units out along the lit X axis and stays
        // focused; after ClickZ the next one lands 10 out along Z.
        Assert.Matches(@"^block Cuboid_224 pos=\(10,0,0\) rot=\(0,0,0\) mat=4\.BlueF.* focus", Blocks().Single());
        Assert.Contains("ClickX(lit)", Line("buttons "));
        Do("click ClickZ");
        Do("click Cuboid_222");
        Assert.StartsWith("block Cuboid_222 pos=(0,0,10)", Blocks()[1]);
    }

    [Fact]
    public void J2_DragsFocusedBlockOnGridAndDropsFocus()
    {
        string block = Place();
        // The default axis puts the block at (0,10,0); the drag moves it to x=2 on the same y=10
        // plane and keeps it focused.
        Do("drag " + At(block) + " 672 335");
        Assert.Matches(@"pos=\(2,10,0\) .* focus", Blocks()[0]);
        // A left click at 100,650 drops focus; \b makes the match fail if the colour still reads
        // RedF.
        Do("mouse 0 100 650");
        Assert.DoesNotContain("focus", Blocks()[0]);
        Assert.Matches(@"mat=0\.Red\b", Blocks()[0]);
    }

    [Fact]
    public void J3_PlusMinusMoveRelativeToView()
    {
        Place();
        // Plus and minus step 2 along the view's depth: (0,10,0) goes to z=2, then two minuses
        // take it to z=-2. After the camera turns right, plus steps along -x instead, and rotating
        // leaves the position alone.
        Do("click PlusClick");
        Assert.Contains("pos=(0,10,2)", Blocks()[0]);
        Do("click MinusClick");
        Do("click MinusClick");
        Assert.Contains("pos=(0,10,-2)", Blocks()[0]);
        Do("click CameraRotate.ClickRight");
        Do("click PlusClick");
        Assert.Contains("pos=(-2,10,-2)", Blocks()[0]);
        Do("click ClickClock");
        Assert.Contains("pos=(-2,10,-2)", Blocks()[0]);
    }

    [Fact]
    public void J4_RotatesFocusedBlock90Or45()
    {
        // Rotate is off until a block is focused. A clockwise turn is 90 degrees about z, shown as
        // 270; Ctrl then anticlockwise adds 45, so 270+45=315.
        Assert.Contains("ClickClock(off)", Line("buttons "));
        Place();
        Do("click ClickClock");
        Assert.Contains("rot=(0,0,270)", Blocks()[0]);
        Do("click ClickCtrl");
        Do("click ClickUnClock");
        Assert.Contains("rot=(0,0,315)", Blocks()[0]);
    }

    [Fact]
    public void J5_RecoloursFocusedBlock()
    {
        Place();
        Do("click Green");
        Assert.Matches(@"mat=3\.Green\b", Blocks()[0]);
        // The colour stays after focus is dropped, and the Green check panel still marks the
        // palette choice.
        Do("mouse 0 100 650");
        Assert.Matches(@"mat=3\.Green\b", Blocks()[0]);
        Assert.Contains("panel GreenCheck", Show());
    }

    [Fact]
    public void J6_RightClickDeletesBlock()
    {
        Place();
        Place("Blue");
        // Both blocks start at the same point; plus moves the focused Blue one 2 along z so the
        // right click on the first block's point reaches only the Red block.
        Do("click PlusClick");
        Do("mouse 1 " + At(Blocks()[0]));
        Assert.Matches(@"mat=4\.Blue", Blocks().Single());
    }

    [Fact]
    public void J7_TurnsCameraAndShowsCompass()
    {
        Do("click CameraRotate.ClickRight");
        // The waits let the camera turn finish before the compass and camera line are read.
        // Turning right gives y=270 and W; two lefts and top view give (90,90,0) and E.
        Do("wait 5");
        Assert.Contains("text Look: W", Show());
        Assert.Matches(@"^camera pos=\(50,12,0\) rot=\(0,270,0\) view=1$", Line("camera "));
        Do("click CameraRotate.ClickLeft");
        Do("click CameraRotate.ClickLeft");
        Do("click ClickUpDown");
        Do("wait 5");
        Assert.Contains("text Look: E", Show());
        Assert.Matches(@"^camera pos=\(0,50,0\) rot=\(90,90,0\) view=3 top$", Line("camera "));
        // A drag in top view changes the camera rotation, and leaving top view returns to the side
        // view at (-50,12,0).
        Do("drag 100 600 300 500");
        Assert.DoesNotMatch(@"rot=\(90,90,0\)", Line("camera "));
        Do("click ClickUpDown");
        Do("wait 5");
        Assert.Matches(@"^camera pos=\(-50,12,0\) rot=\(0,90,0\) view=3$", Line("camera "));
    }

    [Fact]
    public void J8_GridPlanesShaftAndGuideLines()
    {
        // No grid line until the grid is on: with Y as the axis the planes are xz, after ClickZ
        // they are xy, and turning the grid off also removes the block's shaft.
        Assert.Null(Line("grid "));
        string block = Place();
        Do("click GridOnOff");
        Assert.Equal("grid xz,xyz", Line("grid "));
        Assert.Contains(" shaft", Blocks()[0]);
        Do("click ClickZ");
        Assert.Equal("grid xy,xyz", Line("grid "));
        Do("click GridOnOff");
        Assert.Null(Line("grid "));
        Assert.DoesNotContain(" shaft", Blocks()[0]);
        Do("click GridOnOff");
        Do("click ClickY");
        Do("drag " + At(block) + " 640 300 hold");
        Assert.Matches(@"guides=\S*Down", Blocks()[0]);
    }

    [Fact]
    public void J8_CtrlPSavesGridScreenshot()
    {
        Do("key LeftControl+P");
        // Ctrl+P must write exactly one PNG into ScreenShot; its first four bytes are the start of
        // the PNG signature.
        string shot = Directory.GetFiles(Path.Combine(DataDir, "ScreenShot"), "*.png").Single();
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(shot)[..4]);
        Assert.Contains("panel DetailCounter", Show());
    }

    [Fact]
    public void J9_SavesXmlThroughDialogToCloudAndUnderTypedName()
    {
        Do("click ToggleSwitch");
        Place("Yellow");
        Do("click SaveClick");
        Assert.Contains("text MessageText: 저장할 사진을", Do("show"));
        Do("click MovePosion");
        Do("click InputFilename");
        Assert.StartsWith("dialog 블록 저장하기: " + MyBlocks, Line("dialog "));
        Do("pick house");
        // The file keeps the clone name and the colour as stored, and the cloud copy lands in
        // FirebaseStorage under the same name.
        XElement saved = XElement.Load(Path.Combine(MyBlocks, "house.xml"));
        Assert.Equal("Cuboid_222(Clone)", saved.Element("Block0").Element("Name").Value);
        Assert.Contains("2.Yellow", saved.Element("Block0").Element("Color").Value);
        Assert.True(File.Exists(Path.Combine(DataDir, "FirebaseStorage", "house.xml")));
        Do("type InputName tower");
        Do("click NameSaveClick");
        // A second save under a typed name writes tower.xml with the block still at y=10.
        Assert.Equal("10", XElement.Load(Path.Combine(MyBlocks, "tower.xml")).Element("Block0").Element("Position_Y").Value);
        Assert.Contains("text UserItemName: tower", Show());
    }

    [Fact]
    public void J10_LoadsSavedCreation()
    {
        WriteXml(Path.Combine(MyBlocks, "two.xml"), "Cuboid_224(Clone) 3.Green(Clone) 4 2 -6 0 90 0", "Cuboid_226(Clone) 11.Gray(Instance) -2 0 8 0 0 0");
        Do("click LoadClick");
        // Save is off while the load dialog is open and back on once the file is picked.
        Assert.Contains("SaveClick(off)", Line("buttons "));
        Assert.StartsWith("dialog 파일 불러오기: " + MyBlocks, Line("dialog "));
        Do("pick two.xml");
        string[] blocks = Blocks();
        // Names with (Clone) or (Instance) load as the plain shape and colour.
        Assert.Matches(@"^block Cuboid_224 pos=\(4,2,-6\) rot=\(0,90,0\) mat=3\.Green\b", blocks[0]);
        Assert.Matches(@"^block Cuboid_226 pos=\(-2,0,8\) rot=\(0,0,0\) mat=11\.Gray\b", blocks[1]);
        Assert.DoesNotContain("SaveClick(off)", Line("buttons "));
    }

    [Fact]
    public void J11_StepLoadOneBlockAStep()
    {
        WriteXml(Path.Combine(MyBlocks, "three.xml"), "Cuboid_222 0.Red 0 0 0 0 0 0", "Cuboid_222 1.Orange 2 0 0 0 0 0", "Cuboid_222 2.Yellow 4 0 0 0 0 0");
        Do("click StepLoadClick");
        Do("pick three.xml");
        // Step load starts with the first block only; BackStep from two blocks leaves one, and
        // further BackSteps must not log an ArgumentOutOfRangeException.
        Assert.Contains("pos=(0,0,0)", Blocks().Single());
        Assert.Contains("panel Next", Show());
        Do("click NextStep");
        Assert.Contains("pos=(2,0,0)", Blocks()[1]);
        Do("click BackStep");
        Assert.Single(Blocks());
        Do("click BackStep");
        Do("click BackStep");
        Assert.DoesNotContain("ArgumentOutOfRangeException", File.ReadAllText(Path.Combine(DataDir, "Player.log")));
        Do("click NextStep");
        Do("click NextAllStep");
        // Pausing right after NextAllStep keeps the count at 2 for a second; resuming adds the
        // third block, shows Complete and hides Next, and Complete is gone within 3 seconds.
        Do("click PauseStep");
        Do("wait 1");
        Assert.Equal(2, Blocks().Length);
        Do("click NextAllStep");
        Do("wait 1");
        Assert.Contains("pos=(4,0,0)", Blocks()[2]);
        Assert.Contains("text Complete: Complete!", Show());
        Assert.DoesNotContain("panel Next", Show());
        Do("wait 3");
        Assert.Null(Line("text Complete"));
    }

    [Fact]
    public void J12_GuideFilledByMatchingBlockShowsNext()
    {
        WriteXml(Path.Combine(DataDir, "guide.xml"), "Cuboid_222(Clone) 0.Red 0 10 0 0 0 0", "Cuboid_222(Clone) 4.Blue 10 0 0 0 0 0");
        Do("click StepMadeClick");
        Assert.StartsWith("dialog stepMade", Line("dialog "));
        Do("pick guide.xml");
        // Only the next block shows as a guide: a Cuboid_224 leaves the guide at (0,10,0)
        // unfilled, a Cuboid_222 fills it, and the guide at (10,0,0) is filled after switching the
        // axis to X.
        Assert.StartsWith("guide Cuboid_222 pos=(0,10,0)", Lines("guide ").Single());
        Do("click Cuboid_224");
        Do("wait 0.2");
        Assert.StartsWith("guide Cuboid_222 pos=(0,10,0)", Lines("guide ").Single());
        Do("click Cuboid_222");
        Do("wait 0.2");
        Assert.StartsWith("guide Cuboid_222 pos=(10,0,0)", Lines("guide ").Single());
        Do("click ClickX");
        Do("click Cuboid_222");
        Do("wait 0.2");
        Assert.Empty(Lines("guide "));
        Assert.Contains("text Complete: Complete!", Show());

        // a comma-decimal locale reads the file's dots as decimal points
        WriteXml(Path.Combine(DataDir, "half.xml"), "Cuboid_222(Clone) 0.Red 20.5 10 0 0 0 0");
        InCulture("de-DE", () =>
        {
            Do("click StepMadeClick");
            Do("pick half.xml");
        });
        Assert.StartsWith("guide Cuboid_222 pos=(20.5,10,0)", Lines("guide ").Single());
    }

    [Fact]
    public void J13_NewAsksWhenBlocksExistAndYesKeepsXml()
    {
        Do("click ClickNew");
        // New asks nothing while there are no blocks.
        Assert.DoesNotContain("panel YesOrNo", Show());
        Place();
        Do("click ClickNew");
        Assert.Contains("panel YesOrNo", Show());
        Do("click NewNo");
        Assert.Empty(Blocks());
        Assert.DoesNotContain("panel YesOrNo", Show());
        Place("Purple");
        Do("click ClickNew");
        // NewYes clears the scene but keeps its blocks, so the later NameSaveClick still writes
        // the Purple block into before.xml.
        Do("click NewYes");
        Assert.Empty(Blocks());
        Do("type InputName before");
        Do("click NameSaveClick");
        Assert.Contains("5.Purple", File.ReadAllText(Path.Combine(MyBlocks, "before.xml")));
        File.Delete(Path.Combine(DataDir, "PapaBlockData.json"));
        // Quit writes PapaBlockData.json again after it was deleted.
        Do("click ClickQuit");
        Assert.True(File.Exists(Path.Combine(DataDir, "PapaBlockData.json")));
    }

    [Fact]
    public void J14_DrawModeCopiesMirrorsAndLeavesPath()
    {
        Place("Pink");
        // Ctrl+X sets the focused block's size to (4,4,4).
        Do("key LeftControl+X");
        Assert.Equal("(4,4,4)", Field(Blocks()[0], "size"));
        Do("key Space");
        // In draw mode Shift+W and Shift+D each leave a copy behind: a Pink block at (0,10,2),
        // with the focused block moving on to (2,10,2).
        Do("key RightShift+W");
        Do("key RightShift+D");
        string[] blocks = Blocks();
        Assert.Equal(3, blocks.Length);
        Assert.Matches(@"^block Cuboid_222 pos=\(0,10,2\) .*mat=9\.Pink", blocks[1]);
        Assert.Matches(@"pos=\(2,10,2\) .*focus", blocks[2]);
        Do("click ClickUpDown");
        Do("wait 3");
        Do("key I");
        Do("drag " + At(Blocks()[2]) + " " + (int.Parse(At(Blocks()[2]).Split(' ')[0]) + 100) + " " + At(Blocks()[2]).Split(' ')[1]);
        blocks = Blocks();
        Assert.True(blocks.Length >= 5, string.Join("\n", blocks));
        Assert.Contains(blocks, b => b.Contains("pos=(-4,10,2)"));
    }

    [Fact]
    public void J15_DeformPlateWithImageFileOrBuiltInImage()
    {
        Directory.CreateDirectory(Path.Combine(DataDir, "StreamingAssets", "deform"));
        File.WriteAllBytes(Path.Combine(DataDir, "StreamingAssets", "deform", "cat.png"), Convert.FromBase64String(Png));
        Do("click doDeform");
        Do("wait 3");
        Assert.StartsWith("block Cuboid_222 pos=(0,0,0)", Blocks().Single());
        Assert.EndsWith("top", Line("camera "));
        // The very small plate sits at y=-199; after cancel and SetSmall it reads y=-299, and once
        // an image is picked the small plate sits at y=-199 with that image.
        Do("click SetVerySmall");
        Assert.Contains("plate bottomVerySmall pos=(0,-199,0)", Show());
        Do("cancel");
        Do("click SetSmall");
        Assert.Contains("plate bottomVerySmall pos=(0,-299,0)", Show());
        Do("pick cat.png");
        Assert.Matches(@"plate bottomSmall pos=\(0,-199,0\) image=\S+", Line("plate bottomSmall"));
        Assert.DoesNotContain("panel SaveListPopup", Show());
        // The built-in list sets the plate image to sample2 with no file dialog.
        Do("click doDeform");
        Do("click SetList");
        Do("click sample2.png");
        Assert.Equal("plate bottomSmall pos=(0,-199,0) image=sample2", Line("plate bottomSmall"));
    }

    [Fact]
    public void J21_RemembersEmailAndWorldPositionBetweenRuns()
    {
        string file = Path.Combine(DataDir, "PapaBlockData.json");
        Assert.True(File.Exists(file));
        // Email and world position are read from this file at start; Save writes the email back,
        // Load rereads the file, and quit writes it again.
        File.WriteAllText(file, "{\"email\":\"kim@papa.kr\",\"worldPosition\":{\"x\":3.0,\"y\":0.0,\"z\":-2.0}}");
        Restart();
        Assert.Contains("text WX: 3", Do("show"));
        Assert.Contains("text WZ: -2", Do("show"));
        File.Delete(file);
        Do("click SaveLoadScript.Save");
        Assert.Contains("kim@papa.kr", File.ReadAllText(file));
        File.WriteAllText(file, "{\"email\":\"lee@papa.kr\",\"worldPosition\":{\"x\":-1.0,\"y\":0.0,\"z\":5.0}}");
        Do("click SaveLoadScript.Load");
        Assert.Contains("text WZ: 5", Do("show"));
        File.Delete(file);
        Do("quit");
        Assert.Contains("lee@papa.kr", File.ReadAllText(file));
    }

    [Fact]
    public void J22_CloudUploadAndDownload()
    {
        File.WriteAllBytes(Path.Combine(DataDir, "chanel.png"), Convert.FromBase64String(Png));
        Do("click uploadfile");
        Assert.Equal(Convert.FromBase64String(Png), File.ReadAllBytes(Path.Combine(DataDir, "FirebaseStorage", "channel.png")));
        WriteXml(Path.Combine(DataDir, "FirebaseStorage", "sportcar.xml"), "Cuboid_222 0.Red 0 0 0 0 0 0");
        Do("click getfile");
        Assert.Contains("<Name>Cuboid_222</Name>", File.ReadAllText(Path.Combine(DataDir, "sportcar.xml")));

        // a failed upload or download is reported, not logged as done
        File.Delete(Path.Combine(DataDir, "chanel.png"));
        File.Delete(Path.Combine(DataDir, "FirebaseStorage", "sportcar.xml"));
        string log = Path.Combine(DataDir, "Player.log");
        File.WriteAllText(log, "");
        Do("click uploadfile");
        Do("click getfile");
        Assert.True(SpinWait.SpinUntil(() => Regex.Matches(File.ReadAllText(log), "FileNotFoundException").Count == 2, 5000), File.ReadAllText(log));
        Assert.DoesNotContain("success", File.ReadAllText(log));
    }
}
