/*
 * One parameter change serialized under the JSON names key, value and changeDatetime, the shape
 * that PrinterParameter.SetParameter takes and ParameterChanged sends.
 */
using Newtonsoft.Json;

namespace BrivaVo.Common
{
    /// <summary>
    /// One changed printer parameter.
    /// </summary>
    public class ChangedParameterModel
    {
        [JsonProperty("key")]
        public string Key { get; set; } = "";

        [JsonProperty("value")]
        public object? Value { get; set; }

        [JsonProperty("changeDatetime")]
        public DateTimeOffset ChangeDatetime { get; set; }
    }
}
