// Stands in for the JsonFx JSON library: hands on to System.Text.Json with public fields included.
using System.Text.Json;

namespace JsonFx.Json
{
    public static class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), JsonReader.Options);
        }
    }

    public static class JsonReader
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Empty or invalid text gives default(T).</summary>
        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return default(T);
            try { return JsonSerializer.Deserialize<T>(value, Options); }
            catch (JsonException) { return default(T); }
        }
    }
}
