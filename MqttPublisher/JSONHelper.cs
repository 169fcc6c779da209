/*
 * JSON for every message and stored setting, with System.Text.Json (the models carry its
 * attributes). Property names are kept as declared; bad JSON throws JsonException.
 */
using System.Text.Json;

namespace MqttPublisher
{
    public static class JSONHelper
    {
        public static string SerializeDtoToJSON(object dto)
        {
            return JsonSerializer.Serialize(dto, dto?.GetType() ?? typeof(object));
        }

        public static T DeSerializeDtoToJSON<T>(this string json)
        {
            return JsonSerializer.Deserialize<T>(json);
        }
    }
}
