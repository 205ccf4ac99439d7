/*
 * Edits a LaTeX report project on disk whose root holds an Informe folder and an Ejercicio-N
 * template folder, with other subfolders as sections. SetPath checks the root and clears state,
 * then SearchFolders fills two index-aligned lists: full section paths and whether each section is
 * in stand-alone mode. Each edit copies a .tex file line by line into a temp file, which then
 * replaces the original. The other methods build paths from path, so they rely on a SetPath call
 * that returned true.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Directory = System.IO.Directory;

public class FileManager : MonoBehaviour
{
    private static string inc = "\\input{../Informe/Header.tex}";
    private static string begin = "\\begin{document}";
    private static string end = "\\end{document}";
    private static string sep = Path.DirectorySeparatorChar.ToString();
    /// <summary>
    /// Kept aligned with beginState: every Add, RemoveRange and IndexOf lookup pairs both lists at
    /// the same index.
    /// </summary>
    List<string>folders = new List<string>();
    List<bool>beginState = new List<bool>();
    /// <summary>
    /// Section paths are built as path + sep + name, so Substring(path.Length) on one yields sep +
    /// name.
    /// </summary>
    public string path = "";
    
    void Start()
    {
        
    }
    
    /// <summary>
    /// Accepts a root only if both Informe and Ejercicio-N exist under it; on success the lists are
    /// emptied but not refilled, and on failure the old root and lists stay.
    /// </summary>
    public bool SetPath(string path_)
    {
        if (Directory.Exists(path_+sep+"Informe") && Directory.Exists(path_+sep+"Ejercicio-N"))
        {
            path = path_;
            folders.Clear(); beginState.Clear();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Appends without clearing, so it belongs right after a successful SetPath; a second call
    /// would list the same folders twice.
    /// </summary>
    public void SearchFolders()
    {
        string[] folders_ = Directory.GetDirectories(path);
        foreach (string folder in folders_)
        {
            if (CheckValidFolder(folder))
            {
                folders.Add(folder);
                beginState.Add(CheckBeginDocState(folder));
            }
        }
    }

    /// <summary>
    /// Any line that is blank-trimmed and starts with begin{document} means stand-alone; a file
    /// with none, or only %-prefixed ones, counts as attached to the report.
    /// </summary>
    private bool CheckBeginDocState(string name)
    {
        // Example: path C:\R and name C:\R\Sec give Substring \Sec, so the file opened is
        // C:\R\Sec\Sec.tex.
        StreamReader readingFile = File.OpenText(name + name.Substring(path.Length) + ".tex");
        string buffer;

        while ((buffer = readingFile.ReadLine()) != null)
        { 
            // Only an uncommented begin{document} line means the section compiles on its own.
            if (buffer.TrimStart().StartsWith(begin))
            {
                readingFile.Close();
                return true;
            }
        }
        readingFile.Close();
        return false;
    }
    /// <summary>
    /// Every subfolder except .idea, Informe and the template is treated as a section, if it holds
    /// its NAME.tex.
    /// </summary>
    private bool CheckValidFolder(string folder)
    {
        string ideaFolder = path+sep+".idea";
        string informeFolder = path+sep+"Informe";
        string templateFolder = path+sep+"Ejercicio-N";
        // Compared as whole path strings, so these must be built the same way as the entries
        // GetDirectories returns.
        if (folder == ideaFolder || folder == informeFolder || folder == templateFolder
            || !File.Exists(folder + folder.Substring(path.Length) + ".tex"))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Makes a section stand-alone: uncomments its header, begin and end lines and comments out its
    /// input line in Informe.tex. Returns false with no changes if the name is unknown or already
    /// stand-alone.
    /// </summary>
    public bool SetBeginDocOn(string name_)
    {
        string currentFolder = path+sep+name_;
        int index = folders.IndexOf(currentFolder);
        if (index != -1 && beginState[index] == false)
        {
            string file = currentFolder + currentFolder.Substring(path.Length) + ".tex";
            string tempFile = currentFolder + currentFolder.Substring(path.Length) + "temp.tex";
            
            // The copy goes to NAMEtemp.tex beside the original and replaces it once the using
            // blocks have closed both streams.
            using (StreamWriter writingFile = File.AppendText(tempFile))
            using (StreamReader readingFile = File.OpenText(file))
            {
                string buffer;

                while ((buffer = readingFile.ReadLine()) != null)
                {
                    // Contains also matches the commented form, so writing the bare constant
                    // uncomments it. The line after the header input is tested only against
                    // begin{document}; the line after begin{document} is copied as is.
                    if (buffer.Contains(inc))
                    {
                        writingFile.WriteLine(inc);
                        buffer = readingFile.ReadLine();
                        writingFile.WriteLine(buffer != null && buffer.Contains(begin) ? begin : buffer);
                    }
                    else if (buffer.Contains(begin))
                    {
                        writingFile.WriteLine(begin);
                        buffer = readingFile.ReadLine();
                        writingFile.WriteLine(buffer);
                    }else if (buffer.Contains(end))
                    {
                        // Contains also matches %\end{document}, so this uncomments it.
                        writingFile.WriteLine(end);
                    }
                    else
                    {
                        writingFile.WriteLine(buffer);
                    }
                    
                }
            }
            File.Delete(file);
            File.Move(tempFile, file);
            beginState[index] = true;
            
            string file_I = path + sep + "Informe" + sep + "Informe.tex";
            string temp_I = path + sep + "Informe" + sep + "tempI.tex"; 
            using (StreamWriter writingFile = File.AppendText(temp_I))
            using (StreamReader readingFile = File.OpenText(file_I))
            {
                string buffer;

                while ((buffer = readingFile.ReadLine()) != null)
                {
                    // Any line naming NAME/NAME.tex}, commented or not, is rewritten whole as the
                    // commented input, so an already commented line stays the same.
                    if (buffer.Contains(name_+"/"+name_+".tex}"))
                    {
                        writingFile.WriteLine("%\\input{../"+name_+"/"+name_+".tex}");
                    }
                    else
                    {
                        writingFile.WriteLine(buffer);
                    }
                    
                }
            }
            File.Delete(file_I);
            File.Move(temp_I, file_I);
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// Mirror of SetBeginDocOn, acting only on a known stand-alone section: comments out its
    /// header, begin and end lines and uncomments its Informe.tex input line.
    /// </summary>
    public bool SetBeginDocOff(string name_)
    {
        string currentFolder = path+sep+name_;
        int index = folders.IndexOf(currentFolder);
        if (index != -1 && beginState[index])
        {
            string file = currentFolder + currentFolder.Substring(path.Length) + ".tex";
            string tempFile = currentFolder + currentFolder.Substring(path.Length) + "temp.tex";
            
            using (StreamWriter writingFile = File.AppendText(tempFile))
            using (StreamReader readingFile = File.OpenText(file))
            {
                string buffer;

                while ((buffer = readingFile.ReadLine()) != null)
                {
                    if (buffer.Contains(inc))
                    {
                        // Contains matches the commented form too, so an already commented line
                        // gets back a single %, not two.
                        writingFile.WriteLine("%"+inc);
                        buffer = readingFile.ReadLine();
                        writingFile.WriteLine(buffer != null && buffer.Contains(begin) ? "%" + begin : buffer);
                    }
                    else if (buffer.Contains(begin))
                    {
                        writingFile.WriteLine("%" + begin);
                        buffer = readingFile.ReadLine();
                        writingFile.WriteLine(buffer);
                    }else if (buffer.Contains(end))
                    {
                        writingFile.WriteLine("%"+ end);
                    }
                    else
                    {
                        writingFile.WriteLine(buffer);
                    }
                    
                }
            }
            File.Delete(file);
            File.Move(tempFile, file);
            beginState[index] = false;
            
            string file_I = path + sep + "Informe" + sep + "Informe.tex";
            string temp_I = path + sep + "Informe" + sep + "tempI.tex"; 
            using (StreamWriter writingFile = File.AppendText(temp_I))
            using (StreamReader readingFile = File.OpenText(file_I))
            {
                string buffer;

                while ((buffer = readingFile.ReadLine()) != null)
                {
                    // The match here has no closing brace; the line is rewritten whole as the bare
                    // input, dropping any leading %.
                    if (buffer.Contains(name_+"/"+name_+".tex"))
                    {
                        writingFile.WriteLine("\\input{../"+name_+"/"+name_+".tex}");
                    }
                    else
                    {
                        writingFile.WriteLine(buffer);
                    }
                    
                }
            }
            File.Delete(file_I);
            File.Move(temp_I, file_I);
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only when no folder of that name exists, copies the template .tex and pend.jpg into a new
    /// folder and its Imagenes+NAME subfolder. It then adds a graphicspath entry and a commented
    /// input line in Informe.tex.
    /// </summary>
    public bool CreateNewSection(string name)
    {
        if (!Directory.Exists(path + sep + name))
        {
            Directory.CreateDirectory(path + sep + name);
            Directory.CreateDirectory(path + sep + name + sep + "Imagenes"+name);

            string source1 = path + sep + "Ejercicio-N" + sep + "Ejercicio-N.tex";
            string source2 = path + sep + "Ejercicio-N" + sep + "ImagenesEjercicioN" + sep + "pend.jpg";
            
            string bifurcacion1 = path + sep + name + sep + name + ".tex";
            string bifurcacion2 = path + sep + name + sep + "Imagenes" + name + sep + "pend.jpg";
            File.Copy(source1, bifurcacion1);
            File.Copy(source2, bifurcacion2);
            
            // Recorded as stand-alone without reading the copied file, in step with the commented
            // input line added below.
            folders.Add(path + sep + name);
            beginState.Add(true);


            string file_Header = path + sep + "Informe" + sep + "Header.tex";
            string temp_Header = path + sep + "Informe" + sep + "temp.tex";
            using (StreamWriter writingFile = File.AppendText(temp_Header))
            using (StreamReader readingFile = File.OpenText(file_Header))
            {
                string buffer;

                while ((buffer = readingFile.ReadLine()) != null)
                {
                    if (buffer.Contains("graphicspath"))
                    {
                        // Drops the last character and appends the entry plus a closing brace:
                        // \graphicspath{{../A/}} with name B becomes
                        // \graphicspath{{../A/}{../B/}}.
                        writingFile.WriteLine(buffer.Substring(0, buffer.Length-1)+"{../"+name+"/}}");
                    }
                    else
                    {
                        writingFile.WriteLine(buffer);
                    }
                    
                }
            }
            File.Delete(file_Header);
            File.Move(temp_Header, file_Header);
            
            //Changing Informe.tex
            string file_I = path + sep + "Informe" + sep + "Informe.tex";
            // temp.tex can be reused because the Header.tex copy has already been moved over the
            // original.
            string temp_I = path + sep + "Informe" + sep + "temp.tex"; 
            using (StreamWriter writingFile = File.AppendText(temp_I))
            using (StreamReader readingFile = File.OpenText(file_I))
            {
                string buffer;

                while ((buffer = readingFile.ReadLine()) != null)
                {
                    // Only a line exactly equal to \end{document} gets the new input line inserted
                    // above it; leading spaces or trailing text prevent the insert.
                    if(buffer!=end)
                        writingFile.WriteLine(buffer);
                    else
                    {
                        writingFile.WriteLine("%\\input{../"+name+"/"+name+".tex}");
                        writingFile.WriteLine("");
                        writingFile.WriteLine(buffer);
                    }
                    
                }
            }
            File.Delete(file_I);
            File.Move(temp_I, file_I);
            
            
            return true;
        }
        return false;

    }
    /// <summary>
    /// For a folder that exists on disk, removes its list entries, the folder with all contents,
    /// its graphicspath entry and its input line in Informe.tex.
    /// </summary>
    public bool DeleteSection(string name)
    {
        if (Directory.Exists(path + sep + name))
        {
            // The index comes from the list, so the folder must also have been listed by
            // SearchFolders or CreateNewSection.
            int index = folders.IndexOf(path + sep + name);
            folders.RemoveRange(index,1);
            beginState.RemoveRange(index,1);
            Directory.Delete(path+sep+name, true);

            string file_Header = path + sep + "Informe" + sep + "Header.tex";
            string temp_Header = path + sep + "Informe" + sep + "temp.tex";
            
            using (StreamWriter writingFile = File.AppendText(temp_Header))
            using (StreamReader readingFile = File.OpenText(file_Header))
            {
                string buffer;
                string[] delim = new[] { "{../"+name+"/}" };
                while ((buffer = readingFile.ReadLine()) != null)
                {
                    if (buffer.Contains("graphicspath"))
                    {
                        // Splitting on the entry and joining the pieces drops every copy:
                        // \graphicspath{{../A/}{../B/}} with name B rejoins as
                        // \graphicspath{{../A/}}.
                        string[] pieces = buffer.Split(delim, System.StringSplitOptions.None);
                        string joined = "";
                        foreach (string piece in pieces)
                        {
                            joined += piece;
                        }
                        writingFile.WriteLine(joined);
                    }
                    else
                    {
                        writingFile.WriteLine(buffer);
                    }
                    
                }
            }
            File.Delete(file_Header);
            File.Move(temp_Header, file_Header);
            
            
            string file_I = path + sep + "Informe" + sep + "Informe.tex";
            string temp_I = path + sep + "Informe" + sep + "temp.tex"; 
            using (StreamWriter writingFile = File.AppendText(temp_I))
            using (StreamReader readingFile = File.OpenText(file_I))
            {
                string buffer;

                while ((buffer = readingFile.ReadLine()) != null)
                {
                    if (buffer.Contains("\\input{../"+name+"/"+name+".tex}"))
                    {
                        // Also discards the next line, the blank one CreateNewSection writes after
                        // each input line.
                        buffer = readingFile.ReadLine();
                    }
                    else
                    {
                        writingFile.WriteLine(buffer);
                    }
                    
                }
            }
            File.Delete(file_I);
            File.Move(temp_I, file_I);
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns a new array, so later changes to the list don't reach callers holding it.
    /// </summary>
    public string[] GetFolders()
    {
        return folders.ToArray();
    }

    /// <summary>
    /// Checks only the list built by SearchFolders and CreateNewSection, not the disk.
    /// </summary>
    public bool CheckExistance(string name_)
    {
        string current = path + sep + name_;
        if (folders.IndexOf(current) == -1) return false;
        
        return true;
    }

    public bool GetFolderState(string name)
    {
        int index = folders.IndexOf(path + sep + name);
        return (index != -1 && beginState[index]);
    }
}
