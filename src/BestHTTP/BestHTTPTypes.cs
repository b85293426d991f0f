/*
 * Enums and one frame interface shared by the HTTP client: request methods, auth kinds, zlib block
 * state and options, form encoding, and WebSocket frame types.
 */
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get = 0,
        Head = 1,
        Post = 2,
        Put = 3,
        Delete = 4,
        Patch = 5,
    }

    internal enum SupportedProtocols
    {
        HTTP = 0,
        WebSocket = 1,
    }
}

namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown = 0,
        Basic = 1,
        Digest = 2,
    }
}

namespace BestHTTP.Decompression.Zlib
{
    internal enum BlockState
    {
        NeedMore = 0,
        BlockDone = 1,
        FinishStarted = 2,
        FinishDone = 3,
    }

    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1,
    }

    public enum CompressionStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }

    internal enum DeflateFlavor
    {
        Store = 0,
        Fast = 1,
        Slow = 2,
    }

    public enum FlushType
    {
        None = 0,
        Partial = 1,
        Sync = 2,
        Full = 3,
        Finish = 4,
    }

    /// <summary>
    /// No member is 0, so default(ZlibStreamFlavor) equals none of the named flavors and has to be
    /// set explicitly.
    /// </summary>
    internal enum ZlibStreamFlavor
    {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952,
    }
}

namespace BestHTTP.Forms
{
    public enum HTTPFormUsage
    {
        Automatic = 0,
        UrlEncoded = 1,
        Multipart = 2,
        Unity = 3,
    }
}

namespace BestHTTP.WebSocket.Frames
{
    public interface IWebSocketFrameWriter
    {
        byte[] Get();

        WebSocketFrameTypes Type { get; }
    }

    /// <summary>
    /// Backed by byte to fit a frame header's opcode field; the jump from 2 to 8 keeps each value
    /// equal to its WebSocket opcode, so the values must not be renumbered.
    /// </summary>
    public enum WebSocketFrameTypes : byte
    {
        Continuation = 0,
        Text = 1,
        Binary = 2,
        ConnectionClose = 8,
        Ping = 9,
        Pong = 10,
    }
}
