/*
 * Each test runs on a fresh copy of the report folder under a random temporary path and on a scene
 * that Program.Build has just rebuilt. The constructor copies the files and builds the scene, and
 * Dispose deletes the copy. Tests drive the program only through Program.Do, Program.Text and
 * Program.Screen, as the console would, then check the screen and the .tex files on disk. Open
 * answers the folder dialog by replacing standard input before clicking.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of ../shared/JOBS.md, through the scene that example/Program.cs builds, each on its
// own copy of example/report. The scene is global, so the tests of this class run one at a time.
public class JobTests : IDisposable
{
    /// <summary>
    /// A random name gives each test instance its own folder, and xUnit makes a new instance per
    /// test, so no two tests share files.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public JobTests()
    {
        // The report must be deployed beside the test binaries. Only files are enumerated, so an
        // empty folder in it is not recreated.
        string report = Path.Combine(AppContext.BaseDirectory, "report");
        foreach (string file in Directory.GetFiles(report, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(root, Path.GetRelativePath(report, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // Build starts with Scene.New, so nothing left by an earlier test's scene survives.
        Program.Build();
    }

    public void Dispose()
    {
        // The recursive delete also removes sections the test created.
        Directory.Delete(root, true);
    }

    // The Open button, then the dialog's answer.
    void Open(string answer)
    {
        // One line and then end of input: the empty answer "" becomes "\n", an empty line, which
        // cancels. A path that does not exist is followed by null, which also ends the dialog
        // without a pick.
        Console.SetIn(new StringReader(answer + "\n"));
        Program.Do("click Open");
    }

    string Tex(string file)
    {
        // File is relative to root with forward slashes, such as Informe/Informe.tex.
        return File.ReadAllText(Path.Combine(root, file));
    }

    /// <summary>
    /// For example, AssertMode("Ejercicio-1", true) expects "\n\\begin{document}\n" uncommented in
    /// Ejercicio-1/Ejercicio-1.tex and "\n%\\input{../Ejercicio-1/Ejercicio-1.tex}\n\n" commented
    /// out in Informe/Informe.tex. With false, each line is the other way round.
    /// </summary>
    void AssertMode(string name, bool standAlone)
    {
        string comment = standAlone ? "" : "%";
        Assert.Contains("\n" + comment + "\\begin{document}\n", Tex(name + "/" + name + ".tex"));
        Assert.Contains("\n" + (standAlone ? "%" : "") + "\\input{../" + name + "/" + name + ".tex}\n\n", Tex("Informe/Informe.tex"));
    }

    [Fact]
    public void OpenRootListsEachSectionLabelledAlsoWhenOpenedAgain()
    {
        // An extra folder that must not show up as a section button.
        Directory.CreateDirectory(Path.Combine(root, "notas"));
        for (int open = 0; open < 2; open++)
        {
            Open(root);
            Assert.Equal("Current folder: " + root, Program.Text("Canvas/Path"));
            Assert.Contains("\nSection button Ejercicio-1: Ejercicio-1\n", Program.Screen());
            Assert.Contains("\nSection button Ejercicio-2: Ejercicio-2\n", Program.Screen());
            // Splitting on the marker gives one more piece than there are buttons. Exactly two
            // also proves that reopening adds no duplicates.
            Assert.Equal(2, Program.Screen().Split("Section button").Length - 1);
        }
    }

    [Fact]
    public void OpenNoRootEmptiesTheListAndCancelChangesNothing()
    {
        Open(root);
        // A folder inside the report rather than its root clears the path text and the list.
        Open(Path.Combine(root, "Informe"));
        Assert.Equal("No valid path loaded", Program.Text("Canvas/Path"));
        Assert.DoesNotContain("Section button", Program.Screen());
        Open(root);
        string screen = Program.Screen();
        // Cancelling must leave every line of the screen as it was.
        Open("");
        Assert.Equal(screen, Program.Screen());
    }

    [Fact]
    public void ShowSectionReadsItsStateFromDisk()
    {
        Open(root);
        // Section buttons are named after their folders, so click finds them.
        Program.Do("click Ejercicio-2");
        Assert.Equal("Ejercicio-2", Program.Text("Canvas/Data/Selected"));
        Assert.Equal("Stand alone mode.", Program.Text("Canvas/Data/State"));
        Program.Do("click Ejercicio-1");
        Assert.Equal("Attached to Inform.", Program.Text("Canvas/Data/State"));
        Program.Do("click Switch");
        Assert.Equal("Stand alone mode.", Program.Text("Canvas/Data/State"));
        AssertMode("Ejercicio-1", true);
    }

    [Fact]
    public void NewSectionCopiesTheTemplateAndIsListed()
    {
        Program.Do("type Ejercicio-3");
        Program.Do("click New");
        // With no folder open, New creates nothing.
        Assert.False(Directory.Exists(Path.Combine(root, "Ejercicio-3")));
        Open(root);
        Program.Do("click New");
        Assert.Equal(Tex("Ejercicio-N/Ejercicio-N.tex"), Tex("Ejercicio-3/Ejercicio-3.tex"));
        Assert.True(File.Exists(Path.Combine(root, "Ejercicio-3/ImagenesEjercicio-3/pend.jpg")));
        // The new section's folder is added to the header's graphicspath after the last one.
        Assert.Contains("{../Ejercicio-2/}{../Ejercicio-3/}}\n", Tex("Informe/Header.tex"));
        // The new section's input line is commented out, which AssertMode reads as stand-alone
        // mode.
        Assert.EndsWith("\n%\\input{../Ejercicio-3/Ejercicio-3.tex}\n\n\\end{document}\n", Tex("Informe/Informe.tex"));
        Assert.Contains("\nSection button Ejercicio-3: Ejercicio-3\n", Program.Screen());
        string informe = Tex("Informe/Informe.tex");
        // The same name again, an existing section and Informe must each leave Informe.tex and the
        // list unchanged.
        Program.Do("click New");
        Program.Do("type Ejercicio-1");
        Program.Do("click New");
        Program.Do("type Informe");
        Program.Do("click New");
        Assert.Equal(informe, Tex("Informe/Informe.tex"));
        Assert.Equal(3, Program.Screen().Split("Section button").Length - 1);
    }

    [Fact]
    public void DeleteRemovesTheSelectedSection()
    {
        Open(root);
        // With nothing selected, Delete removes nothing.
        Program.Do("click Delete");
        Assert.True(Directory.Exists(Path.Combine(root, "Ejercicio-2")));
        Program.Do("click Ejercicio-2");
        Program.Do("click Delete");
        Assert.False(Directory.Exists(Path.Combine(root, "Ejercicio-2")));
        Assert.Contains("\\graphicspath{{../Ejercicio-1/}}\n", Tex("Informe/Header.tex"));
        Assert.EndsWith("\\input{../Ejercicio-1/Ejercicio-1.tex}\n\n\\end{document}\n", Tex("Informe/Informe.tex"));
        Assert.DoesNotContain("Ejercicio-2", Program.Screen());
        Assert.Equal("No section selected", Program.Text("Canvas/Data/Selected"));
    }

    [Fact]
    public void SwitchTogglesTheSelectedSection()
    {
        string section = Tex("Ejercicio-2/Ejercicio-2.tex");
        Open(root);
        Program.Do("click Ejercicio-2");
        Program.Do("click Switch");
        Assert.Equal("Attached to Inform.", Program.Text("Canvas/Data/State"));
        // Attaching comments out the header input, begin{document} and end{document}.
        Assert.StartsWith("%\\input{../Informe/Header.tex}\n\n%\\begin{document}\n", Tex("Ejercicio-2/Ejercicio-2.tex"));
        Assert.EndsWith("\n%\\end{document}\n", Tex("Ejercicio-2/Ejercicio-2.tex"));
        AssertMode("Ejercicio-2", false);
        Program.Do("click Switch");
        Assert.Equal("Stand alone mode.", Program.Text("Canvas/Data/State"));
        // Switching back restores the file byte for byte.
        Assert.Equal(section, Tex("Ejercicio-2/Ejercicio-2.tex"));
        AssertMode("Ejercicio-2", true);
        // begin{document} right after the header line, with no blank line between.
        File.WriteAllText(Path.Combine(root, "Ejercicio-1/Ejercicio-1.tex"),
            Tex("Ejercicio-1/Ejercicio-1.tex").Replace("Header.tex}\n\n", "Header.tex}\n"));
        // A header line followed directly by begin{document} must still have both lines toggled.
        Program.Do("click Ejercicio-1");
        Program.Do("click Switch");
        Assert.StartsWith("\\input{../Informe/Header.tex}\n\\begin{document}\n", Tex("Ejercicio-1/Ejercicio-1.tex"));
        Program.Do("click Switch");
        Assert.StartsWith("%\\input{../Informe/Header.tex}\n%\\begin{document}\n", Tex("Ejercicio-1/Ejercicio-1.tex"));
    }

    [Fact]
    public void AttachAllTakesSectionsCreatedAfterLoading()
    {
        Open(root);
        Program.Do("type Ejercicio-3");
        Program.Do("click New");
        Program.Do("click Ejercicio-3");
        // Attach all also covers a section created after the folder was opened.
        Program.Do("click Attach all");
        Assert.Equal("Attached to Inform.", Program.Text("Canvas/Data/State"));
        AssertMode("Ejercicio-1", false);
        AssertMode("Ejercicio-2", false);
        AssertMode("Ejercicio-3", false);
    }

    [Fact]
    public void StandAloneAllDetachesEverySection()
    {
        Open(root);
        Program.Do("click Ejercicio-1");
        Program.Do("click Stand alone all");
        Assert.Equal("Stand alone mode.", Program.Text("Canvas/Data/State"));
        AssertMode("Ejercicio-1", true);
        AssertMode("Ejercicio-2", true);
    }

    [Fact]
    public void MoveMenuSlidesDownAndBackIgnoringClicksWhileMoving()
    {
        Transform panel = GameObject.Find("Canvas/Menu Panel").transform;
        Button menu = GameObject.Find("Canvas/Menu").GetComponent<Button>();
        // Invoking the listener directly and running one frame shows the panel part of the way,
        // strictly between its two ends.
        menu.onClick.Invoke();
        Scene.Frame();
        Assert.InRange(panel.position.y, 1f, 199f);
        // This click comes while the panel is moving and is expected to be ignored. Do("") prints
        // the help but still runs the 60 frames that let the panel settle.
        menu.onClick.Invoke();
        Program.Do("");
        Assert.InRange(panel.position.y, 0f, 0.1f);
        Program.Do("click Menu");
        Assert.InRange(panel.position.y, 199.9f, 200f);
    }
}
