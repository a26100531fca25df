using Newtonsoft.Json;

namespace Gravity
{
    /// <summary>
    /// JSON text of any object and back, through Newtonsoft.Json.
    /// </summary>
    public static class JsonExtensions
    {
        public static string ToJson(this object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T FromJson<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
