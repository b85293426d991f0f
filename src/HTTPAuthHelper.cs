/*
 * Sets HTTP Basic or Digest Authorization headers for two HTTP clients, using credentials cached
 * per username. TryFillAuthHeader or TryFillAuthHeaderBestHTTP must run first for a user, because
 * it creates the cache entry with valid false and adds no header yet. Once a response carrying a
 * WWW-Authenticate challenge is passed to GenerateAuthHeader or its BestHTTP twin, the entry is
 * marked valid and filled with realm, nonce and qop. From then on, each fill call builds a header
 * from that entry through GetDigestHeader.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using System.IO;
using System.Net;
using System.Security.Cryptography;

public class HTTPAuthHelper
{
    public string serverHostname;
    public string appId;

    private enum AuthType { Basic, Digest };
    /// <summary>
    /// Per-user state shared by the fill and generate methods; nc counts the digest requests made
    /// with the current nonce.
    /// </summary>
    private class AuthData
    {
        public AuthType authType;
        public string username;
        public string password;
        public bool valid;
        // digest
        public string realm;
        public string nonce;
        public string qop;
        public string cnonce;
        public DateTime cnonceDate;
        public int nc;
    }

    /// <summary>
    /// Keyed by username only, so the password saved on the first fill call for a user is kept even
    /// if later calls pass another.
    /// </summary>
    private Dictionary<string, AuthData> m_authInfo;
    private MD5 m_md5;

    public HTTPAuthHelper()
    {
        m_authInfo = new Dictionary<string, AuthData>();
        m_md5 = MD5.Create();
    }

    /// <summary>
    /// Hashes the ASCII bytes of the input and returns 32 lowercase hex characters, two per byte of
    /// the 16-byte MD5 digest.
    /// </summary>
    private string CalculateMd5Hash(string input)
    {
        // Convert the input string to a byte array and compute the hash.
        byte[] data = Encoding.ASCII.GetBytes(input);
        byte[] hash = m_md5.ComputeHash(data);

        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for (int i = 0; i < hash.Length; i++)
        {
            sBuilder.Append(hash[i].ToString("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }

    /// <summary>
    /// Returns a decimal string in the range 123400 to 9999998, since value % 9876599 lies in
    /// 0..9876598.
    /// </summary>
    private static string CreateCnonce()
    {
        byte[] bytes = new byte[4];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            rng.GetBytes(bytes);
        uint value = BitConverter.ToUInt32(bytes, 0);
        return (123400 + value % (9999999 - 123400)).ToString();
    }

    /// <summary>
    /// Every user becomes unknown again, so the next fill call rebuilds the entry with valid false
    /// and sends no header until a new challenge is parsed.
    /// </summary>
    public void ClearCache()
    {
        // as it is now we are just clearing all the username password auth combinations 
        m_authInfo.Clear();
    }

    public void GenerateAuthHeader(string account, HTTP.Response response)
    {
        // Throws KeyNotFoundException if no fill call has created an entry for this account.
        AuthData authData = m_authInfo[account];
        authData.authType = AuthType.Basic;

        var auth = response.headers.Get("WWW-Authenticate");

        authData.realm = GrabHeaderVar("realm", auth);
        // An empty nonce keeps the type as Basic; a present one switches to Digest and starts a
        // fresh nc and cnonce, with the cnonce time used for the one-hour limit in the fill
        // methods.
        authData.nonce = GrabHeaderVar("nonce", auth);

        if (!String.IsNullOrEmpty(authData.nonce))
        {
            authData.authType = AuthType.Digest;
            authData.qop = GrabHeaderVar("qop", auth);
            authData.nc = 0;
            authData.cnonce = CreateCnonce();
            authData.cnonceDate = DateTime.Now;
        }
        authData.valid = true;

        m_authInfo[account] = authData;
    }

    // Same as Net version but using BestHTTP 
    public void GenerateAuthHeaderBestHTTP(string account, BestHTTP.HTTPResponse response)
    {
        // Any failure here, such as a missing account entry or a header without the expected
        // values, is swallowed, and the entry then stays as it was.
        try
        {
            AuthData authData = m_authInfo[account];
            authData.authType = AuthType.Basic;

            var auth = response.GetFirstHeaderValue("WWW-Authenticate");

            authData.realm = GrabHeaderVar("realm", auth);
            authData.nonce = GrabHeaderVar("nonce", auth);

            if (!String.IsNullOrEmpty(authData.nonce))
            {
                authData.authType = AuthType.Digest;
                authData.qop = GrabHeaderVar("qop", auth);
                authData.nc = 0;
                authData.cnonce = CreateCnonce();
                authData.cnonceDate = DateTime.Now;
            }
            authData.valid = true;

            m_authInfo[account] = authData;
        }
        catch (Exception)
        {

        }
    }

    private string GetDigestHeader(AuthData authdata, string dir, string method)
    {
        if (authdata.authType == AuthType.Digest)
        {
            // Incremented before hashing, so the first header after a challenge carries
            // nc=00000001, and each later call carries the next value.
            authdata.nc++;

            string ha1 = CalculateMd5Hash(String.Format("{0}:{1}:{2}", authdata.username, authdata.realm, authdata.password));
            string ha2 = CalculateMd5Hash(String.Format("{0}:{1}", method, dir));
            // response = MD5(HA1:nonce:nc:cnonce:qop:HA2), with nc written as eight zero-padded
            // digits to match the nc field in the header.
            string digestResponse = CalculateMd5Hash(String.Format("{0}:{1}:{2:00000000}:{3}:{4}:{5}", ha1, authdata.nonce, authdata.nc, authdata.cnonce, authdata.qop, ha2)); ;

            return String.Format("Digest username=\"{0}\", realm=\"{1}\", nonce=\"{2}\", uri=\"{3}\"" +
                      ", algorithm=MD5, response=\"{4}\", qop={5}, nc={6:00000000}, cnonce=\"{7}\"",
                      authdata.username, authdata.realm, authdata.nonce, dir, digestResponse, authdata.qop, authdata.nc, authdata.cnonce);
        }
        else // basic
        {
            // For example user "a" with password "b" gives "a:b", which is sent as "Basic YTpi".
            string userPass = String.Format("{0}:{1}", authdata.username, authdata.password);

            // RFC 4648: The Base16, Base32, and Base64 Data Encodings: http://tools.ietf.org/html/rfc4648#section-4
            string base64 = System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(userPass));

            string ret = String.Format("Basic {0}", base64);
            UnityEngine.Debug.Log("Basic auth user: " + authdata.username);
            return ret;
        }
    }

    /// <summary>
    /// Returns the text between the quotes of the first varName="..." match, or an empty string
    /// when there is none, so a value written without quotes is not picked up.
    /// </summary>
    private string GrabHeaderVar(string varName, string header)
    {
        Regex regHeader = new Regex(String.Format(varName + @"=""([^""]*)"""));
        Match matchHeader = regHeader.Match(header);
        if (matchHeader.Success)
            return matchHeader.Groups[1].Value;
        return string.Empty;
    }

    public void TryFillAuthHeader(string user, string pw, string uri, string method, HTTP.Request req)
    {
        // Add the authentication header to the request if we know it 
        if (!m_authInfo.ContainsKey(user))
        {
            var authData = new AuthData();
            m_authInfo[user] = authData;
            authData.username = user;
            authData.password = pw;
            authData.valid = false;
        }

        Debug.Log(" FILL HEADER UNIWEB1 : " + user);
        AuthData authInfo = m_authInfo[user];
        // Nothing is added until a challenge has been parsed for this user.
        if (authInfo.valid)
        {
            Debug.Log(" FILL HEADER UNIWEB2 : " + user);
            // it will have changed by now
            if (authInfo.authType == AuthType.Digest)
            {
                if (!String.IsNullOrEmpty(authInfo.cnonce))
                {
                    double _cnonceDateSinceNowTotalHours = ((TimeSpan)(DateTime.Now.Subtract(authInfo.cnonceDate))).TotalHours;
                    // A Digest entry whose cnonce was created an hour or more ago gets no header,
                    // until a new challenge resets cnonceDate.
                    bool _cnonceDateSinceNowInHour = _cnonceDateSinceNowTotalHours < 1;

                    if (_cnonceDateSinceNowInHour)
                    {
                        string header = GetDigestHeader(authInfo, uri, method);
                        req.headers.Set("Authorization", header);
                    }
                }
            }
            else
            {
                string header = GetDigestHeader(authInfo, uri, method);

                req.headers.Set("Authorization", header);
            }
        }
    }

    // Same as Net version but using BestHTTP 
    public void TryFillAuthHeaderBestHTTP(ServerTransportData data, BestHTTP.HTTPRequest req)
    {
        String user = data.Username;
        String pw = data.Password;
        // ExtraData is cast to the request path that is hashed and sent as the digest uri.
        String uri = (String)data.ExtraData;

        bool hasHttpVerbOverride = !string.IsNullOrEmpty(data.HTTPVerb);
        // The method is GET by default, POST for POST requests, and any non-empty HTTPVerb
        // overrides both.
        string verb = "GET";

        if (data.RequestType == RequestType.POST)
            verb = "POST";

        if (hasHttpVerbOverride)
            verb = data.HTTPVerb;

        // Add the authentication header to the request if we know it 
        if (!m_authInfo.ContainsKey(user))
        {
            var authData = new AuthData()
            {
                username = user,
                password = pw,
                valid = false
            };

            m_authInfo[user] = authData;
        }

        AuthData authInfo = m_authInfo[user];
        if (authInfo.valid)
        {
            // it will have changed by now
            if (authInfo.authType == AuthType.Digest)
            {
                if (!String.IsNullOrEmpty(authInfo.cnonce))
                {
                    double _cnonceDateSinceNowTotalHours = ((TimeSpan)(DateTime.Now.Subtract(authInfo.cnonceDate))).TotalHours;
                    bool _cnonceDateSinceNowInHour = _cnonceDateSinceNowTotalHours < 1;

                    if (_cnonceDateSinceNowInHour)
                    {
                        string header = GetDigestHeader(authInfo, uri, verb);
                        req.SetHeader("Authorization", header);
                    }
                }
            }
            else
            {
                string header = GetDigestHeader(authInfo, uri, verb);

                req.SetHeader("Authorization", header);
            }
        }
    }
}
