// Stand-in for JsonFx (JsonFx.Json): JSON reading, plain; hands on to System.Text.Json.
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true
        };

        // Invalid JSON throws a JsonException.
        public static T Deserialize<T>(string value)
        {
            return JsonSerializer.Deserialize<T>(value, Options);
        }
    }
}
