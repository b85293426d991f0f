/*
 * Puts BinaryReader's 7-bit encoded integer read behind a public method for the BXml list readers.
 */
using System.IO;

public class BXmlBinaryReader : BinaryReader
{
    public BXmlBinaryReader(Stream stream) : base(stream)
    {
    }

    public int Read7BitEncoded() {
        return Read7BitEncodedInt();
    }
}
