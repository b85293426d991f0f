using System;
using System.Text;

namespace ForbiddenKey
{
    /// <summary>
    /// Checks text against the forbidden words of a list, ignoring case.
    /// </summary>
    public class CheckWords
    {
        private static CheckWords s_instance;

        public static CheckWords instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new CheckWords();
                }
                return s_instance;
            }
        }

        public bool CheckIsUncontainForbiddenKeys(string text, FbdKey key)
        {
            foreach (string word in KeysControl.instance.GetKeys(key))
            {
                if (text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// translateStar returns the text with each forbidden word starred out; getCheckResult
        /// returns the text when it holds no forbidden word, else an empty string.
        /// </summary>
        public string ProcessForbiddenKeys(string text, FbdKey key, ProcessType type)
        {
            if (type == ProcessType.getCheckResult)
            {
                return CheckIsUncontainForbiddenKeys(text, key) ? text : string.Empty;
            }
            StringBuilder result = new StringBuilder(text);
            foreach (string word in KeysControl.instance.GetKeys(key))
            {
                int index = text.IndexOf(word, StringComparison.OrdinalIgnoreCase);
                while (index >= 0)
                {
                    for (int i = 0; i < word.Length; i++)
                    {
                        result[index + i] = '*';
                    }
                    index = text.IndexOf(word, index + word.Length, StringComparison.OrdinalIgnoreCase);
                }
            }
            return result.ToString();
        }
    }
}
