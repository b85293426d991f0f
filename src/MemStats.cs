/*
 * Counts reference-type allocations by scope and type, and writes texture memory reports to the
 * Unity error log. Log<T> passes an object through unchanged while bumping a counter keyed by the
 * current scope and the type name. StartScope and EndScope set that single, non-nesting scope.
 * PrintAllocLog writes the counters sorted by count, highest first, and ResetAllocLog clears them.
 * PrintReport lists every loaded Texture, largest first, sized and named through
 * TextureUnloadManager.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public static class MemStats
{
    /// <summary>
    /// Empty means no scope is active, and Log then builds keys that begin with a bare tab.
    /// </summary>
    static string m_currentScope = string.Empty;

    static bool m_isLogging = true;

    /// <summary>
    /// Maps "scope\ttype" to its running count; the tab lets PrintAllocLog write the key straight
    /// into its Scope and Type columns.
    /// </summary>
    static Dictionary<string, LogRecord> m_logRecords = Ignore(new Dictionary<string, LogRecord>());

    public static void EndScope(string scope)
    {
        // Scopes do not nest: the name passed must match the one given to StartScope.
        DBG.Assert(m_currentScope == scope, string.Empty);

        m_currentScope = string.Empty;
    }

    public class LogRecord
    {
        public int m_count;
    }

    #region PairLogRecordComparer

    public class PairLogRecordComparer : IComparer<KeyValuePair<string,LogRecord>>
    {
        public int Compare(KeyValuePair<string, LogRecord> x, KeyValuePair<string, LogRecord> y)
        {
            // The arguments are swapped so higher counts sort first, e.g. counts 3 and 7 order as
            // 7, 3.
            return y.Value.m_count.CompareTo(x.Value.m_count);
        }
    }

    #endregion

    #region PrintAllocLog

    public static void PrintAllocLog()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        if (m_logRecords.Count == 0)
        {
            Debug.LogError("No calls to MemStats.Log. See MemStats.cs for instructions on how to use a regex to mark up the codebase with log calls.");
        }
        else
        {
            sb.Append("MEMSTATS ALLOC LOG\n");
            sb.Append("Scope\tType\tCount\tSample Callers (Filename:Line)\n");

            // Copies the entries into an array because a Dictionary has no order of its own that
            // could be sorted.
            var logRecords = m_logRecords
                .Select(pair => new KeyValuePair<string, LogRecord>(pair.Key, pair.Value))
                .ToArray();

            System.Array.Sort(logRecords, new PairLogRecordComparer());

            foreach (KeyValuePair<string, LogRecord> pair in logRecords)
            {
                LogRecord record = pair.Value;

                // The key already holds scope and type separated by a tab, so this writes one row
                // per scope and type pair.
                sb.Append(pair.Key + "\t" + record.m_count);
                sb.Append("\n");
            }

            UnityEngine.Debug.LogError(sb);
        }
    }
    #endregion

    #region PrintReport

    public static void PrintReport()
    {
        // Logs two reports: first only the uncompressed Texture2D entries, then every loaded
        // texture.
        PrintTextureReport(true);
        PrintTextureReport (false);
    }

    public static void PrintTextureReport(bool onlyUncompressed)
    {
        Texture[] textures = Resources.FindObjectsOfTypeAll<Texture>();

        // Largest first; the comparer recomputes each texture's byte size on every comparison.
        System.Array.Sort(textures, new TextureComparer());

        int totalTextureBytes = 0;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("Name or Filepath\tSize (bytes)\tWidth\tHeight\tFormat\tBPP\tMip Count");
        int uncompressedCount = 0;
        foreach (Texture texture in textures)
        {
            TextureUnloadRecord record = TextureUnloadManager.getInstance().DebugGetTextureUnloadRecord(texture);
            // Uses the file path recorded by TextureUnloadManager when it has one, otherwise the
            // object's name.
            string textureName = record == null ? texture.name : record.m_textureFilepath;
            
            int textureBytes = TextureUnloadManager.CalculateTextureSizeBytes(texture);

            totalTextureBytes += textureBytes;

            // Only a Texture2D can be counted as uncompressed; other texture types never add to
            // uncompressedCount and appear only in the full report.
            if (texture is Texture2D)
            {
                Texture2D tex2D = texture as Texture2D;
                int bpp = TextureUnloadManager.GetBitsPerPixel(tex2D.format);
                bool compressed = bpp <= 8; // <=8bpp block compression, 16 and up is uncompresssed 
                if (!compressed)
                    ++ uncompressedCount;
                
                // In the uncompressed-only pass a row is written only for textures above 8 bpp,
                // e.g. 32 bpp is listed and 4 bpp is not.
                if (!onlyUncompressed || !compressed)
                {
                    sb.Append("\n" + textureName);
                    sb.Append("\t" + textureBytes);                
                    
                    sb.Append("\t" + tex2D.width);
                    sb.Append("\t" + tex2D.height);
                    sb.Append("\t" + tex2D.format);
                    
                    sb.Append("\t" + bpp);
                    sb.Append("\t" + tex2D.mipmapCount);
                }
            }
            else if (!onlyUncompressed)
            {
                sb.Append("\n" + textureName);
                sb.Append("\t" + textureBytes);
                
                sb.Append("\t(not a Texture2D)");
            }
        }
        
        if (onlyUncompressed)
        {
            if (uncompressedCount > 0)
            {
                UnityEngine.Debug.LogError("UNCOMPRESSED TEXTURES\n" + sb);
            }
            else
            {
                UnityEngine.Debug.LogError("NO UNCOMPRESSED TEXTURES FOUND");                
            }
        }
        else
        {
            UnityEngine.Debug.LogError("LOADED TEXTURES\n" + sb);
        }
    }

    public class TextureComparer : IComparer<Texture>
    {
        public int Compare(Texture x, Texture y)
        {
            int xBytes = TextureUnloadManager.CalculateTextureSizeBytes(x);
            int yBytes = TextureUnloadManager.CalculateTextureSizeBytes(y);
            
            return yBytes.CompareTo(xBytes); // reverse order
        }
    }
    #endregion
    
    #region ResetAllocLog
    public static void ResetAllocLog()
    {
        m_logRecords.Clear();
    }
    #endregion

    /// <summary>
    /// Returns its argument unchanged; the class's own dictionary and record allocations go through
    /// it rather than through Log.
    /// </summary>
    public static T Ignore<T>(T obj)
    {
        return obj;
    }

    public static void StartScope(string scope)
    {
        // Fails the assertion if a scope is already open, so EndScope must run before the next
        // StartScope.
        DBG.Assert(m_currentScope == string.Empty, string.Empty);
        m_currentScope = scope;
    }

    public static T Log<T>(T obj) // this requires changing the return value of all object allocations to use it
    {
        if (m_isLogging)
        {
            System.Type type = typeof(T);

            // ToString() on a value type will trigger boxing. There's no perfect way to sanity check the type, so just filter it out with this known check
            if (type.IsValueType)
            {
                return obj;
            }

            // A Type's string form is its full name, so scope "Load" with string gives the key
            // "Load\tSystem.String".
            string key = m_currentScope + "\t" + type;

            if (m_logRecords.ContainsKey(key))
            {
                LogRecord value = m_logRecords[key];
                ++value.m_count;
            }
            else
            {
                // The first sighting of a key starts its count at 1; later calls increment the
                // stored record.
                m_logRecords.Add(key, Ignore(new LogRecord()));
                m_logRecords[key].m_count = 1;
            }
        }

        return obj;
    }
}
