/*
 * Turns text of the form key="value" key2="value2" into a dictionary, alternating between a key
 * state and a value state. Spaces are dropped everywhere, including inside values. An '=' ends the
 * key and the character after it is skipped as the opening quote, and the next quote ends the
 * value. A key that appears again overwrites the earlier value.
 */
using System.Collections.Generic;
using System.Text;

public class SplunkKeyValueDataParser
{
    /// <summary>
    /// Public state flags, reset at the start of every Parse call.
    /// </summary>
    public bool parsingKey;
    public bool parsingValue;

    public Dictionary<string, string> Parse(string rawData)
    {
        parsingKey = true;
        parsingValue = false;

        char[] data = rawData.ToCharArray();
        StringBuilder valueSB = new StringBuilder();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        string key = string.Empty;
        string value = string.Empty;

        for (int dataIter = 0; dataIter < data.Length; dataIter++)
        {
            char c = data[dataIter];

            if (parsingKey)
            {
                if (c == '=')
                {
                    // The opening quote is skipped without being checked, so a="b c" yields key
                    // "a" and value "bc".
                    dataIter = dataIter + 1;
                    key = valueSB.ToString();
                    valueSB.Length = 0;
                    valueSB.Capacity = 0;

                    parsingKey = false;
                    parsingValue = true;
                }
                else if (c != ' ')
                {
                    valueSB.Append(c);
                }
            }
            else if (parsingValue)
            {
                if (c == '\"')
                {
                    value = valueSB.ToString();
                    valueSB.Length = 0;
                    valueSB.Capacity = 0;

                    parsingKey = true;
                    parsingValue = false;

                    // A repeated key overwrites its earlier value, and a value with no closing
                    // quote before the end of the input is never stored.
                    dic[key] = value;
                }
                else if (c != ' ')
                {
                    valueSB.Append(c);
                }
            }
        }
        return dic;
    }
}
