/*
 * Fetches files over HTTP from asset hosts, retrying failed requests while rotating through the
 * CDN list, then either returns the response or writes its bytes to a local path. Both Download
 * overloads go through DownloadInternal, which builds each URL with FormatRemotePath.
 * DefaultCdnIdx remembers the host index that last succeeded, so later downloads start from it.
 * Failures are logged through DBG and returned as exceptions rather than thrown.
 */
using System;
using System.IO;
using JsonFx.Json;

public static class CALLALIOTransferUtility {

	/// <summary>
	/// Index into CDNs that the next download tries first; it is updated after every successful
	/// fetch.
	/// </summary>
	private static int DefaultCdnIdx = 0;
    const string S3_DOMAIN_NAME = "asset-store.s3.example";
    const int DEFAULT_MAX_ATTEMPTS = 5;
    static readonly String[] CDNs = { "cdn.game-cdn.example", "cdn2.game-cdn.example" };
    public enum Server { CDN, S3, LT };
    /// <summary>
    /// When non-empty, this replaces the region-specific host that FormatRemotePath picks for the
    /// LT server.
    /// </summary>
    public static string assetServer = string.Empty;

    /// <summary>
    /// Download the specified remote data at given path from the given servers.
    /// </summary>
    /// <returns>The operation's final response.</returns>
    /// <param name="remotePath">The path, relative to the server's root.</param>
    /// <param name="server">The subset of servers to attempt.</param>
    /// <param name="maxAttempts">Maximum number of attempts.</param>
	public static Response Download(string remotePath, Server server = Server.CDN, int maxAttempts = DEFAULT_MAX_ATTEMPTS) {
        var request = default(HTTP.Request);
        var exception = DownloadInternal(remotePath, server, maxAttempts, out request);
        return new Response(request);
    }

    /// <summary>
    /// Download the specified remote data at given path from the given servers, and writing it to the given local path.
    /// </summary>
    /// <returns>If operation resulted in error, the .NET equivalent returning "null" on success.</returns>
    /// <param name="localPath">The path at which to store the downloaded data.</param>
    /// <param name="remotePath">The path, relative to the server's root.</param>
    /// <param name="server">The subset of servers to attempt.</param>
    /// <param name="maxAttempts">Maximum number of attempts.</param>
    public static Exception Download(string localPath, string remotePath, Server server = Server.CDN, int maxAttemps = DEFAULT_MAX_ATTEMPTS) {
        var request = default(HTTP.Request);
        var exception = DownloadInternal(remotePath, server, maxAttemps, out request);
        // Nothing is written unless the fetch succeeded; a null result means both the download and
        // the write succeeded.
        if (exception != null) return exception;
        else return SerializeInternal(request, localPath);
    }

    static Exception DownloadInternal(string remotePath, Server server, int maxAttempts, out HTTP.Request request) {
        int attempts = 0,
            cdn = DefaultCdnIdx;
        request = null;
        // Each pass is one attempt. A request counts as failed when it raised an exception, got no
        // response, or got any status other than 200.
        while (attempts < maxAttempts) {

			request = new HTTP.Request("GET", FormatRemotePath(remotePath, Server.LT, cdn));
			string uri = request.uri == null ? "DEFAULT_URI" : request.uri.ToString();
			UnityEngine.Debug.Log(string.Format("GET {0}", uri));
			request.SendThreadSafe();
			string exception = request.exception == null ? "DEFAULT_EXCEPTION" : request.exception.ToString();
			string status = request.response == null ? "DEFAULT_STATUS" : request.response.status.ToString();
			if (request.exception != null || request.response == null ||  request.response.status != 200) {
                UnityEngine.Debug.LogError("Fail up");

				attempts += 1;
				if (request.response == null)
                {
                    UnityEngine.Debug.LogError("Fail null" + (request.exception != null ? request.exception.Message : string.Empty));
                    Log(string.Format("FAIL {0} (no response). {1} attempt(s) remaining.\n\n{2}", uri, maxAttempts - attempts, exception), DBG.LogSeverity.ERROR);
                }
				else
                {
                    UnityEngine.Debug.LogError("Fail null" + (request.exception != null ? request.exception.Message : string.Empty));
                    Log(string.Format("FAIL {0} ({1}). {2} attempt(s) remaining.\n\n{3}", uri, status, maxAttempts - attempts, exception), DBG.LogSeverity.ERROR);
                }

				// Moves to the next host and wraps at the list length, so with two CDNs index 1
				// becomes 0.
				cdn = (++cdn) % CDNs.Length;
			}
			else {
				Log(string.Format("GOT {0}", uri), DBG.LogSeverity.INFO);

				DefaultCdnIdx = cdn;
				return null;
			}
		}
		// After the last attempt, a failure that raised no exception still gets one built from the
		// URI and status, so the reported failure carries an error.
		if (request.exception == null) request.exception = new Exception(string.Format("GET {0} failed ({1})", request.uri, request.response == null ? "no response" : request.response.status.ToString()));
		return request.exception;
	}

	public static string FormatRemotePath(string remotePath, Server server, int cdn) {
		// CDNs is indexed before the switch for every server choice, so cdn must be a valid index
		// even for S3 and LT.
		var cdnString = CDNs[cdn];
		switch (server) {
			case Server.CDN: {
				cdnString = CDNs[cdn];
				break;
			}
			case Server.S3: {
				cdnString = S3_DOMAIN_NAME;
				break;
			}
			case Server.LT: {
				// The LT host depends on the configured server type. Every case except the first
				// adds the game channel and version as path segments.
				switch (PackageConfig.instance.serverType) {
					case PackageConfig.ServerLinkUrl.TAIWAN:
						cdnString = string.Format("http://res-tw.publisher-one.example/dominations");
						break;
					case PackageConfig.ServerLinkUrl.CHINA_IOS:
						cdnString = string.Format("http://res-cn.publisher-one.example/dominations/{0}/{1}", PackageConfig.instance.gameChannel, GlobalVars.version);
						break;
					case PackageConfig.ServerLinkUrl.ARAB_IOS:
						cdnString = string.Format("http://res-me.publisher-two.example/dominations/{0}/{1}", PackageConfig.instance.gameChannel, GlobalVars.version);
						break;
					default:
						cdnString = string.Format("http://res-big.publisher-one.example/dominations/{0}/{1}", PackageConfig.instance.gameChannel, GlobalVars.version);
						break;
				}
				if (!string.IsNullOrEmpty(assetServer)) {
					cdnString = string.Format("{0}/{1}/{2}", assetServer, PackageConfig.instance.gameChannel, GlobalVars.version);
				}
				break;
			}
		}
		// For example, host h and remote path a/b.bin give h/a/b.bin; remotePath is appended as
		// given, with no escaping.
		return string.Format("{0}/{1}", cdnString, remotePath);
	}

    static void Log(string message, DBG.LogSeverity severity) {
        DBG.Log(message, severity);
    }

    static Exception SerializeInternal(HTTP.Request request, string localPath) {
        UnityEngine.Debug.LogError("Wait for write file to local");
        try {
            var directory = Path.GetDirectoryName(localPath);
            // The parent directory is created only when the path names one, since GetDirectoryName
            // returns empty for a bare file name.
            if (!string.IsNullOrEmpty(directory))
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

            File.WriteAllBytes(localPath, request.response.Bytes);
            return null;
        } catch (Exception e) {
            // Any failure while writing is logged with the source URI and returned instead of
            // thrown.
            Log(string.Format("Failed to write {0} to disk.\n\n{1}", request.uri, e), DBG.LogSeverity.ERROR);
            return e;
        }
    }
}
