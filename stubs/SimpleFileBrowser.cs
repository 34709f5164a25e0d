// Small working replacement of SimpleFileBrowser (a third-party Unity asset): a load dialog that stays open
// until the host answers it with a file (Pick) or Cancel; no window is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SimpleFileBrowser
{
    public class UISkin : UnityEngine.Object { }

    public class FileBrowser
    {
        public enum PickMode { Files, Folders, FilesAndFolders }

        public class Filter
        {
            public readonly string name;
            public readonly string[] extensions;
            public Filter(string name, params string[] extensions) { this.name = name; this.extensions = extensions; }
        }

        static Filter[] filters = new Filter[0];
        static string defaultFilter;
        static string[] excludedExtensions = new string[0];

        public static UISkin Skin { get; set; }
        public static bool Success { get; private set; }
        public static string[] Result { get; private set; }
        public static bool IsOpen { get; private set; }
        public static string Title { get; private set; }
        public static string Folder { get; private set; }

        /// <summary>
        /// showAllFilesFilter is ignored, and the stored filters and default filter never limit
        /// what Pick accepts.
        /// </summary>
        public static void SetFilters(bool showAllFilesFilter, params Filter[] filters) => FileBrowser.filters = filters;
        public static void SetDefaultFilter(string defaultFilter) => FileBrowser.defaultFilter = defaultFilter;
        public static void SetExcludedExtensions(params string[] excludedExtensions) => FileBrowser.excludedExtensions = excludedExtensions;
        public static bool AddQuickLink(string name, string path, Sprite icon = null) => Directory.Exists(path);

        /// <summary>
        /// Ignores pickMode, multi-selection, initialFilename and loadButtonText.
        /// </summary>
        public static IEnumerator WaitForLoadDialog(PickMode pickMode, bool allowMultiSelection = false, string initialPath = null,
            string initialFilename = null, string title = "Load", string loadButtonText = "Select")
        {
            Success = false;
            Result = null;
            Title = title;
            Folder = Directory.Exists(initialPath) ? initialPath : Environment.CurrentDirectory;
            IsOpen = true;
            return Waiting();
        }

        static IEnumerator Waiting()
        {
            while (IsOpen)
                yield return null;
        }

        // The user picks a file, relative to the dialog's folder; a path that names no file is refused.
        public static bool Pick(string path)
        {
            string full = Path.GetFullPath(Path.Combine(Folder, path));
            if (!IsOpen || !File.Exists(full) || excludedExtensions.Contains(Path.GetExtension(full)))
                return false;
            Result = new[] { full };
            Success = true;
            IsOpen = false;
            return true;
        }

        public static void Cancel() => IsOpen = false;
    }

    public static class FileBrowserHelpers
    {
        public static byte[] ReadBytesFromFile(string sourcePath) => File.ReadAllBytes(sourcePath);
    }
}
