/*
 * Collects a "typeof(...)," line for each qualifying C# class under Application.dataPath + m_path
 * and splices the lines into ExampleGenConfig.cs under m_targetPath. Running PrintAllFiles from
 * the context menu resets the shared m_text and idex. GetAllFiles then filters every .cs file and
 * appends lines through WriteToFileLine, and ReplaceFile writes the result once at the end.
 */
using System;
using UnityEngine;

public class BatchReplaceFiles : MonoBehaviour
{
    private string m_text;
    private int idex = 0;

    public string m_path = "/Assembly-CSharp/Core";
    public string m_targetPath = "/Assembly-CSharp/Extension/XLua/Examples/";

    private string oriFolderPath = string.Empty;//根目录

    [ContextMenu("Print All Files")]
    public void PrintAllFiles()
    {
        idex = 0;
        oriFolderPath = m_path;
        m_text = string.Empty;
        var thisFolder = new System.IO.DirectoryInfo(Application.dataPath + m_path);
        GetAllFiles(thisFolder);
    }

    /// <summary>
    /// A file is skipped when its first line holds the LEGACY_CODE_OPEN directive, or when any line
    /// has "class" with angle brackets and the file's name, or "class" with "abstract". It is also
    /// skipped when its text lacks "class" or contains "interface", or when its name contains "!",
    /// "BatchReplaceFiles" or "Extensions".
    /// </summary>
    private void GetAllFiles(System.IO.DirectoryInfo TheFolder, bool isFinsh = true)
    {
        var fileList = TheFolder.GetFiles("*.cs", System.IO.SearchOption.AllDirectories);
        Debug.LogError(fileList.Length);
        foreach (var file in fileList)
        {
            var fileListName = file.ToString();

            bool isPass = true;
            string nameSpace = string.Empty;

            string[] _s = System.IO.File.ReadAllLines(fileListName);
            string oriText = System.IO.File.ReadAllText(fileListName);
            // Takes the text before the first dot as the class name: "Foo.Editor.cs" gives "Foo".
            var _name = file.Name.Split('.')[0];
            if (_s[0].Contains(@"#if LEGACY_CODE_OPEN"))
                isPass = false;
            else
            {

                for (int i = 0; i < _s.Length; i++)
                {
                  
                    if (_s[i].TrimStart().StartsWith("namespace "))
                    {
                        // Takes what follows the keyword up to a brace, semicolon or slash:
                        // "namespace Game.Core { // x" gives "Game.Core". When a file has several
                        // namespace lines, the last one wins.
                        nameSpace = _s[i].Trim().Substring("namespace".Length).Split('{', ';', '/')[0].Trim();
                    }

                    if (_s[i].Contains("class") && _s[i].Contains("<") && _s[i].Contains(">") && _s[i].Contains(_name))
                    {
                        isPass = false;
                    }
                    if (_s[i].Contains("class") && _s[i].Contains("abstract"))
                    {
                        isPass = false;
                    }
                }
                if(!oriText.Contains("class")|| oriText.Contains("interface"))
                {
                    isPass = false;
                }
            }

        
            if(_name.Contains("!")|| _name.Contains("BatchReplaceFiles")||_name.Contains("Extensions"))
            {
                isPass = false;
            }
            
            if (file.Name.EndsWith(".cs") && isPass)
            {
          
                if (nameSpace == string.Empty)
                {
                    WriteToFileLine(string.Format("typeof({0}),", _name));
                }
                else
                {
                    WriteToFileLine(string.Format("typeof({0}),", nameSpace+"."+_name));
                }
            }
        }
        ReplaceFile();
    }

    private void WriteToFileLine(string fileListName)
    {
        idex = idex + 1;
        m_text +="\t\t"+ fileListName + "\n";
    }

    private void ReplaceFile()
    {
        string FilePath = Application.dataPath + m_targetPath + "ExampleGenConfig.cs";
        if (System.IO.File.Exists(FilePath))
        {
            string ConfigFileText = System.IO.File.ReadAllText(FilePath);

            // Keeps everything through the last "{" and replaces the rest with a newline, the
            // collected lines and a closing "\t};" and "}". If the file has no "{", LastIndexOf
            // gives -1 and all of the old content is dropped.
            ConfigFileText = ConfigFileText.Substring(0, ConfigFileText.LastIndexOf("{") + 1) + string.Format("\n{0}{1}", m_text, "\t};\n}");

            System.IO.File.WriteAllText(FilePath.ToString(), ConfigFileText, System.Text.Encoding.UTF8);
            Debug.LogError("==============完成============="+idex);
        }
        else
        {
            Debug.LogError("==============path not exist============="+ FilePath);
        }

    }
}
