global using Xunit;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh scene in the player against the world server stand-in on a free port
public abstract class PlayerTest : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for every test, so each test gets its own folder, which Dispose
    /// deletes.
    /// </summary>
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "papablock-" + Guid.NewGuid().ToString("N"));
    protected readonly string Url;
    protected GamePlayer Player;
    readonly IDisposable server;

    protected PlayerTest()
    {
        Directory.CreateDirectory(DataDir);
        // Port 0 makes the OS pick an unused loopback port; the listener stops at once so the
        // world server can bind that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        server = WorldServerHost.Start(port, Path.Combine(DataDir, "server"));
        Url = "http://127.0.0.1:" + port + "/";
        Player = GamePlayer.Start(Url, DataDir, false);
    }

    protected string Do(string command)
    {
        string result = Player.Do(command);
        // Every command passes this check, so a reply about a missing button, input or dialog, an
        // unknown or bad command, or a control that is not interactable fails the test at once.
        Assert.DoesNotMatch("^(no button|no input|no file dialog|unknown command|bad command)|not interactable$", result);
        return result;
    }

    // a fresh scene on the same data folder and server
    protected void Restart() => Player = GamePlayer.Start(Url, DataDir, false);

    protected string[] Show() => Do("show").Split('\n');

    protected string[] Lines(string prefix) => Show().Where(l => l.StartsWith(prefix)).ToArray();

    protected string[] Blocks() => Lines("block ");

    protected string Line(string prefix) => Show().FirstOrDefault(l => l.StartsWith(prefix));

    // the screen point of a show line as "x y"
    protected static string At(string line) => Regex.Match(line, @"screen=\((-?\d+),(-?\d+)\)") is { Success: true } m ? m.Groups[1].Value + " " + m.Groups[2].Value : null;

    /// <summary>
    /// A value in parentheses is taken whole, so size=(4,4,4) gives "(4,4,4)"; otherwise the text
    /// up to the next whitespace. A missing field gives an empty string.
    /// </summary>
    protected static string Field(string line, string name) => Regex.Match(line, name + @"=(\([^)]*\)|\S+)").Groups[1].Value;

    /// <summary>
    /// The invariant culture reads the dots in show lines the same way when InCulture is active.
    /// </summary>
    protected static float[] Vec(string line, string name) => Field(line, name).Trim('(', ')').Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();

    // a block of the first palette shape in the chosen colour
    protected string Place(string colour = "Red", string shape = "Cuboid_222")
    {
        Do("click " + colour);
        Do("click " + shape);
        return Blocks().Last();
    }

    // the game run in a locale of the player's device
    protected static void InCulture(string name, Action run)
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo(name);
        // The previous culture is restored even when run throws, so a failed assertion leaves
        // later tests in their usual culture.
        try { run(); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    protected string MyBlocks => Path.Combine(DataDir, "StreamingAssets", "myblocks");

    // a creation file as Save writes it; each block "Name Colour px py pz rx ry rz"
    protected static void WriteXml(string path, params string[] blocks)
    {
        string[] tags = { "Name", "Color", "Position_X", "Position_Y", "Position_Z", "Rotation_X", "Rotation_Y", "Rotation_Z" };
        // Each space-separated value becomes the tag at its position: "Cuboid_222 0.Red 0 10 0 0 0
        // 0" gives <Block0><Name>Cuboid_222</Name><Color>0.Red</Color><Position_X>0</Position_X>…
        // and so on. More than eight values run past tags and throw.
        string body = string.Concat(blocks.Select((b, i) => "<Block" + i + ">" + string.Concat(b.Split(' ').Select((v, j) => "<" + tags[j] + ">" + v + "</" + tags[j] + ">")) + "</Block" + i + ">"));
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><BlockInfo>" + body + "</BlockInfo>");
    }

    public virtual void Dispose()
    {
        server.Dispose();
        // A folder still in use is left behind instead of failing the test.
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
