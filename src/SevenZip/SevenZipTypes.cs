/*
 * Interfaces for stream coders, which code with progress reports and set or write their
 * properties, plus the switch kinds of a command-line parser.
 */
using System.IO;

namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }

    public interface ICoder
    {
        /// <summary>
        /// When a caller goes through ICoder, the false default for shouldSleep is taken from this
        /// declaration at the call site, whatever default an implementing class declares.
        /// </summary>
        void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress, bool shouldSleep = false);
    }

    public interface ISetCoderProperties
    {
        void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
    }

    public interface ISetDecoderProperties
    {
        void SetDecoderProperties(byte[] properties);
    }

    public interface IWriteCoderProperties
    {
        void WriteCoderProperties(Stream outStream);
    }
}

namespace SevenZip.CommandLineParser
{
    public enum SwitchType
    {
        Simple = 0,
        PostMinus = 1,
        LimitedPostString = 2,
        UnLimitedPostString = 3,
        PostChar = 4,
    }
}
