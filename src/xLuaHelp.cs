/*
 * Editor context-menu action that scans every C# source file under Assembly-CSharp, skips some
 * paths, and writes one "typeof(Name)," line per remaining file to a text file.
 */
using UnityEngine;

public class xLuaHelp : MonoBehaviour {

	[ContextMenu("PrintType")]
	public void PrintType()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		string[] files = System.IO.Directory.GetFiles(Application.dataPath + "/Assembly-CSharp/","*.cs",System.IO.SearchOption.AllDirectories);
		for (int i = 0; i < files.Length; i++) {
			// Case-sensitive substring match on the full path, so folder names count too.
			if (files[i].Contains("lua") || files[i].Contains("BestHTTP"))
				continue;
			// Starts after the last backslash, or after the last slash when none exists.
			int startIndex = (files[i].Contains("\\") ? files[i].LastIndexOf("\\") : files[i].LastIndexOf("/"))+1;
			int length = files[i].Length;
			// Subtracting 3 drops ".cs": "Bar.cs" gives "typeof(Bar),".
			sb.Append("typeof("+ files[i].Substring(startIndex,length-startIndex-3) +"),\n");
		}
		
		// Replaces any existing file.
		System.IO.File.WriteAllText(Application.dataPath+ "/XLua/FileForHotfix.txt",sb.ToString());
	}
}
