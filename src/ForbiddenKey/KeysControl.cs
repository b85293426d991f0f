using System.Collections.Generic;
using UnityEngine;

namespace ForbiddenKey
{
    /// <summary>
    /// The forbidden-word lists of the current language, one per key, each read on first use from
    /// the text resource "language-forbidden-key" (one word a line); a missing resource forbids
    /// nothing.
    /// </summary>
    public class KeysControl
    {
        private static KeysControl s_instance;

        private readonly Dictionary<FbdKey, List<string>> m_keys = new Dictionary<FbdKey, List<string>>();

        public static KeysControl instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new KeysControl();
                }
                return s_instance;
            }
        }

        public static bool IsInit()
        {
            return s_instance != null;
        }

        /// <summary>
        /// Drops the loaded lists, so the next check reads those of the language now set.
        /// </summary>
        public void Reset()
        {
            m_keys.Clear();
        }

        public List<string> GetKeys(FbdKey key)
        {
            List<string> words;
            if (!m_keys.TryGetValue(key, out words))
            {
                words = new List<string>();
                TextAsset asset = Resources.Load<TextAsset>(LocMgr.instance.Language + "-forbidden-" + key);
                if (asset != null)
                {
                    foreach (string line in asset.text.Split('\n'))
                    {
                        string word = line.Trim();
                        if (word.Length > 0)
                        {
                            words.Add(word);
                        }
                    }
                }
                m_keys[key] = words;
            }
            return words;
        }
    }
}
