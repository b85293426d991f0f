// Stand-in for JsonFx 1.x JsonFx.Json.JsonWriter: writes dictionaries, lists, arrays, numbers, strings, enums (by name) and objects (public fields and read-write properties) as JSON.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace JsonFx.Json
{
    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, object value)
        {
            if (value == null || value is DBNull)
            {
                sb.Append("null");
            }
            else if (value is string || value is char || value is Guid)
            {
                WriteString(sb, value.ToString());
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is Enum)
            {
                WriteString(sb, value.ToString());
            }
            else if (value is float || value is double)
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (double.IsNaN(d) || double.IsInfinity(d))
                {
                    sb.Append("null");
                }
                else
                {
                    sb.Append(value is float ? ((float)value).ToString("R", CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture));
                }
            }
            else if (value is IConvertible && value.GetType().IsPrimitive || value is decimal)
            {
                sb.Append(((IConvertible)value).ToString(CultureInfo.InvariantCulture));
            }
            else if (value is DateTime)
            {
                WriteString(sb, ((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
            }
            else if (value is IDictionary)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    WriteString(sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    sb.Append(':');
                    Write(sb, entry.Value);
                }
                sb.Append('}');
            }
            else if (value is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    Write(sb, item);
                }
                sb.Append(']');
            }
            else
            {
                WriteObject(sb, value);
            }
        }

        private static void WriteObject(StringBuilder sb, object value)
        {
            sb.Append('{');
            bool first = true;
            // Every public instance field and every read-write property without indexers is
            // written under its declared name, in GetMembers order. JsonFx itself skips members
            // marked with its JsonIgnore attribute and renames members marked with JsonName, but
            // this stub ignores both attributes.
            foreach (MemberInfo member in value.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                FieldInfo field = member as FieldInfo;
                PropertyInfo property = member as PropertyInfo;
                object memberValue;
                if (field != null)
                {
                    memberValue = field.GetValue(value);
                }
                else if (property != null && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    memberValue = property.GetValue(value, null);
                }
                else
                {
                    continue;
                }
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                WriteString(sb, member.Name);
                sb.Append(':');
                Write(sb, memberValue);
            }
            sb.Append('}');
        }

        private static void WriteString(StringBuilder sb, string text)
        {
            sb.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
