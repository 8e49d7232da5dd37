// Stands in for the SimpleFileBrowser file dialog asset; the host (the player) answers the open dialog with Pick/Cancel.
namespace SimpleFileBrowser
{
    public enum PickMode { Files, Folders, FilesAndFolders }

    public static class FileBrowser
    {
        public delegate void OnSuccess(string[] paths);
        public delegate void OnCancel();

        public static bool IsOpen { get; private set; }
        public static string Title { get; private set; }
        public static string InitialPath { get; private set; }
        public static string[] Filters { get; private set; } = new string[0];

        static OnSuccess success;
        static OnCancel cancel;

        public static void SetFilters(bool showAllFilesFilter, params string[] filters)
        {
            // showAllFilesFilter is ignored here; in the asset it adds an all-files entry to the
            // filters.
            Filters = filters;
        }

        public static bool ShowLoadDialog(OnSuccess onSuccess, OnCancel onCancel, PickMode pickMode = PickMode.Files, bool allowMultiSelection = false, string initialPath = null, string initialFilename = null, string title = "Load", string loadButtonText = "Select")
        {
            // Mode, multi-selection, file name and button text are ignored here, and Pick always
            // answers with exactly one path.
            return Show(onSuccess, onCancel, initialPath, title);
        }

        public static bool ShowSaveDialog(OnSuccess onSuccess, OnCancel onCancel, PickMode pickMode = PickMode.Files, bool allowMultiSelection = false, string initialPath = null, string initialFilename = null, string title = "Save", string saveButtonText = "Save")
        {
            return Show(onSuccess, onCancel, initialPath, title);
        }

        static bool Show(OnSuccess onSuccess, OnCancel onCancel, string initialPath, string title)
        {
            if (IsOpen)
            {
                return false;
            }
            IsOpen = true;
            success = onSuccess;
            cancel = onCancel;
            InitialPath = initialPath;
            Title = title;
            return true;
        }

        // host: picks a path and closes the dialog
        public static void Pick(string path)
        {
            OnSuccess callback = success;
            Reset();
            callback?.Invoke(new[] { path });
        }

        // host: cancels and closes the dialog
        public static void Cancel()
        {
            OnCancel callback = cancel;
            Reset();
            callback?.Invoke();
        }

        // host: closes the dialog without a callback
        public static void Reset()
        {
            IsOpen = false;
            success = null;
            cancel = null;
        }
    }
}
