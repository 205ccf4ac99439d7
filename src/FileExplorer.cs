/*
 * Lets the user pick a folder in SimpleFileBrowser's load dialog and hands the choice over through
 * a polled flag. The coroutine stores the pick and raises the flag, and a reader checks
 * IsPathChange, takes GetPath, then lowers the flag with ClearPathChange.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleFileBrowser;
using TMPro;

public class FileExplorer : MonoBehaviour
{
    private string path;
    private bool isNewPath;

    void Start()
    {
        path = "";
        isNewPath = false;
    }

    public void OpenExplorer()
    {

        FileBrowser.AddQuickLink("Users", "C:\\Users", null);
        StartCoroutine(ShowLoadDialogCoroutine());

    }

    IEnumerator ShowLoadDialogCoroutine()
    {
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.FilesAndFolders, true, null, null, "Select Folder", "Select");

        if (FileBrowser.Success)
        {
            // Several entries may be picked, but only the first is kept.
            path = FileBrowser.Result[0];
            isNewPath = true;
            FileBrowser.AddQuickLink("Users", FileBrowser.Result[0], null);
        }
    }
    public bool IsPathChange()
    {
        return isNewPath;
    }
    public void ClearPathChange()
    {
        isNewPath = false;
    }
    public string GetPath()
    {
        return path;
    }
}
