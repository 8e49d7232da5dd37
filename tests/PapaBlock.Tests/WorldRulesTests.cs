using System.Xml;
using UnityEngine;

public class WorldRulesTests : WorldTest
{
    /// <summary>
    /// Joins corners 1 to 4 of the named map. First throws if a corner text is missing.
    /// </summary>
    static string Corners(string[] show, string map) => string.Join(" ", Enumerable.Range(1, 4).Select(i => show.First(l => l.StartsWith("text " + map + "Start" + i)).Split(": ")[1]));

    [Fact]
    public void TotalMapQuadrantsAcrossTheOriginAndSelectedPart()
    {
        Publish(-5, 7, "Q2");
        Publish(-30, -47, "Q3");
        Publish(65, -47, "Q4");
        Publish(65, 47, "Q1");
        Restart();
        Do("key LeftControl+M");
        Do("key A");
        string[] show = Show();
        // Corners run 1 to 4 round the part, and the side nearest the origin ends at 0.
        Assert.Equal("(-199,0) (0,0) (0,199) (-199,199)", Corners(show, "TotalMap"));
        Assert.Contains("total map dots 1: (-5,7)", show);
        Do("key S");
        show = Show();
        Assert.Equal("(-199,-199) (0,-199) (0,0) (-199,0)", Corners(show, "TotalMap"));
        Assert.Contains("total map dots 1: (-30,-47)", show);

        Do("click TotalMapPanel21");
        Do("click TotalMapUI_Controller.EnterMinimap");
        show = Show();
        // Panel 21 is the 20-wide block -39..-20 by -59..-40.
        Assert.Equal("(-39,-59) (-20,-59) (-20,-40) (-39,-40)", Corners(show, "MiniMap"));
        // Counted from the origin-side edge: (30-20) + (47-40)*20 = 150.
        Assert.Contains("minimap panel 150 (-30,-47) item=Q3 picture", show);
        Do("click MiniMapUI_Controller.onBackPressed");
        show = Show();
        Assert.Contains("total map dots 1: (-30,-47)", show);
        // Going back keeps both the part and the chosen panel.
        Assert.Contains("map panel TotalMapPanel21 selected", show);

        Do("key D");
        show = Show();
        Assert.Equal("(0,-199) (199,-199) (199,0) (0,0)", Corners(show, "TotalMap"));
        Assert.Contains("total map dots 1: (65,-47)", show);
        Do("key W");
        Assert.Contains("total map dots 1: (65,47)", Show());
    }

    [Fact]
    public void MinimapArrowsZoomAndPlaceOfItems()
    {
        Publish(-5, 7, "Q2");
        Publish(25, 3, "Right");
        Publish(15, 12, "Far");
        Restart();
        Do("key LeftControl+M");
        Do("click TotalMapUI_Controller.EnterMinimap");
        Do("key A");
        string[] show = Show();
        Assert.Equal("(-19,0) (0,0) (0,19) (-19,19)", Corners(show, "MiniMap"));
        Assert.Contains("minimap panel 145 (-5,7) item=Q2 picture", show);
        Do("click MiniMapUI_Controller.OnRight");
        // OnRight and D each move one 20-wide part: -19 to 0, then 0 to 20.
        Do("key D");
        show = Show();
        Assert.Equal("(20,0) (39,0) (39,19) (20,19)", Corners(show, "MiniMap"));
        Assert.Contains("minimap panel 65 (25,3) item=Right picture", show);

        Do("click MiniMapUI_Controller.OnLeft");
        Do("click MiniMapPanel255");
        Do("click MiniMapUI_Controller.OnZoomIn");
        Do("click MiniMapUI_Controller.OnZoomIn");
        // Two zoom-ins leave a 5-wide view holding (15,12).
        Assert.Equal("(15,10) (19,10) (19,14) (15,14)", Corners(Show(), "MiniMap"));
        Do("click MiniMapUI_Controller.OnZoomOut");
        Do("click MiniMapUI_Controller.OnLeft");
        // At 10 wide, one step left moves by 10: 10 to 0.
        Assert.Equal("(0,10) (9,10) (9,19) (0,19)", Corners(Show(), "MiniMap"));

        Do("click MiniMapUI_Controller.OnZoomOut");
        Do("key A");
        Do("click MiniMapPanel145");
        Do("click MiniMapUI_Controller.EnterNewPosition");
        Do("key LeftControl+M");
        Do("click TotalMapUI_Controller.EnterMinimap");
        show = Show();
        // Panel 145 is (-5,7): 7*20 + 5. Moving there marks that panel as the camera's place.
        Assert.Contains("world wx=-5 wz=7 SQL", show);
        Assert.Contains("map panel MiniMapPanel145 camera", show);
    }

    [Fact]
    public void ServerAnswerCodesAsDataBaseManagerHandlesThem()
    {
        Publish(2, 2, "Theirs", "mama");
        Publish(3, 3, "Mine", "papa");
        XmlUploadScript.instance.docu = new XmlDocument();
        XmlUploadScript.instance.docu.LoadXml(Car);
        XmlUploadScript.instance.file_name = "new.xml";
        MapData theirs = new MapData { coordinate_x = 2, coordinate_z = 2, item_name = "Taken", item_owner = "papa", user_uid = "papa-uid", img_url = "x.png", item_url = "x.xml" };
        MapData mine = new MapData { coordinate_x = 3, coordinate_z = 3, item_name = "Mine2", item_owner = "papa", user_uid = "papa-uid", img_url = "x.png", item_url = "x.xml" };

        Logged();
        DataBaseManager.instance.CheckDB(theirs, true);
        Do("wait 1");
        // Another owner's coordinate is refused, and the XML is never uploaded.
        Assert.Contains("본인 소유의 아이템이 아닙니다", Logged());
        Assert.False(File.Exists(Path.Combine(DataDir, "server", "xml", "new.xml")));
        DataBaseManager.instance.Modify(theirs);
        Do("wait 1");
        Assert.Contains("본인 소유의 아이템이 아닙니다", Logged());
        DataBaseManager.instance.StartSave(theirs);
        Do("wait 1");
        Assert.Contains("좌표가 이미 존재합니다", Logged());
        Assert.Contains("\"item_name\":\"Theirs\"", Items());
        Assert.DoesNotContain("Taken", Items());

        DataBaseManager.instance.CheckDB(mine, true);
        Do("wait 1");
        Assert.Contains("아이템이 이미 존재합니다", Logged());
        // The same call twice logs two different answers, so their order matters.
        DataBaseManager.instance.CheckDB(mine, true);
        Do("wait 1");
        Assert.Contains("저장말고 수정하세요!", Logged());
        Assert.Contains("\"item_name\":\"Mine\"", Items());
        DataBaseManager.instance.CheckDB(mine, false);
        Do("wait 1");
        Assert.Contains("수정 성공", Logged());
        Assert.Contains("\"item_name\":\"Mine2\"", Items());

        // Modifying an empty coordinate fails and stores nothing.
        DataBaseManager.instance.CheckDB(new MapData { coordinate_x = 4, coordinate_z = 4, user_uid = "papa-uid" }, false);
        Do("wait 1");
        Assert.Contains("아이템이 존재하지 않습니다", Logged());
        Assert.DoesNotContain("\"coordinate_x\":4", Items());
    }

    [Fact]
    public void PrivateRoomsShowOnlyToTheirOwnersEmail()
    {
        Publish(40, 40, "Secret", "mama", -1, "mama@mail.example");
        Publish(39, 40, "Diary", "papa", -1, "papa@mail.example");
        Publish(41, 40, "Open");
        StartAt(40, 40);
        string[] show = Show();
        Assert.Contains("room (40,40) item=Secret owner=mama private not shown", show);
        // With the empty start email even the player's own private room stays hidden.
        Assert.Contains("room (39,40) item=Diary owner=papa private not shown", show);
        Assert.Contains("room (41,40) item=Open owner=papa shown, 2 blocks", show);
        Assert.Contains("text Itemname: Itemname: 비공개 item", show);

        // Typing an email shows only private rooms whose email matches it.
        Do("type LogedEmail mama@mail.example");
        Do("wait 1");
        show = Show();
        Assert.Contains("room (40,40) item=Secret owner=mama private shown, 2 blocks", show);
        Assert.Contains("room (39,40) item=Diary owner=papa private not shown", show);
        Assert.Contains("text Itemname: Itemname:Secret", show);
    }

    [Fact]
    public void NeighbourhoodIsTheThreeByThreeRoomsAroundThePlayer()
    {
        Publish(9, 11, "NorthWest");
        Publish(10, 11, "North");
        Publish(11, 9, "SouthEast");
        Publish(12, 10, "Beyond");
        StartAt(10, 10);
        string[] rooms = Lines("room (");
        // Rooms are listed north row first, west to east, so index 4 is the player's own room.
        Assert.Equal(new[] { "(9,11)", "(10,11)", "(11,11)", "(9,10)", "(10,10)", "(11,10)", "(9,9)", "(10,9)", "(11,9)" }, rooms.Select(r => r.Split(' ')[1]));
        Assert.Equal("room (9,11) item=NorthWest owner=papa shown, 2 blocks", rooms[0]);
        Assert.Equal("room (11,9) item=SouthEast owner=papa shown, 2 blocks", rooms[8]);
        Assert.Equal("room (10,10) empty", rooms[4]);
        // (12,10) lies outside the 3×3, so no object is built for it.
        Assert.Null(GameObject.Find("WX12WZ10"));

        // Moving one room east makes index 5 the new east room (12,10).
        Scene<UI_Controller>("MapCanvas").SetWorldItem(11, 0, 10);
        Do("wait 1");
        rooms = Lines("room (");
        Assert.Equal("room (12,10) item=Beyond owner=papa shown, 2 blocks", rooms[5]);
        Assert.Equal("room (11,9) item=SouthEast owner=papa shown, 2 blocks", rooms[7]);
        // Rooms left behind are removed, and nothing is found by the prefix alone.
        Assert.Null(GameObject.Find("WX9WZ11"));
        Assert.Null(GameObject.Find("WX9"));
    }
}
