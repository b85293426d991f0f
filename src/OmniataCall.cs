/*
 * Builds one analytics event as a sorted set of string parameters and turns it into a signed query
 * URL for the analytics singleton. Send first stamps the core parameters and any overrides, then
 * drops the event if a configured filter matches, and otherwise hands it off. ToURLString adds a
 * marker and an MD5 signature, appends every pair to the endpoint, and then removes both again.
 * GetSaveObject and LoadObject round-trip the parameters as a JSON object.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using JsonFx.Json;
using UnityEngine;

public class OmniataCall : IAnalyticsCall
{
    private static readonly MD5 MD5 = MD5.Create();

    /// <summary>
    /// Sorted so that the signature and the query string list keys in the same order whatever the
    /// insertion order.
    /// </summary>
    protected SortedDictionary<string, string> m_parameters;
    /// <summary>
    /// Kept apart from m_parameters, so these survive LoadObject and are copied in again on each
    /// SetCoreParameters call.
    /// </summary>
    protected Dictionary<string, string> m_overrideParameters;

    public OmniataCall()
    {
        m_parameters = new SortedDictionary<string, string>();
        m_overrideParameters = new Dictionary<string, string>();
    }

    public OmniataCall(string eventType)
        : this()
    {
        this["om_event_type"] = eventType;
    }

    public string this[string parameter]
    {
        get
        {
            // Reading a key that was never set throws KeyNotFoundException, so om_event_type must
            // be set before Send or IsFiltered.
            return m_parameters[parameter];
        }
        set
        {
            m_parameters[parameter] = value;
        }
    }

    /// <summary>
    /// Concatenates each key and value in sorted order, adds a fixed suffix, and hashes the result
    /// with MD5 into 32 lowercase hex characters. For {a:1, b:2} the hashed text is a1b2 followed
    /// by the suffix.
    /// </summary>
    private static string GenerateSignature(SortedDictionary<string, string> parameters)
    {
        var sb = new StringBuilder();
        foreach (var key in parameters.Keys)
        {
            sb.Append(key + parameters[key]);
        }
        sb.Append("omniata");

        var inputBytes = Encoding.UTF8.GetBytes(sb.ToString());
        var hash = MD5.ComputeHash(inputBytes);

        var stringBuilder = new StringBuilder();
        foreach (var b in hash)
        {
            stringBuilder.Append(b.ToString("x2"));
        }
        return stringBuilder.ToString();
    }

    public string GetSaveObject()
    {
        return JsonWriter.Serialize(m_parameters);
    }

    public bool IsFiltered()
    {
        if (Main.gameConfig != null && Main.gameConfig.analyticsFilterConfigs != null)
        {
            var eventType = this["om_event_type"];

            foreach (var filterConfig in Main.gameConfig.analyticsFilterConfigs)
            {
                if (filterConfig.eventType != eventType)
                    continue;

                // A config matches only when every rule's key is present with exactly that value.
                // A config with no rules matches every event of its type.
                var allMatching = true;
                foreach (var rule in filterConfig.rules)
                {
                    if (m_parameters.ContainsKey(rule.Key) &&
                        m_parameters[rule.Key] == rule.Value)
                    {
                        continue;
                    }
                    allMatching = false;
                    break;
                }

                if (allMatching)
                    return true;
            }
        }

        return false;
    }

    public void LoadObject(string data)
    {
        var loadedParameters = (Dictionary<string, object>)JsonReader.Deserialize(data);

        m_parameters.Clear();

        foreach (var key in loadedParameters.Keys)
        {
            // Every value must be a JSON string, because the cast throws on numbers or other
            // types.
            m_parameters.Add(key, (string)loadedParameters[key]);
        }
    }

    public virtual void RemoveOverride(string key)
    {
        m_overrideParameters.Remove(key);
        if(m_parameters.ContainsKey(key))
            m_parameters.Remove(key);
    }

    public virtual void Send(bool immediate = false)
    {
        SetCoreParameters();

        if (IsFiltered())
        {
            Debug.Log("Filtered " + this["om_event_type"] + " event!");
            return;
        }

        if (immediate)
        {
            Omniata.Instance.SendCallImmediately(this);
        }
        else
        {
            Omniata.Instance.SendCallImmediately(this);
        }
    }

    public void SetCoreParameters()
    {
        // Send runs this before filtering, so filter rules can test these values. Overrides are
        // applied last and may replace any of them, including uid and ts.
        this["api_key"] = Omniata.Instance.Key;
        this["user_code"] = Omniata.Instance.UserCode;

        // grab timestamp
        this["ts"] = Main.GetUnwarpedTimeMilliseconds().ToString();

        // set user Id
        if (Main.GetInstance().player != null && Main.GetInstance().player.id != null)
            this["uid"] = Main.GetInstance().player.id.id.ToString();
        else
            this["uid"] = "-1";

        // add any custom override params
        foreach (var key in m_overrideParameters.Keys)
            this[key] = m_overrideParameters[key];
    }

    public virtual void SetOverride(string key, string value)
    {
        m_overrideParameters[key] = value;
    }

    public override string ToString()
    {
        return ToURLString(AnalyticsEventType.Editor);
    }

    public string ToURLString(AnalyticsEventType type)
    {
        StringBuilder builder;
        switch (type)
        {
            case AnalyticsEventType.Device:
                builder = new StringBuilder(DEVICE_END_POINT);
                break;
            case AnalyticsEventType.Editor:
            default:
                builder = new StringBuilder(EDITOR_END_POINT);
                break;
        }

        // The marker is added before signing, so the signature covers it but not sig itself. Both
        // are removed afterwards, so later calls start from the same set.
        m_parameters["omniata"] = "true";
        m_parameters["sig"] = GenerateSignature(m_parameters);
        foreach (var key in m_parameters.Keys)
        {
            var val = m_parameters[key];
            builder.Append(string.Format("{0}={1}&", key, WWW.EscapeURL(val)));
        }
        // Drops the trailing ampersand; the marker and sig guarantee at least one pair was
        // appended.
        builder.Remove(builder.Length - 1, 1);

        var output = builder.ToString();
        m_parameters.Remove("omniata");
        m_parameters.Remove("sig");

        return output;
    }

    protected virtual string DEVICE_END_POINT
    {
        get
        {
            // Stage shares the live endpoint, and any branch not listed falls back to the dev
            // value the editor uses. Each stored value is Base64-decoded and then passed through
            // Util.DecodeString.
            BuildVersion.BuildBranch buildBranch = Main.GetInstance().buildVersion.Branch;
            switch (buildBranch)
            {
                case BuildVersion.BuildBranch.QA:
                case BuildVersion.BuildBranch.QAADK:
                    return Util.DecodeString(System.Convert.FromBase64String(GlobalVars.QA_ANALYTICS_URL));

                case BuildVersion.BuildBranch.FFBETA:
                    return Util.DecodeString(System.Convert.FromBase64String(GlobalVars.FFBETA_ANALYTICS_URL));

                case BuildVersion.BuildBranch.Live:
                case BuildVersion.BuildBranch.LiveADK:
                case BuildVersion.BuildBranch.LiveAsia:
                case BuildVersion.BuildBranch.LiveADKAsia:
                case BuildVersion.BuildBranch.Stage:
                    return Util.DecodeString(System.Convert.FromBase64String(GlobalVars.LIVE_ANALYTICS_URL));
                default:
                    return Util.DecodeString(System.Convert.FromBase64String(GlobalVars.DEV_ANALYTICS_URL));
            }
        }
    }

    protected virtual string EDITOR_END_POINT
    {
        get
        {
            //On the Editor
            return Util.DecodeString(System.Convert.FromBase64String(GlobalVars.DEV_ANALYTICS_URL));
        }
    }
}
