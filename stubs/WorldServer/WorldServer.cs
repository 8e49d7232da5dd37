// Stands in for the game's web server: the u_*.php endpoints DataBaseManager calls, the upload script and the stored images/XML, on 127.0.0.1. Items are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class WorldServerHost
{
    // the item fields the client posts (u_save.php, u_modify.php)
    static readonly string[] Fields = { "coordinate_x", "coordinate_z", "item_category", "item_name", "item_owner", "item_url", "user_uid", "email", "pay", "img_url" };
    static readonly string[] Numbers = { "coordinate_x", "coordinate_z", "pay" };

    public static void Main(string[] args)
    {
        int port = 8080;
        string data = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port")
            {
                port = int.Parse(args[++i]);
            }
            else if (args[i] == "--data")
            {
                data = args[++i];
            }
        }
        data = data ?? Directory.CreateTempSubdirectory("WorldServer").FullName;
        WebApplication app = Build(port, data);
        Console.WriteLine("WorldServer http://127.0.0.1:" + port + "/ data " + Path.GetFullPath(data));
        app.Run();
    }

    // starts the server in-process; Dispose stops it
    public static IDisposable Start(int port, string dataDir)
    {
        WebApplication app = Build(port, dataDir);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    static WebApplication Build(int port, string dataDir)
    {
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        WebApplication app = builder.Build();

        List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();
        string images = Directory.CreateDirectory(Path.Combine(dataDir, "images")).FullName;
        string xmls = Directory.CreateDirectory(Path.Combine(dataDir, "xml")).FullName;

        Func<IFormCollection, Dictionary<string, string>> find = form =>
            items.FirstOrDefault(item => item["coordinate_x"] == form["coordinate_x"] && item["coordinate_z"] == form["coordinate_z"]);

        Func<IFormCollection, string[], string> query = (form, names) =>
        {
            int sx = int.Parse(form["start_wx"]), sz = int.Parse(form["start_wz"]);
            int ex = int.Parse(form["end_wx"]), ez = int.Parse(form["end_wz"]);
            StringBuilder answer = new StringBuilder();
            foreach (Dictionary<string, string> item in items)
            {
                int x = int.Parse(item["coordinate_x"]), z = int.Parse(item["coordinate_z"]);
                if (sx <= x && x < ex && sz <= z && z < ez)
                {
                    answer.Append(Json(item, names)).Append(';');
                }
            }
            return answer.ToString();
        };

        app.MapPost("/u_connect.php", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            lock (items)
            {
                return query(form, Fields.Append("category_name").ToArray());
            }
        });
        app.MapPost("/u_totalmap.php", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            lock (items)
            {
                return query(form, new[] { "coordinate_x", "coordinate_z" });
            }
        });
        app.MapPost("/u_save.php", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            lock (items)
            {
                if (find(form) != null)
                {
                    return "103 ";
                }
                items.Add(Fields.ToDictionary(name => name, name => (string)form[name]));
                return "100 ";
            }
        });
        app.MapPost("/u_checkDB.php", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            lock (items)
            {
                Dictionary<string, string> item = find(form);
                return item == null ? "100" : item["user_uid"] == form["user_uid"] ? "101" : "102";
            }
        });
        app.MapPost("/u_modify.php", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            lock (items)
            {
                Dictionary<string, string> item = find(form);
                if (item == null)
                {
                    return "101 ";
                }
                if (item["user_uid"] != form["user_uid"])
                {
                    return "102 ";
                }
                foreach (string name in Fields)
                {
                    item[name] = form[name];
                }
                return "100 ";
            }
        });
        app.MapPost("/upload.php", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            IFormFile file = form.Files.FirstOrDefault();
            if (file == null)
            {
                return Results.BadRequest("no file");
            }
            string name = Path.GetFileName(file.FileName);
            string folder = Path.GetExtension(name).ToLowerInvariant() == ".xml" ? xmls : images;
            using (FileStream stream = File.Create(Path.Combine(folder, name)))
            {
                await file.CopyToAsync(stream);
            }
            return Results.Text(name);
        });
        app.MapGet("/images/{name}", (string name) => Serve(images, name));
        app.MapGet("/xml/{name}", (string name) => Serve(xmls, name));
        return app;
    }

    static IResult Serve(string folder, string name)
    {
        string path = Path.Combine(folder, Path.GetFileName(name));
        if (!File.Exists(path))
        {
            return Results.NotFound();
        }
        string type = name.EndsWith(".xml") ? "text/xml" : name.EndsWith(".png") ? "image/png" : "image/jpeg";
        return Results.File(path, type);
    }

    // one item as a JSON object: coordinates and pay as numbers, the rest as strings, category_name the category as posted
    static string Json(Dictionary<string, string> item, string[] names)
    {
        Dictionary<string, object> values = new Dictionary<string, object>();
        foreach (string name in names)
        {
            string value = item[name == "category_name" ? "item_category" : name];
            values[name] = Numbers.Contains(name) ? int.Parse(value) : value;
        }
        return JsonSerializer.Serialize(values);
    }
}
