using Newtonsoft.Json;

namespace EvriRen.Modules.LanraVexnews
{
    // JSON of the values kept in hidden fields and revisions
    public static class JsonHelper
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        // null for an empty text
        public static T Deserialize<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }
    }
}
