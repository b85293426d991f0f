// Stand-in for BestHTTP's BestHTTP.Decompression.Zlib.GZipStream: gzip compression and decompression through .NET's System.IO.Compression.GZipStream.
using System.IO;

namespace BestHTTP.Decompression.Zlib
{
    public class GZipStream : Stream
    {
        private readonly System.IO.Compression.GZipStream m_stream;

        public GZipStream(Stream stream, CompressionMode mode)
            : this(stream, mode, false)
        {
        }

        public GZipStream(Stream stream, CompressionMode mode, bool leaveOpen)
        {
            m_stream = new System.IO.Compression.GZipStream(stream, mode == CompressionMode.Compress ? System.IO.Compression.CompressionMode.Compress : System.IO.Compression.CompressionMode.Decompress, leaveOpen);
        }

        public override bool CanRead { get { return m_stream.CanRead; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return m_stream.CanWrite; } }
        public override long Length { get { throw new System.NotSupportedException(); } }
        /// <summary>
        /// Reading Position throws in this stub, while the library's GZipStream returns a count of
        /// the bytes that have passed through the stream.
        /// </summary>
        public override long Position { get { throw new System.NotSupportedException(); } set { throw new System.NotSupportedException(); } }

        public override void Flush()
        {
            m_stream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return m_stream.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            m_stream.Write(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new System.NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new System.NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_stream.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
