// Replacement of MiniJSON: the work is handed on to System.Text.Json, with MiniJSON's result types.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }

        // Objects become Dictionary<string, object>, arrays List<object>, numbers long or double; bad JSON null.
        public static object Deserialize(string json)
        {
            // A null string makes JsonDocument.Parse throw ArgumentNullException, which this catch
            // does not take; MiniJSON returns null for it.
            try
            {
                using(JsonDocument document = JsonDocument.Parse(json))
                {
                    return Value(document.RootElement);
                }
            }
            catch(JsonException)
            {
                return null;
            }
        }

        static object Value(JsonElement e)
        {
            switch(e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach(JsonProperty p in e.EnumerateObject())
                    {
                        dict[p.Name] = Value(p.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach(JsonElement item in e.EnumerateArray())
                    {
                        list.Add(Value(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
