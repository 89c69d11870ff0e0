using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;

namespace BrivaVo.Common
{
    /// <summary>
    /// The printer's parameters by key. An object value that arrives in pieces is merged into the
    /// value held; every real change is handed to ParameterChanged as a ChangedParameterModel.
    /// </summary>
    public class PrinterParameter
    {
        private readonly ConcurrentDictionary<string, JToken> values = new();

        /// <summary>
        /// Called with {key, value, changeDatetime} after a value changed.
        /// </summary>
        public event Action<JObject>? ParameterChanged;

        /// <summary>
        /// Takes {key, value} or a serialized ChangedParameterModel.
        /// </summary>
        public void SetParameter(JObject json)
        {
            if (json["key"]?.Type != JTokenType.String || json["key"]!.ToString() is not { Length: > 0 } key)
            {
                return;
            }
            JToken value = json["value"]?.DeepClone() ?? JValue.CreateNull();
            bool changed = true;
            values.AddOrUpdate(key, value, (_, old) =>
            {
                if (old is JObject merged && value is JObject piece)
                {
                    merged = (JObject)merged.DeepClone();
                    merged.Merge(piece);
                    value = merged;
                }
                changed = !JToken.DeepEquals(old, value);
                return value;
            });
            if (changed)
            {
                ParameterChanged?.Invoke(new JObject
                {
                    ["key"] = key,
                    ["value"] = value.DeepClone(),
                    ["changeDatetime"] = json["changeDatetime"] ?? new JValue(DateTimeOffset.Now),
                });
            }
        }

        /// <summary>
        /// The value held for key: a plain value, or a JObject/JArray; null when unknown.
        /// </summary>
        public object? GetParameter(string key)
        {
            if (!values.TryGetValue(key, out var token))
            {
                return null;
            }
            return token is JValue plain ? plain.Value : token.DeepClone();
        }

        /// <summary>
        /// Starts again with no values.
        /// </summary>
        public void Initialize()
        {
            values.Clear();
        }

        /// <summary>
        /// Every parameter as one JSON object of key and value.
        /// </summary>
        public string GetParameterJsonString()
        {
            var all = new JObject();
            foreach (var pair in values.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                all[pair.Key] = pair.Value.DeepClone();
            }
            return all.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
