/*
 * Wraps SimpleFileBrowser dialogs. Load filters by extension and passes the first chosen path on,
 * or calls haveNoData on cancel. Save appends the extension when it is missing and reports whether
 * to also store the file in the database.
 */
using System;
using System.IO;
using SimpleFileBrowser;

// 파일 대화상자로 파일을 불러오고 저장할 경로를 고른다
public static class FileManager
{
    public class SaveData
    {
        public string filePath;
        public bool saveDatabase;
    }

    public static void Load(string title, string[] extensions, string initialPath, Action<string> onSuccess, Action haveNoData)
    {
        // Extensions are given without a dot, e.g. "png" becomes ".png".
        FileBrowser.SetFilters(false, Array.ConvertAll(extensions, e => "." + e));
        FileBrowser.ShowLoadDialog(paths => onSuccess(paths[0]), () => haveNoData(), PickMode.Files, false, initialPath, null, title);
    }

    public static void Save(string title, string extension, string initialPath, bool askDatabase, Action<SaveData> onSuccess)
    {
        FileBrowser.SetFilters(false, "." + extension);
        FileBrowser.ShowSaveDialog(paths =>
        {
            SaveData data = new SaveData();
            data.filePath = paths[0];
            // The check is case-sensitive: with "png", "a.txt" becomes "a.txt.png" and "a.PNG"
            // becomes "a.PNG.png".
            if (Path.GetExtension(data.filePath) != "." + extension)
            {
                data.filePath += "." + extension;
            }
            // The database flag is set only when both the caller asks and ToggleSwitch.isFirebase
            // is true.
            data.saveDatabase = askDatabase && ToggleSwitch.isFirebase;
            onSuccess(data);
        }, () => { }, PickMode.Files, false, initialPath, null, title);
    }
}
