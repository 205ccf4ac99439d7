using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.UI;
using Directory = System.IO.Directory;
using TMPro;

public class GameManager : MonoBehaviour
{
    //Get path
    public FileManager fm;
    public FileExplorer fe;
    //Actualizar barra
    public GameObject folderPrefab;
    public Transform folderContainer;
    //Texto para nueva carpeta
    public InputField Field;

    private string[] folders;
    private bool validFolder = false;

    private string selected = "";
    private string path = "";

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        //Si hay cambio de path
        if (fe.IsPathChange())
        {
            // The path is re-read each frame until FileManager accepts it, because the change flag
            // is cleared only on success.
            path = fe.GetPath();
            // The old buttons are removed before the new path is checked, so an invalid pick still
            // empties the list.
            CleanSearch();
            
            string message = "No valid path loaded";

            if (fm.SetPath(path))  //Si el path es correcto, cambiamos los datos de FileManager
            {
                fe.ClearPathChange();
                validFolder = true;
                message = "Current folder: ";
                
                //Function that buscas y lee las carpetas del path seleccionado
                fm.SearchFolders();
                folders = fm.GetFolders();

                //Introducir las carpetasw en el scrollView
                foreach (string currentFolder in folders)
                {
                    // Strips the root and separator to get the bare section name, e.g. C:\R\Ej1
                    // with path C:\R gives Ej1.
                    string name = currentFolder.Substring(path.Length+1);
                    FolderAdded(name);
                }
            }
            else                  // Si el path es incorrecto, reseteamos el valor del path actual.
            {
                path = "";
                validFolder = false;
            }
            //Cambiamos el TMP de Path
            TextMeshProUGUI pathActual = GameObject.Find("Canvas/Path")
                .GetComponent<TextMeshProUGUI>();
            pathActual.text = message + path;
        }
    }
    public void CopyText()
    {
        
        // Empty names, names without a loaded root, names already listed and names of folders
        // already on disk are ignored. The folders array is refreshed, so the All buttons take the
        // new section too.
        if (Field.text != "" && validFolder && !fm.CheckExistance(Field.text))
        {
            //Lo que está escrito es creado dentro del directorio de padres
            if (fm.CreateNewSection(Field.text))
            {
                folders = fm.GetFolders();
                FolderAdded(Field.text);
            }
            Field.text = "";
        }
    }

    public void DeleteSelected()
    {
        if (selected != "")
        {
            fm.DeleteSection(selected);
            TextMeshProUGUI actual = GameObject.Find("Canvas/Data/Selected")
                .GetComponent<TextMeshProUGUI>();
            actual.text = "No section selected";
            
            // The button is found by its GameObject name, which FolderAdded sets to the section
            // name; a name containing / would break this path.
            Object.Destroy(GameObject.Find("Canvas/Search Panel/Panel/"+selected));
            selected = "";
        }
    }

    private void FolderAdded(string f)
    {
        //Creamos un nuevo botón dentro de un panel exclusivo para carpetas
        GameObject buttonNew = Instantiate(folderPrefab);
        //Contiene un botón y un texto.

        buttonNew.transform.SetParent(folderContainer, false);
        buttonNew.name = f;
        buttonNew.GetComponent<Button>().onClick.AddListener(() => ShowData(f));
            
        // Looks the label up under the button just made, not by scene path, where an old button of
        // the same name still waiting for its Destroy would be found first. The prefab must have a
        // child named Text (TMP).
        TextMeshProUGUI textArea = buttonNew.transform.Find("Text (TMP)")
            .GetComponent<TextMeshProUGUI>();
        
        textArea.text = f;
    }

    private void ShowData(string name)
    {

        selected = name;
        
        TextMeshProUGUI actual = GameObject.Find("Canvas/Data/Selected")
            .GetComponent<TextMeshProUGUI>();
        
        actual.text = name;


        TextMeshProUGUI stateSection = GameObject.Find("Canvas/Data/State")
            .GetComponent<TextMeshProUGUI>();

        if (fm.GetFolderState(name))
            stateSection.text = "Stand alone mode.";
        else
            stateSection.text = "Attached to Inform.";
    }

    public void AttachToInformAll()
    {
        // folders is null until a valid path has loaded; validFolder guards that access.
        if (validFolder && folders.Length != 0)
        {
            foreach (string folder in folders)
            {
                // SetBeginDocOff returns false for sections already attached, so this is safe to
                // repeat.
                fm.SetBeginDocOff(folder.Substring(path.Length+1));
            }

            if (selected != "")
            {
                TextMeshProUGUI stateSection = GameObject.Find("Canvas/Data/State")
                    .GetComponent<TextMeshProUGUI>();
                
                stateSection.text = "Attached to Inform.";
            }
        }
    }
    public void StandAloneAll()
    {
        if (validFolder && folders.Length != 0)
        {
            foreach (string folder in folders)
            {
                fm.SetBeginDocOn(folder.Substring(path.Length+1));
            }
            
            if (selected != "")
            {
                TextMeshProUGUI stateSection = GameObject.Find("Canvas/Data/State")
                    .GetComponent<TextMeshProUGUI>();
                
                stateSection.text = "Stand alone mode.";

            }
        }
    }

    public void SwitchMode()
    {
        if (selected != "")
        {
            bool beginning = fm.GetFolderState(selected);
            TextMeshProUGUI stateSection = GameObject.Find("Canvas/Data/State")
                .GetComponent<TextMeshProUGUI>();
            if (beginning)
            {
                fm.SetBeginDocOff(selected);
                stateSection.text = "Attached to Inform.";
            }
            else
            {
                fm.SetBeginDocOn(selected);
                stateSection.text = "Stand alone mode.";
            }
        }
    }

    public void CleanSearch()
    {
        foreach (Transform child in folderContainer.transform)
        {
            // Destroy takes effect at the end of the frame, so buttons added this same frame
            // coexist briefly with the old ones.
            GameObject.Destroy(child.gameObject);
        }
        selected = "";
    }
}
