using System.Text.RegularExpressions;
using System.Xml.Linq;

public class EditRulesTests : PlayerTest
{
    // how many of the save/load buttons are off
    int Off() => Regex.Matches(Line("buttons "), @" (Save|Load|StepLoad|StepMade)Click\(off\)").Count;

    // the focused block dragged 32 px to the right (2.57 units at the spawn point's distance)
    string DragRight(string key = "")
    {
        string[] at = At(Blocks().Single(b => b.Contains(" focus"))).Split(' ');
        // The drag runs 32 px right from the focused block's screen point; the optional key goes
        // at the end of the drag command.
        Do("drag " + at[0] + " " + at[1] + " " + (int.Parse(at[0]) + 32) + " " + at[1] + " " + key);
        return Blocks().Single(b => b.Contains(" focus"));
    }

    [Fact]
    public void XmlSaveWritesRoundedValuesAndLoadReadsThemBack()
    {
        Place();
        Do("click ClickCtrl");
        Do("click ClickClock");
        // Ctrl snaps to 0.5, so the 2.57-unit drag from x=0 gives 2.5, and Ctrl with a clockwise
        // turn gives 315 about z.
        Assert.Contains("pos=(2.5,10,0)", DragRight());
        Do("click ClickCtrl");
        Do("mouse 0 100 650");
        Do("click ClickX");
        Place("LightGreen", "Cuboid_224");
        Do("click SaveClick");
        Do("click MovePosion");
        Do("click InputFilename");
        Do("pick pair");
        XElement[] saved = XElement.Load(Path.Combine(MyBlocks, "pair.xml")).Elements().ToArray();
        // The x of 2.5 is written as 2 and loads back as 2; the rotation of 315 is kept.
        Assert.Equal(new[] { "Cuboid_222(Clone)", "0.Red", "2", "10", "0", "0", "0", "315" }, saved[0].Elements().Select(e => e.Value.Replace(" (Instance)", "")).ToArray());
        Assert.Equal(new[] { "Cuboid_224(Clone)", "10.LightGreen", "10", "0", "0" }, saved[1].Elements().Take(5).Select(e => e.Value.Replace(" (Instance)", "")).ToArray());
        Do("click ClickNew");
        Do("click NewNo");
        Do("wait 2");
        Do("click LoadClick");
        Do("pick pair.xml");
        Assert.Matches(@"^block Cuboid_222 pos=\(2,10,0\) rot=\(0,0,315\) mat=0\.Red\b", Blocks()[0]);
        Assert.Matches(@"^block Cuboid_224 pos=\(10,0,0\) rot=\(0,0,0\) mat=10\.LightGreen\b", Blocks()[1]);
    }

    [Fact]
    public void DragSnapsToGrid2OrHalfWithShiftOrCtrl()
    {
        Place();
        // Worked steps, 2.57 units each: 0+2.57 snaps to 2 on the grid of 2; with Shift 4.57 snaps
        // to 4.5; with Ctrl 7.07 gives 7; without keys 9.57 gives 10.
        Assert.Contains("pos=(2,10,0)", DragRight());
        Assert.Contains("pos=(4.5,10,0)", DragRight("LeftShift"));
        Do("click ClickCtrl");
        Assert.Contains("pos=(7,10,0)", DragRight());
        Do("click ClickCtrl");
        Assert.Contains("pos=(10,10,0)", DragRight());
    }

    [Fact]
    public void RotationAxisFollowsViewAndCtrlHalvesAngle()
    {
        Place();
        Do("click ClickClock");
        Do("click CameraRotate.ClickRight");
        Place();
        Do("click ClickClock");
        Do("click ClickUpDown");
        Place();
        Do("click ClickCtrl");
        Do("click ClickClock");
        string[] blocks = Blocks();
        // In side view the turn is about z (270), after the camera turns right it is about x (90),
        // and in top view with Ctrl it is 45 about y.
        Assert.Contains("rot=(0,0,270)", blocks[0]);
        Assert.Contains("rot=(90,0,0)", blocks[1]);
        Assert.Contains("rot=(0,45,0)", blocks[2]);
    }

    [Fact]
    public void FocusingTwoDigitColourBlockSelectsItsColour()
    {
        string block = Place();
        Do("click LightGreen");
        Do("mouse 0 100 650");
        Do("click Red");
        // Focusing the 10.LightGreen block must read the index 10 whole: the palette switches from
        // Red to LightGreen, and the next block placed takes that colour.
        Do("mouse 0 " + At(block));
        Assert.Matches(@"mat=10\.LightGreenF", Blocks()[0]);
        Assert.Contains("panel LightGreenCheck", Show());
        Assert.DoesNotContain("panel RedCheck", Show());
        Do("click Cuboid_222");
        Assert.Matches(@"mat=10\.LightGreenF", Blocks()[1]);
    }

    [Fact]
    public void DrawStopsAt700BlocksWithMessage()
    {
        WriteXml(Path.Combine(MyBlocks, "many.xml"), Enumerable.Repeat("Cuboid_222 0.Red 0 -40 0 0 0 0", 700).ToArray());
        Do("click LoadClick");
        Do("pick many.xml");
        Do("click ClickUpDown");
        Do("wait 3");
        Place();
        Do("key Space");
        // The 700 loaded blocks plus the placed one make 701; Blocks()[700] is the placed block,
        // and drawing must add none and show the limit message.
        string[] at = At(Blocks()[700]).Split(' ');
        Do("drag " + at[0] + " " + at[1] + " " + (int.Parse(at[0]) + 100) + " " + at[1]);
        Assert.Equal(701, Blocks().Length);
        Assert.Contains("text MessageText: 블록 개수를 초과하였습니다 ( 700개 )", Show());
    }

    [Fact]
    public void SavingNothingSaysSoAndGivesButtonsBack()
    {
        Do("click SaveClick");
        Assert.Contains("text MessageText: 저장할 블록이 없습니다", Show());
        // With no blocks, Save shows the message and turns all four save and load buttons off;
        // after 2.5 seconds the message is gone and the buttons are back on.
        Assert.Equal(4, Off());
        Assert.DoesNotContain("MovePosion", Line("buttons "));
        Do("wait 2.5");
        Assert.Equal(0, Off());
        Assert.Null(Line("text MessageText"));
    }

    [Fact]
    public void CancelledLoadDialogsGiveButtonsBack()
    {
        foreach (string button in new[] { "LoadClick", "StepLoadClick", "StepMadeClick" })
        {
            Do("click " + button);
            // Each cancelled dialog must give all four buttons back.
            Assert.Equal(4, Off());
            Do("cancel");
            Assert.Null(Line("dialog "));
            Assert.Equal(0, Off());
            Do("click Load.XClick");
        }
    }
}
