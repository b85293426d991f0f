// Stand-in for MiniJSON's Json.Serialize: writes the value as JSON through the JsonFx stand-in's writer.
namespace MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonFx.Json.JsonWriter.Serialize(obj);
        }
    }
}
