// Stand-in for the LZMA SDK's SevenZip.Compression.LZMA.Decoder: decodes raw LZMA through the served SharpCompress package's LzmaStream.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    public class Decoder
    {
        private byte[] m_properties;

        public void SetDecoderProperties(byte[] properties)
        {
            // Only the length is checked here, and a failure throws ArgumentException. The LZMA
            // SDK's decoder throws InvalidParamException for fewer than 5 bytes and also rejects
            // an out-of-range pb value, which this stub does not check.
            if (properties == null || properties.Length < 5)
            {
                throw new ArgumentException("LZMA properties must be 5 bytes");
            }
            m_properties = properties;
        }

        /// <summary>
        /// Writes outSize decoded bytes (or up to the end marker when outSize is -1); shouldSleep yields the thread between blocks.
        /// </summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress, bool shouldSleep = false)
        {
            long start = inStream.CanSeek ? inStream.Position : 0;
            LzmaStream lzma = new LzmaStream(m_properties, inStream, inSize, outSize);
            byte[] buffer = new byte[65536];
            long written = 0;
            while (outSize < 0 || written < outSize)
            {
                int count = lzma.Read(buffer, 0, outSize < 0 ? buffer.Length : (int)Math.Min(buffer.Length, outSize - written));
                if (count <= 0)
                {
                    break;
                }
                outStream.Write(buffer, 0, count);
                written += count;
                if (progress != null)
                {
                    progress.SetProgress(inStream.CanSeek ? inStream.Position - start : -1, written);
                }
                if (shouldSleep)
                {
                    System.Threading.Thread.Sleep(0);
                }
            }
            if (outSize >= 0 && written < outSize)
            {
                throw new EndOfStreamException("LZMA data ended after " + written + " of " + outSize + " bytes");
            }
        }
    }
}
