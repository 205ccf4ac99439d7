// The start: it does the engine's part for the scripts in src/. It builds the scene that GameManager
// expects, wired as the inspector would, then reads `click NAME` and `type TEXT` from standard
// input, runs frames after each and prints what the screen shows.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    // One second at the engine's time step: enough for the menu panel to arrive.
    const int FramesPerCommand = 60;

    /// <summary>
    /// Input ends when ReadLine returns null, and the screen is reprinted after each command.
    /// </summary>
    public static void Main()
    {
        Build();
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Do(line);
            Console.WriteLine(Screen());
        }
    }

    static GameObject Add(string name, Transform parent)
    {
        GameObject obj = new GameObject(name);
        // A new object starts at the scene root, so this moves it under the parent. A null parent
        // keeps it at the root.
        obj.transform.SetParent(parent, false);
        return obj;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        // Returns the component rather than the object, so callers can set text or listeners in
        // one expression.
        return Add(name, parent).AddComponent<T>();
    }

    public static void Build()
    {
        // Discards any earlier scene, which lets each test call Build again.
        Scene.New();
        Transform canvas = new GameObject("Canvas").transform;
        // Object names form the paths, such as Canvas/Data/State, that Text, Screen and Do look
        // up, so renaming one breaks those lookups.
        Add<TextMeshProUGUI>("Path", canvas);
        Transform data = Add("Data", canvas).transform;
        // The starting text, which the Delete test also expects after the selected section is
        // removed.
        Add<TextMeshProUGUI>("Selected", data).text = "No section selected";
        Add<TextMeshProUGUI>("State", data);

        // The section-button prefab, outside the canvas.
        GameObject prefab = new GameObject("Section");
        prefab.AddComponent<Button>();
        // Screen reads each section button's label from a child with exactly this name.
        Add<TextMeshProUGUI>("Text (TMP)", prefab.transform).text = "Button";

        // All four scripts share one object, so each frame runs their Start and Update in the
        // order they are added here.
        GameObject scripts = new GameObject("Scripts");
        FileExplorer fe = scripts.AddComponent<FileExplorer>();
        FileManager fm = scripts.AddComponent<FileManager>();
        GameManager gm = scripts.AddComponent<GameManager>();
        MovPanel mp = scripts.AddComponent<MovPanel>();
        gm.fe = fe;
        gm.fm = fm;
        gm.folderPrefab = prefab;
        // Screen lists the children of this Panel as section buttons, in child order.
        gm.folderContainer = Add("Panel", Add("Search Panel", canvas).transform).transform;
        gm.Field = Add<InputField>("Name", canvas);
        mp.movingPanel = Add("Menu Panel", canvas).transform;
        mp.upPanel = Add("Menu Up", canvas).transform;
        // Only Menu Up is moved, so Menu Panel and Menu Down stay at the origin. The menu test
        // expects the panel to settle near y 0 or y 200.
        mp.upPanel.position = new Vector3(0, 200, 0);
        mp.downPanel = Add("Menu Down", canvas).transform;

        // Each button's object name is the NAME in `click NAME`, and FindButton takes the first
        // match.
        Add<Button>("Open", canvas).onClick.AddListener(fe.OpenExplorer);
        Add<Button>("New", canvas).onClick.AddListener(gm.CopyText);
        Add<Button>("Delete", canvas).onClick.AddListener(gm.DeleteSelected);
        Add<Button>("Switch", canvas).onClick.AddListener(gm.SwitchMode);
        Add<Button>("Attach all", canvas).onClick.AddListener(gm.AttachToInformAll);
        Add<Button>("Stand alone all", canvas).onClick.AddListener(gm.StandAloneAll);
        Add<Button>("Menu", canvas).onClick.AddListener(mp.MoveMenu);
        // One frame here runs each script's Start before the first command.
        Scene.Frame();
    }

    // The first button of that name under the canvas, depth first.
    static Button FindButton(Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            // A matching name on an object without a Button gives null, so the search goes on into
            // the children and then into later siblings. Section buttons under Search Panel are
            // found the same way, as in click Ejercicio-2.
            Button found = (child.gameObject.name == name ? child.GetComponent<Button>() : null) ?? FindButton(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static void Do(string command)
    {
        // Substring(6) drops "click ", so "click New" looks for a button named New.
        Button button = command.StartsWith("click ") ? FindButton(GameObject.Find("Canvas").transform, command.Substring(6)) : null;
        if (command.StartsWith("type "))
        {
            // Setting the text directly fires no listener.
            GameObject.Find("Canvas/Name").GetComponent<InputField>().text = command.Substring(5);
        }
        else if (button != null)
        {
            button.onClick.Invoke();
        }
        else
        {
            // An empty line or an unknown button only prints this help, but frames still run, and
            // the menu test uses Do("") for exactly that.
            Console.WriteLine("Commands: click BUTTON, type TEXT");
        }
        // Running frames after every command lets scripts react in Update, lets the frame's
        // pending destroys take effect and lets moving panels progress before Screen prints.
        for (int i = 0; i < FramesPerCommand; i++)
        {
            Scene.Frame();
        }
    }

    public static string Text(string path)
    {
        // A missing path makes Find return null, and this line then throws a
        // NullReferenceException.
        return GameObject.Find(path).GetComponent<TextMeshProUGUI>().text;
    }

    public static string Screen()
    {
        string screen = "Path: " + Text("Canvas/Path") + "\nSelected: " + Text("Canvas/Data/Selected")
            + "\nState: " + Text("Canvas/Data/State") + "\nName: " + GameObject.Find("Canvas/Name").GetComponent<InputField>().text;
        // Children still pending destruction are gone here, since Do has already run the frames
        // that remove them.
        foreach (Transform button in GameObject.Find("Canvas/Search Panel/Panel").transform)
        {
            screen += "\nSection button " + button.gameObject.name + ": " + button.Find("Text (TMP)").GetComponent<TextMeshProUGUI>().text;
        }
        Vector3 menu = GameObject.Find("Canvas/Menu Panel").transform.position;
        // The "0" format rounds to whole units, so y 199.95 prints as 200.
        return screen + "\nMenu panel at " + menu.x.ToString("0") + ", " + menu.y.ToString("0") + ", " + menu.z.ToString("0");
    }
}
