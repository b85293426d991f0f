/*
 * Delegates, interfaces and enums shared by the zip, tar and compression code: scan and progress
 * callbacks, name transforms and filters, archive storage and data sources, and zip header and
 * test options.
 */
using System.IO;

namespace ICSharpCode.SharpZipLib.Core
{
    /// <summary>
    /// CompletedFileHandler and ProcessFileHandler have the same signature but are distinct
    /// delegate types, so a handler of one can't be assigned to the other without wrapping; the
    /// same holds for the two failure handlers.
    /// </summary>
    public delegate void CompletedFileHandler(object sender, ScanEventArgs e);

    public delegate void DirectoryFailureHandler(object sender, ScanFailureEventArgs e);

    public delegate void FileFailureHandler(object sender, ScanFailureEventArgs e);

    public interface INameTransform
    {
        string TransformFile(string name);

        string TransformDirectory(string name);
    }

    public interface IScanFilter
    {
        bool IsMatch(string name);
    }

    public delegate void ProcessDirectoryHandler(object sender, DirectoryEventArgs e);

    public delegate void ProcessFileHandler(object sender, ScanEventArgs e);

    public delegate void ProgressHandler(object sender, ProgressEventArgs e);
}

namespace ICSharpCode.SharpZipLib.Tar
{
    public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}

namespace ICSharpCode.SharpZipLib.Zip
{
    /// <summary>
    /// Values are the method numbers stored in zip headers, so gaps such as 9 to 12 are deliberate.
    /// </summary>
    public enum CompressionMethod
    {
        Stored = 0,
        Deflated = 8,
        Deflate64 = 9,
        BZip2 = 12,
        WinZipAES = 99,
    }

    public enum FileUpdateMode
    {
        Safe = 0,
        Direct = 1,
    }

    /// <summary>
    /// Dispose is declared as an ordinary member because the interface doesn't extend IDisposable,
    /// so a using statement on an IArchiveStorage won't compile.
    /// </summary>
    public interface IArchiveStorage
    {
        FileUpdateMode UpdateMode { get; }

        Stream GetTemporaryOutput();

        Stream ConvertTemporaryToFinal();

        Stream MakeTemporaryCopy(Stream stream);

        Stream OpenForDirectUpdate(Stream stream);

        void Dispose();
    }

    public interface IDynamicDataSource
    {
        Stream GetSource(ZipEntry entry, string name);
    }

    public interface IStaticDataSource
    {
        Stream GetSource();
    }

    internal interface ITaggedDataFactory
    {
        /// <summary>
        /// offset and count pick out the part of data that belongs to this tag.
        /// </summary>
        ITaggedData Create(short tag, byte[] data, int offset, int count);
    }

    public enum TestOperation
    {
        Initialising = 0,
        EntryHeader = 1,
        EntryData = 2,
        EntryComplete = 3,
        MiscellaneousTests = 4,
        Complete = 5,
    }

    public enum TestStrategy
    {
        FindFirstError = 0,
        FindAllErrors = 1,
    }

    public enum UseZip64
    {
        Off = 0,
        On = 1,
        Dynamic = 2,
    }

    public delegate void ZipTestResultHandler(TestStatus status, string message);
}

namespace ICSharpCode.SharpZipLib.Zip.Compression
{
    /// <summary>
    /// Same names and values, 0 to 2, as CompressionStrategy in the zlib code.
    /// </summary>
    public enum DeflateStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }
}
