using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrivaVo.Common.Utility
{
    /// <summary>
    /// JSON conversions that never throw: a value that does not convert gives null (or default).
    /// </summary>
    public static class JsonParser
    {
        /// <summary>
        /// token as T; null/default when it is missing or does not fit T (also on overflow).
        /// </summary>
        public static T? ToObject<T>(JToken? token)
        {
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
            {
                return default;
            }
            try
            {
                return token.ToObject<T>();
            }
            catch (Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Any object (a JSON text is parsed first) as T; null/default when it does not convert.
        /// </summary>
        public static T? FromObject<T>(this object? obj)
        {
            if (obj == null)
            {
                return default;
            }
            try
            {
                JToken token = obj as JToken ?? (obj is string text ? ParseOrText(text) : JToken.FromObject(obj));
                return ToObject<T>(token);
            }
            catch (Exception)
            {
                return default;
            }
        }

        public static JObject? FromObject(object? obj)
        {
            return FromObject<JObject>(obj);
        }

        /// <summary>
        /// Parses a JSON text. With keepDateText, date texts stay strings as they were sent.
        /// </summary>
        public static T? DeserializeObject<T>(string json, bool keepDateText)
        {
            try
            {
                var settings = new JsonSerializerSettings();
                if (keepDateText)
                {
                    settings.DateParseHandling = DateParseHandling.None;
                }
                return JsonConvert.DeserializeObject<T>(json, settings);
            }
            catch (Exception)
            {
                return default;
            }
        }

        private static JToken ParseOrText(string text)
        {
            try
            {
                return JToken.Parse(text);
            }
            catch (JsonException)
            {
                return new JValue(text);
            }
        }
    }
}
