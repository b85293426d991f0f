/*
 * Turns a decimal player ID string into a code of letters and digits, and back. Encode reverses
 * the digits and turns every digit at an even index into the letter whose ASCII code is digit+65.
 * It keeps odd-index digits as they are and appends one random letter. Decode drops that letter,
 * reverses again, maps letters back through CharToNumber and parses an int. StartDecode runs
 * Decode on m_source from the component's context menu.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using XLua;

public class EncodingASCII : MonoBehaviour
{
    /// <summary>
    /// Offset from a digit to its letter: 0 becomes 'A', 9 becomes 'J'.
    /// </summary>
    private const int DEFINE_VALUE = 65;
    //加密字符串
    public string m_source;
    /// <summary>
    /// Encode builds its result here and resets it at the start of each call; Decode uses its own
    /// local of the same name.
    /// </summary>
    private static string newStr = string.Empty;
    private bool isShow = false;
    private static Dictionary<int, int> m_saveData = new Dictionary<int, int>();  
    [ContextMenu("供策划使用解码玩家ID")]
    public void StartDecode()
    {
        if (m_source == string.Empty)
        {
            Debug.LogError("请输入解码字符串");
            return;
        }

        Debug.LogError("解码后的玩家ID="+Decode(m_source));
    }

    /// <summary>
    /// Example: "123" reverses to "321". '3' becomes 'D', '2' stays, '1' becomes 'B', and a random
    /// letter such as 'Q' gives "D2BQ". A non-digit at an even index makes Convert.ToInt32 throw.
    /// </summary>
    public static string Encode(string number)
    {
        newStr = string.Empty;
        if (newStr == string.Empty)
        {
            number = Reverse(number);
            for (int i = 0; i < number.Length; i++)
            {
                if (i%2==0)
                {
                    newStr += NumberToChar(Convert.ToInt32(number[i].ToString()));
                }
                else
                {
                    newStr += number[i];
                }
            }
            // The "end" key makes NumberToChar ignore the 0 and pick a random letter, so the last
            // character carries no data.
            newStr += NumberToChar(0, "end");
            return newStr;
        }
       
        return newStr;
    }
    //反转字符串   顺序0123456789  反转后：9876543210
    public static string Reverse(string number)
    {
        string temp = string.Empty;
        for (int i = number.Length - 1; i >= 0; i--)
        {
            temp += number[i];
        }

        return temp;
    }

    //返回十进制数据
    public static int Decode(string code)
    {
        if (code == string.Empty)
        {
            Debug.LogError("请输入解码字符串");
            return 99999999;
        }

        string newStr = string.Empty;
        // For "D2BQ" this leaves "D2B", which is reversed to "B2D", mapped to "123" and parsed as
        // 123.
        code = code.Substring(0, code.Length - 1);
        code = Reverse(code);
        for (int i = 0; i < code.Length; i++)
        {
            if (IsNumber(code[i].ToString()))
            {
                newStr += code[i].ToString();
            }
            else
            {
                newStr +=CharToNumber(code[i].ToString());
            }
        }
        try
        {
            return int.Parse(newStr);
        }
        catch
        {
            Debug.LogError("解码的字符串格式不正确");
            return 99999999;
        }
    }

    /// <summary>
    /// Values outside 0..9 give an empty string; Random.Range(0, 26) excludes 26, so keyed calls
    /// give 'A' to 'Z'.
    /// </summary>
    private static string NumberToChar(int number, string key="")
    {
        if (number >= 0 && number <= 9)
        {
            if (key!=string.Empty)
            {
                number = UnityEngine.Random.Range(0, 26);

            }
            int code = number + DEFINE_VALUE;
            var ascii = new ASCIIEncoding();
            byte[] byteArray = new byte[] {(byte) code};
            string strCharacter = ascii.GetString(byteArray);
            return strCharacter;
        }
        return string.Empty;
           
    }

    /// <summary>
    /// Returns the ASCII code minus 65, so 'D' gives 3; non-letters give -1.
    /// </summary>
    private static int CharToNumber(string str)
    {
        if (!IsNatural(str))
        {
            return -1;
        }

        //字母换为数字0-9
        byte[] array = new byte[1];
        array = System.Text.Encoding.ASCII.GetBytes(str);
        int num = array[0]-65;
        return num;
    }

    /// <summary>
    /// 判断字符串是不是字母
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private static bool IsNatural(string str)
    {
        Regex reg = new Regex("^[A-Za-z]+$");
        return reg.IsMatch(str);
    }

    private static bool IsNumber(string s)
    {
        try
        {
            int.Parse(s);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
