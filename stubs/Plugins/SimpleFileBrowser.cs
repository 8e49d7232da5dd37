// 에셋 대역: SimpleFileBrowser 파일 대화상자. 열린 대화상자에는 호스트(플레이어)가 Pick/Cancel로 답한다.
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
            Filters = filters;
        }

        public static bool ShowLoadDialog(OnSuccess onSuccess, OnCancel onCancel, PickMode pickMode = PickMode.Files, bool allowMultiSelection = false, string initialPath = null, string initialFilename = null, string title = "Load", string loadButtonText = "Select")
        {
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

        // 호스트: 경로를 골라 대화상자를 닫는다
        public static void Pick(string path)
        {
            OnSuccess callback = success;
            Reset();
            callback?.Invoke(new[] { path });
        }

        // 호스트: 취소하고 닫는다
        public static void Cancel()
        {
            OnCancel callback = cancel;
            Reset();
            callback?.Invoke();
        }

        // 호스트: 콜백 없이 닫는다
        public static void Reset()
        {
            IsOpen = false;
            success = null;
            cancel = null;
        }
    }
}
