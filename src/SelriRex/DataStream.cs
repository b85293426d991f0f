/*
 * Wraps a MemoryStream to encode and decode fixed-size integers and length-prefixed strings. Every
 * multi-byte value passes through ReadNumber or WriteNumber. In big-endian mode these place byte i
 * at shift 8*(size-1-i), and otherwise at shift 8*i. The parameterless constructor gives a
 * growable stream for writing, while the buffer constructors wrap existing bytes for reading.
 */
using System;
using System.IO;
using System.Text;

namespace SelriRex {
    /// <summary>
    /// Reads and writes numbers and strings over a byte buffer, in big-endian (network) order when
    /// asked, else little-endian. Strings are UTF-8 behind a 16-bit byte count.
    /// </summary>
    public class DataStream {
        private readonly MemoryStream mStream;
        private readonly bool mBigEndian;

        public DataStream(bool bigEndian) {
            mStream = new MemoryStream();
            mBigEndian = bigEndian;
        }

        public DataStream(byte[] buffer, bool bigEndian)
            : this(buffer, 0, buffer.Length, bigEndian) {
        }

        public DataStream(byte[] buffer, int index, int count, bool bigEndian) {
            // The false argument makes the stream read-only, so writes to a stream built over a
            // buffer throw, and Length counts only the count bytes from index.
            mStream = new MemoryStream(buffer, index, count, false);
            mBigEndian = bigEndian;
        }

        public long Position {
            get { return mStream.Position; }
            set { mStream.Position = value; }
        }

        public long Length {
            get { return mStream.Length; }
        }

        public long Seek(long offset, SeekOrigin origin) {
            return mStream.Seek(offset, origin);
        }

        public byte[] ToByteArray() {
            return mStream.ToArray();
        }

        public void Close() {
            mStream.Close();
        }

        public byte ReadByte() {
            int value = mStream.ReadByte();
            // MemoryStream.ReadByte returns -1 at the end, and that becomes an
            // EndOfStreamException instead of a byte value.
            if (value < 0) {
                throw new EndOfStreamException();
            }
            return (byte)value;
        }

        private ushort ReadUInt16() {
            return (ushort)ReadNumber(2);
        }

        public int ReadInt32() {
            return (int)ReadNumber(4);
        }

        public uint ReadUInt32() {
            return (uint)ReadNumber(4);
        }

        public long ReadInt64() {
            return (long)ReadNumber(8);
        }

        public string ReadString16() {
            // The prefix counts bytes, not characters, so a multibyte UTF-8 character uses several
            // units of it.
            int count = ReadUInt16();
            byte[] bytes = ReadBytes(count);
            return Encoding.UTF8.GetString(bytes);
        }

        public void WriteByte(byte value) {
            mStream.WriteByte(value);
        }

        private void WriteUInt16(ushort value) {
            WriteNumber(value, 2);
        }

        public void WriteInt32(int value) {
            WriteNumber((uint)value, 4);
        }

        public void WriteUInt32(uint value) {
            WriteNumber(value, 4);
        }

        public void WriteInt64(long value) {
            WriteNumber((ulong)value, 8);
        }

        public void WriteUInt64(ulong value) {
            WriteNumber(value, 8);
        }

        /// <summary>
        /// A null string is written as an empty one.
        /// </summary>
        public void WriteString16(string value) {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            // The length must fit the unsigned 16-bit prefix, because a larger count would be cut
            // short and misalign every later read.
            if (bytes.Length > ushort.MaxValue) {
                throw new ArgumentException("String longer than 65535 bytes");
            }
            WriteUInt16((ushort)bytes.Length);
            mStream.Write(bytes, 0, bytes.Length);
        }

        private byte[] ReadBytes(int count) {
            byte[] bytes = new byte[count];
            int read = 0;
            while (read < count) {
                int n = mStream.Read(bytes, read, count - read);
                // Read can return fewer bytes than asked, so the loop goes on until count bytes
                // are in; a result of 0 means the stream ran out.
                if (n <= 0) {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return bytes;
        }

        private ulong ReadNumber(int size) {
            byte[] bytes = ReadBytes(size);
            ulong value = 0;
            for (int i = 0; i < size; i++) {
                // With big-endian and size 4, the bytes 00 00 01 02 get shifts 24, 16, 8 and 0,
                // giving 0x0102 = 258. Little-endian reads the same bytes as 0x02010000.
                int shift = 8 * (mBigEndian ? size - 1 - i : i);
                value |= (ulong)bytes[i] << shift;
            }
            return value;
        }

        private void WriteNumber(ulong value, int size) {
            for (int i = 0; i < size; i++) {
                int shift = 8 * (mBigEndian ? size - 1 - i : i);
                // The byte cast keeps the low eight bits of each shifted value. The public writers
                // cast signed values to their unsigned bit pattern first.
                mStream.WriteByte((byte)(value >> shift));
            }
        }
    }
}
