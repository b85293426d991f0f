/*
 * Collects a blob's metadata in a string-keyed map and serializes it to JSON. The Data payload is
 * held in a separate field, so GetBlobPropertiesJSON never includes it. StaticInit sets the shared
 * version and mobile flag that each new instance copies. Instances built before StaticInit runs
 * therefore get version 0 and ismobile false. Every typed property reads or writes one key of the
 * map.
 */
using JsonFx.Json;
using System.Collections.Generic;

public class BlobDesc
{
    private string m_data;

    private Dictionary<string, object> m_props;

    private static int m_dataVersion;

    private static bool m_isMobile;

    /// <summary>
    /// Every key is seeded here so that the property getters' unboxing casts always find a value of
    /// the expected type, such as -1 for blobkey.
    /// </summary>
    public BlobDesc()
    {
        this.m_props = new Dictionary<string, object>();
        this.m_props["playerid"] = 0;
        this.m_props["playername"] = string.Empty;
        this.m_props["blobtype"] = string.Empty;
        this.m_props["blobkey"] = -1;
        this.m_props["blobversion"] = m_dataVersion;
        this.m_props["ismobile"] = m_isMobile;
        this.m_props["groupnaming"] = false;
    }

    public string GetBlobPropertiesJSON()
    {
        return JsonWriter.Serialize(this.m_props);
    }

    /// <summary>
    /// Affects only instances built after this call; existing ones keep their copied values.
    /// </summary>
    public static void StaticInit(int dataVersion)
    {
        m_dataVersion = dataVersion;
        m_isMobile = Util.IsMobileDevice();
    }

    public int BlobKey
    {
        get
        {
            return (int) this.m_props["blobkey"];
        }
        set
        {
            this.m_props["blobkey"] = value;
        }
    }

    public string BlobType
    {
        get
        {
            return (string) this.m_props["blobtype"];
        }
        set
        {
            this.m_props["blobtype"] = value;
        }
    }

    public int BlobVersion
    {
        get
        {
            return (int) this.m_props["blobversion"];
        }
        set
        {
            this.m_props["blobversion"] = value;
        }
    }

    /// <summary>
    /// Kept out of m_props, so it is never part of the JSON.
    /// </summary>
    public string Data
    {
        get
        {
            return this.m_data;
        }
        set
        {
            this.m_data = value;
        }
    }

    public bool IsMobile
    {
        get
        {
            return (bool) this.m_props["ismobile"];
        }
        set
        {
            this.m_props["ismobile"] = value;
        }
    }

    public int PlayerId
    {
        get
        {
            return (int) this.m_props["playerid"];
        }
        set
        {
            this.m_props["playerid"] = value;
        }
    }

    public string PlayerName
    {
        get
        {
            return (string) this.m_props["playername"];
        }
        set
        {
            this.m_props["playername"] = value;
        }
    }

    public bool UseGroupNamingScheme
    {
        get
        {
            return (bool) this.m_props["groupnaming"];
        }
        set
        {
            this.m_props["groupnaming"] = value;
        }
    }
}
