/*
 * Encodes text as its UTF-8 bytes repacked into 6-bit values, each raised by 60 into the ASCII
 * range 60..123, and decodes that form back. Encode turns every 3 bytes into 4 characters and
 * holds the leftover bits of a partial group in one extra character. Decode removes the offset and
 * regroups each 4 values into 3 bytes. It then rebuilds the tail from the last two or three
 * values.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using XLua;

public class EncodingUTF8 : MonoBehaviour
{
    //编码
    public static string Encode(string source)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(source);
        byte[] bytesEncode;//传过来的byte数组经过该函数后的byte数组
        //8bit-->6bit,通过计算，6个字符的asc码解码后为8个字符的ascii码，所以8个字符为一组
        if ((bytes.Length % 3) == 0)
        {
            bytesEncode = new byte[bytes.Length * 4 / 3];

        }
        else
        {
            bytesEncode = new byte[bytes.Length * 4 / 3 + 1];
        }

        byte[] convert = new byte[1];
        BitArray bitOrigin = new BitArray(bytes);
        BitArray bitConvert = new BitArray(6);
        BitArray bitTemp = new BitArray(bitOrigin.Length);

        // BitArray stores the lowest bit of each byte first, so this reverses bits within every
        // byte to give a most-significant-first stream.
        for (int j = 0, k = bitOrigin.Length / 8; j < k; j++)
        {
            for (int i = 7; i >= 0; i--)
            {
                bitTemp[j * 8 + i] = bitOrigin[j * 8 + 7 - i];
            }
        }
        for (int j = 0, k = bitOrigin.Length / 6; j < k; j++)
        {
            for (int i = 0; i < 6; i++)
            {
                // Filling from index 5 downward puts the stream's first bit at the high end of the
                // 6-bit value that CopyTo writes into convert[0].
                bitConvert[5 - i] = bitTemp[j * 6 + i];
            }
            bitConvert.CopyTo(convert, 0);
            bytesEncode[j] = convert[0];
        }
        if ((bytes.Length % 3) == 1)
        {
            // Example: the single byte 77 (01001101) gives 19 from its first six bits, and its low
            // bits 01 moved to the top of six give 16, so the output bytes are 79 and 76.
            bytesEncode[bytesEncode.Length - 1] = (byte)((byte)(bytes[bytes.Length - 1] << 6) >> 2);
        }
        else if ((bytes.Length % 3) == 2)
        {
            bytesEncode[bytesEncode.Length - 1] = (byte)((byte)(bytes[bytes.Length - 1] << 4) >> 2);
        }
        for (int i = 0; i < bytesEncode.Length; i++)
        {
            bytesEncode[i] = (byte)((byte)bytesEncode[i] + (byte)60);
        }
        return Encoding.UTF8.GetString(bytesEncode);
    }

    //解码
    public static string Decode(string source)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(source);
        byte[] bytesDecode;//传过来的byte数组经过该函数后的byte数组 
        bytesDecode = new byte[bytes.Length * 3 / 4];

        //解密每个byte减去60
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] = (byte)(bytes[i] - 60);
        }

        //转码，4byte数据解码成3byte数据
        for (int j = 0, k = bytes.Length / 4; j < k; j++)
        {
            bytesDecode[j * 3] = (byte)((byte)(bytes[j * 4] << 2) + (byte)(bytes[j * 4 + 1] >> 4));
            bytesDecode[j * 3 + 1] = (byte)((byte)(bytes[j * 4 + 1] << 4) + (byte)(bytes[j * 4 + 2] >> 2));
            bytesDecode[j * 3 + 2] = (byte)((byte)(bytes[j * 4 + 2] << 6) + (byte)(bytes[j * 4 + 3]));
        }

        //判断要解码的字符串最后有没有多余的byte，如果有，按有规则添加
        if ((bytesDecode.Length % 3) == 2)
        {
            bytesDecode[bytesDecode.Length - 2] = (byte)((byte)(bytes[bytes.Length - 3] <<2 ) + (byte)(bytes[bytes.Length - 2] >> 4));
            bytesDecode[bytesDecode.Length - 1] = (byte)((byte)(bytes[bytes.Length - 2] << 4) + (byte)(bytes[bytes.Length - 1] >> 2));
        }
        else if ((bytesDecode.Length % 3) == 1)
        {
            // For that example, (19<<2)+(16>>4) restores 77.
            bytesDecode[bytesDecode.Length - 1] = (byte)((byte)(bytes[bytes.Length - 2] << 2) + (byte)(bytes[bytes.Length - 1] >> 4));
        }
        return Encoding.UTF8.GetString(bytesDecode);
    }
}
