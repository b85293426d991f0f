/*
 * Stores string-keyed values for database queries: Add inserts or overwrites, and Get, HasKey and
 * HasKeyOfType read them back. For types outside bool, uint, int, float, string and DateTime, Add
 * only logs a warning and still stores the value. ToJSON returns a shallow copy of the map, and
 * QueryTxn only carries a query string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QueryData 
{
    public Dictionary<string, object> m_data;

    public QueryData()
    {
        m_data = new Dictionary<string, object>();
    }

    public void Add<T>(string key, T val)
    {
        TypeCode typeCode = System.Type.GetTypeCode(typeof(T));
        if (typeCode != TypeCode.Boolean && typeCode != TypeCode.UInt32 && typeCode != TypeCode.Int32 && typeCode != TypeCode.Single && typeCode != TypeCode.String && typeCode != TypeCode.DateTime)
        {
            DBG.Log("Invalid type in database object", DBG.LogSeverity.WARN, DBG.Category.Server);
        }

        if (HasKey(key) == false)
        {
            m_data.Add(key, val);
        }
        else
        {
            m_data[key] = val;
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a missing key, and InvalidCastException when the boxed type
    /// differs from T. For example, a stored int read as Get&lt;uint&gt; fails.
    /// </summary>
    public T Get<T>(string key)
    { 
        object val = m_data[key];
        return (T)val;
    }

    public bool HasKey(string key)
    {
        return m_data.ContainsKey(key);
    }

    public bool HasKeyOfType(string key, System.Type typeToCheck)
    {
        if (!HasKey(key))
        {
            return false;
        }

        System.Type dataType = m_data[key].GetType();

        return (dataType == typeToCheck);
    }

    public int NumKeys()
    {
        return m_data.Count;
    }

    public object ToJSON()
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        foreach (KeyValuePair<string, object> val in m_data){
            json[val.Key] = val.Value;
        }
        return json;
    }
}


public class QueryTxn {
    public string query;

    public QueryTxn(string query){
        this.query = query;
    }
}
