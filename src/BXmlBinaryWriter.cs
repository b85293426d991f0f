/*
 * Puts BinaryWriter's 7-bit encoded integer write behind a public method for the BXml list
 * writers.
 */
using System.IO;

public class BXmlBinaryWriter : BinaryWriter
{
    public BXmlBinaryWriter(Stream stream) : base(stream)
    {
    }

    public void Write7BitEncoded(int value)
    {
        Write7BitEncodedInt(value);
    }
}
