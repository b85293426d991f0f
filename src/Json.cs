/// <summary>
/// Reads JSON text into a typed object.
/// </summary>
public static class Json
{
    public static T ToObject<T>(string json)
    {
        return JsonFx.Json.JsonReader.Deserialize<T>(json);
    }
}
