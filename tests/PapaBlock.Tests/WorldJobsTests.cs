using System.Net.Http;
using System.Text;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

// World tests: items published to the server stand-in before the scene starts
public abstract class WorldTest : PlayerTest
{
    /// <summary>
    /// Two blocks, so every room built from this XML reports "2 blocks". The second block sits at
    /// X=2 and is turned 90 about Y.
    /// </summary>
    protected const string Car = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?><BlockInfo>"
        + "<Block0><Name>Cuboid_222(Clone)</Name><Color>0.Red (Instance)</Color><Position_X>0</Position_X><Position_Y>1</Position_Y><Position_Z>0</Position_Z><Rotation_X>0</Rotation_X><Rotation_Y>0</Rotation_Y><Rotation_Z>0</Rotation_Z></Block0>"
        + "<Block1><Name>Cuboid_224(Clone)</Name><Color>3.Green (Instance)</Color><Position_X>2</Position_X><Position_Y>1</Position_Y><Position_Z>0</Position_Z><Rotation_X>0</Rotation_X><Rotation_Y>90</Rotation_Y><Rotation_Z>0</Rotation_Z></Block1></BlockInfo>";
    /// <summary>
    /// Picture bytes uploaded beside each item's XML. The tests only check where the file lands,
    /// never its content.
    /// </summary>
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
    /// <summary>
    /// One client shared by every test, so each call does not open a new connection pool.
    /// </summary>
    static readonly HttpClient Http = new HttpClient();

    string Form(string path, string form) => Post(path, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded"));

    /// <summary>
    /// Blocks on .Result, so the test continues only after the server has answered. A failed
    /// request surfaces here as an AggregateException.
    /// </summary>
    string Post(string path, HttpContent content) => Http.PostAsync(Url + path, content).Result.Content.ReadAsStringAsync().Result;

    void Upload(string name, byte[] bytes) => Post("upload.php", new MultipartFormDataContent { { new ByteArrayContent(bytes), "file", name } });

    // an item with its XML and picture, as the game publishes it
    protected void Publish(int x, int z, string name, string owner = "papa", int pay = 0, string email = "papa@mail.example", string xml = Car)
    {
        Upload(name + ".xml", Encoding.UTF8.GetBytes(xml));
        Upload(name + ".png", Png);
        // item_url and img_url name the two files uploaded just above, so upload them first.
        // user_uid is owner + "-uid", which matches the "papa-uid" the rules tests pass. pay=-1
        // makes the room private.
        Form("u_save.php", $"coordinate_x={x}&coordinate_z={z}&item_category=cars&item_name={name}&item_owner={owner}&item_url={name}.xml&user_uid={owner}-uid&email={email}&pay={pay}&img_url={name}.png");
    }

    // the scene starts at this world place (PapaBlockData.json)
    protected void StartAt(int x, int z)
    {
        // Written before Restart so the scene reads this place on start. The empty email means no
        // private room matches the player.
        File.WriteAllText(Path.Combine(DataDir, "PapaBlockData.json"), "{\"email\":\"\",\"worldPosition\":{\"x\":" + x + ",\"y\":0,\"z\":" + z + "}}");
        Restart();
        Do("wait 1");
    }

    /// <summary>
    /// The box from -10000 to 10000 covers every place these tests publish to, so this lists all
    /// stored items.
    /// </summary>
    protected string Items() => Form("u_connect.php", "start_wx=-10000&start_wz=-10000&end_wx=10000&end_wz=10000");

    // what the game logged since the last call
    protected string Logged()
    {
        string path = Path.Combine(DataDir, "Player.log");
        string text = File.ReadAllText(path);
        // Truncating the log makes the next call return only new lines. Call it once first to drop
        // older output.
        File.WriteAllText(path, "");
        return text;
    }

    /// <summary>
    /// Find only returns active objects. A missing one throws NullReferenceException here rather
    /// than failing an assert.
    /// </summary>
    protected static T Scene<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
}

public class WorldJobsTests : WorldTest
{
    [Fact]
    public void J16_RoomsAroundShowTheirOwnersCreations()
    {
        Publish(0, 0, "MyCar");
        Publish(-1, 1, "Tower", "mama");
        Publish(1, 0, "Secret", "mama", -1, "mama@mail.example");
        // Items are published before Restart so the rooms load them on start.
        Restart();
        Do("wait 1");
        string[] show = Show();
        Assert.Contains("room (0,0) item=MyCar owner=papa shown, 2 blocks", show);
        Assert.Contains("room (-1,1) item=Tower owner=mama shown, 2 blocks", show);
        // Private (pay -1) and its email differs from the player's empty one, so it is listed but
        // not built.
        Assert.Contains("room (1,0) item=Secret owner=mama private not shown", show);
        Assert.Contains("text Itemname: Itemname:MyCar", show);
        Assert.Contains("text Owner: Owner:papa", show);

        Restart();
        Do("click ToggleSwitch");
        Do("wait 1");
        show = Show();
        // After the toggle the world reads from Firebase, yet the same rooms still load.
        Assert.Contains("world wx=0 wz=0 Firebase", show);
        Assert.Contains("room (-1,1) item=Tower owner=mama shown, 2 blocks", show);
        Assert.Contains("text Itemname: Itemname:MyCar", show);

        // a comma-decimal locale reads the creation's dots as decimal points
        Publish(0, 1, "Half", xml: Car.Replace("<Position_X>2</Position_X>", "<Position_X>2.5</Position_X>"));
        InCulture("de-DE", () =>
        {
            Restart();
            Do("wait 1");
        });
        // the turned block's middle lies one past its place
        Assert.Equal(new[] { 0f, 3.5f }, Scene<MeshCombiner>("WX0WZ1").parts.Select(p => p.position.x).Order());
    }

    [Fact]
    public void J17_BringsCurrentRoomHome()
    {
        Publish(3, 2, "Far");
        StartAt(3, 2);
        Assert.Contains("room (3,2) item=Far owner=papa shown, 2 blocks", Show());

        Do("click wholeStepMadeClick");
        // Only the part before " screen" is compared, so screen coordinates do not enter the
        // check.
        Assert.Equal("guide Cuboid_222 pos=(0,1,0) rot=(0,0,0)", Line("guide ")?.Split(" screen")[0]);
        Do("click wholeStepLoadClick");
        // A step load places only the first block.
        Assert.Single(Blocks());
        Do("click wholeLoadClick");
        Do("wait 2");
        string[] blocks = Blocks();
        Assert.Equal(2, blocks.Length);
        Assert.Contains("block Cuboid_224 pos=(2,1,0) rot=(0,90,0)", blocks[1]);
        Assert.Contains("mat=3.Green", blocks[1]);
        // Camera x within 5 of the origin shows the room was brought home.
        Assert.InRange(Vec(Line("camera "), "pos")[0], -5f, 5f);
        Do("click wholeXmlLoadClick");
        Assert.Contains("room home shown, 2 blocks", Show());
    }

    [Fact]
    public void J18_TotalMapDotsArrowsAndPartSelection()
    {
        Publish(0, 0, "MyCar");
        Publish(5, 3, "Tower");
        // x=250 is past the first part (0..199), so this item is not among the first map's dots.
        Publish(250, 10, "Far");
        Restart();
        Do("key LeftControl+M");
        string[] show = Show();
        Assert.Contains("total map dots 2: (0,0) (5,3)", show);
        // Corner 3 is the far corner of a 200-wide part, 0..199 on each axis.
        Assert.Contains("text TotalMapStart3: (199,199)", show);
        Assert.Contains("map panel TotalMapPanel0 selected", show);

        Do("key D");
        Do("click TotalMapPanel2");
        show = Show();
        Assert.Contains("total map dots 1: (250,10)", show);
        Assert.Contains("text TotalMapStart1: (200,0)", show);
        Assert.Contains("map panel TotalMapPanel2 selected", show);

        // From the part at 200 one step left returns to 0.
        Do("click TotalMapUI_Controller.OnLeft");
        Assert.Contains("text TotalMapStart1: (0,0)", Show());
        Do("key LeftControl+N");
        Assert.DoesNotContain(Show(), l => l.StartsWith("total map"));
    }

    [Fact]
    public void J19_MinimapItemsDetailsZoomAndGoThere()
    {
        Publish(5, 3, "MyCar");
        Publish(15, 12, "Tower", "mama");
        Restart();
        Do("key LeftControl+M");
        Do("click TotalMapUI_Controller.EnterMinimap");
        string[] show = Show();
        // Panel number is z*20 + x inside a 20-wide part: 3*20+5 = 65, 12*20+15 = 255.
        Assert.Contains("minimap panel 65 (5,3) item=MyCar picture", show);
        Assert.Contains("minimap panel 255 (15,12) item=Tower picture", show);

        Do("click MiniMapPanel255");
        show = Show();
        Assert.Contains("text ItemName: Tower", show);
        Assert.Contains("text ItemOwner: mama", show);
        Assert.Contains("text ItemPosition: (15, 12)", show);
        Do("click MiniMapUI_Controller.OnZoomIn");
        // Zooming in halves the view to 10 wide. It starts at (10,10), the 10-step block holding
        // (15,12).
        Assert.Contains("text MiniMapStart1: (10,10)", Show());
        Assert.NotEqual(Vector2.zero, Scene<RectTransform>("MiniMapContents").anchoredPosition);
        Do("click MiniMapUI_Controller.OnZoomOut");
        // Zooming back out must reset the content offset to zero.
        Assert.Equal(Vector2.zero, Scene<RectTransform>("MiniMapContents").anchoredPosition);

        Do("click MiniMapUI_Controller.onBackPressed");
        Assert.Contains(Show(), l => l.StartsWith("total map dots 2"));
        Do("click TotalMapUI_Controller.EnterMinimap");
        Do("click MiniMapPanel255");
        Do("click MiniMapUI_Controller.EnterNewPosition");
        Do("wait 1");
        show = Show();
        Assert.Contains("world wx=15 wz=12 SQL", show);
        Assert.Contains("room (15,12) item=Tower owner=mama shown, 2 blocks", show);
        Assert.DoesNotContain(show, l => l.StartsWith("minimap panel"));
    }

    [Fact]
    public void J20_PublishesThenModifiesOwnCreation()
    {
        // docu must be set before CheckDB for the XML to be uploaded. It is null again afterwards.
        XmlUploadScript.instance.docu = new XmlDocument();
        XmlUploadScript.instance.docu.LoadXml(Car);
        XmlUploadScript.instance.file_name = "mine.xml";
        MapData data = new MapData { coordinate_x = 1, coordinate_z = 1, item_category = "cars", item_name = "MyCar", item_owner = "papa", user_uid = "u1", email = "papa@mail.example" };
        DataBaseManager.instance.CheckDB(data, true);
        Do("wait 1");
        // The picture is named by the coordinates, 1_1.png, while the XML keeps file_name.
        Assert.True(File.Exists(Path.Combine(DataDir, "server", "images", "1_1.png")));
        Assert.True(File.Exists(Path.Combine(DataDir, "server", "xml", "mine.xml")));
        Assert.Null(XmlUploadScript.instance.docu);

        data.item_name = "MyCar2";
        // false asks for a modify of the stored item rather than a new save.
        DataBaseManager.instance.CheckDB(data, false);
        Do("wait 1");
        Restart();
        Do("wait 1");
        Assert.Contains("room (1,1) item=MyCar2 owner=papa shown, 2 blocks", Show());
    }

    [Fact]
    public void J23_SamplePanelShowsBuiltInData()
    {
        Do("click TotalMapUI_Controller_ex.TotalmapSetting");
        string[] show = Show();
        Assert.Contains("sample map dots 18", show);
        Assert.Contains("text TestMapStart1: (99,0)", show);
        Assert.Contains("map panel TestMapPanel1_0 selected", show);
        Texture first = Scene<RawImage>("TestMapImage").texture;
        Do("click TotalMapUI_Controller_ex.OnRight");
        show = Show();
        Assert.Contains("sample map dots 0", show);
        Assert.Contains("text TestMapStart1: (298,0)", show);
        // Unity's == reports a destroyed texture as null, which Assert.Null would not see.
        Assert.True(first == null);
        Do("click TestMapPanel3_6");
        Assert.Contains("map panel TestMapPanel3_6 selected", Show());
        Do("click TotalMapUI_Controller_ex.EnterMinimap");
        show = Show();
        Assert.DoesNotContain(show, l => l.StartsWith("sample map"));
        Assert.Contains("text MiniMapStart1: (160,-39)", show);

        // with no part chosen after an arrow, the minimap opens the part of the place the arrow went to
        Do("click TotalMapUI_Controller_ex.TotalmapSetting");
        Do("click TotalMapUI_Controller_ex.OnRight");
        Do("click TotalMapUI_Controller_ex.EnterMinimap");
        Assert.Contains("text MiniMapStart1: (199,0)", Show());
    }

    [Fact]
    public void J24_DummyDataFillsAllFourQuadrants()
    {
        UI_Controller ui = Scene<UI_Controller>("MapCanvas");
        ui.MakeDummyData();
        List<MapData> data = ui.GetDummyData();
        Assert.Contains(data, d => d.coordinate_x > 0 && d.coordinate_z > 0);
        Assert.Contains(data, d => d.coordinate_x < 0 && d.coordinate_z > 0);
        Assert.Contains(data, d => d.coordinate_x < 0 && d.coordinate_z < 0);
        Assert.Contains(data, d => d.coordinate_x > 0 && d.coordinate_z < 0);
        // Names use the absolute x: x=-7 gives "7_item".
        Assert.All(data, d => Assert.Equal(d.coordinate_x < 0 ? -d.coordinate_x + "_item" : d.coordinate_x + "_item", d.item_name));
    }
}
