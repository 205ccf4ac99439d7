// Stand-in for the SimpleFileBrowser asset, which is not to be had here: its load dialog as a text
// dialog on the console. It shows its title and quick links and reads one line: an existing file or
// folder is the pick, an empty line cancels, a path that does not exist is asked again.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        public enum PickMode { FilesAndFolders }

        public static bool Success;
        public static string[] Result;
        static Dictionary<string, string> quickLinks = new Dictionary<string, string>();

        // A link to a folder that does not exist here is left out.
        public static bool AddQuickLink(string name, string path, object icon)
        {
            if (!Directory.Exists(path))
            {
                return false;
            }
            quickLinks[name] = path;
            return true;
        }

        public static IEnumerator WaitForLoadDialog(PickMode pickMode, bool allowMultiSelection, string initialPath,
            string initialFilename, string title, string loadButtonText)
        {
            Console.WriteLine(title + ": type a path and Enter to " + loadButtonText + ", an empty line to cancel");
            foreach (KeyValuePair<string, string> link in quickLinks)
            {
                Console.WriteLine("  " + link.Key + ": " + link.Value);
            }
            string line;
            while ((line = Console.ReadLine()) != null && line != "" && !File.Exists(line) && !Directory.Exists(line))
            {
                Console.WriteLine("No such file or folder: " + line);
            }
            Success = !string.IsNullOrEmpty(line);
            if (Success)
            {
                Result = new[] { Path.TrimEndingDirectorySeparator(Path.GetFullPath(line)) };
            }
            yield break;
        }
    }
}
