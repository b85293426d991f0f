/*
 * Turns a set of researched tech ids into an array of one-entry dictionaries keyed "id" for
 * saving, and adds such entries back into a set when loading. LibraryTech itself only carries an
 * id.
 */
using System.Collections.Generic;
public class LibraryTech
{
    public string id;

    public LibraryTech()
    {
    }

    public LibraryTech(string id)
    {
        this.id = id;
    }

    public static object[] GetSaveObjects(HashSet<string> techTracks)
    {
        Dictionary<string, object>[] saveObjects = new Dictionary<string, object>[techTracks.Count];
        int index = 0;
        foreach (string str in techTracks)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary["id"] = str;
            saveObjects[index] = dictionary;
            index++;
        }
        return saveObjects;
    }

    public static void LoadObjects(HashSet<string> techTracks, object tta)
    {
        // Input that is not an array of dictionaries is ignored. Entries without "id" are skipped,
        // and repeated ids collapse because the target is a HashSet.
        if (tta is Dictionary<string, object>[])
        {
            foreach (Dictionary<string, object> dictionary in tta as Dictionary<string, object>[])
            {
                if (dictionary.ContainsKey("id"))
                {
                    techTracks.Add((string) dictionary["id"]);
                }
            }
        }
    }
}
