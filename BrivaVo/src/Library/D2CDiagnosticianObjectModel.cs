/*
 * Serialisable key/value model for a D2C diagnostician request: an operation key plus a JSON value
 * that starts as an empty object rather than null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrivaVo.Library
{
    /// <summary>
    /// デバイスDiagnostician.
    /// </summary>
    [JsonObject("d2cdiagnosticianobjectmodel")]
    class D2CDiagnosticianObjectModel
    {
        /// <summary>
        /// INVALID is 0, the enum default, so a parsed object with no "key" carries INVALID.
        /// </summary>
        public enum D2CDIAGNOSTICIAN
        {
            /// <summary>
            /// Invalid
            /// </summary>
            INVALID = 0,
            /// <summary>
            /// D2C呼び出し
            /// </summary>
            D2CINVOKE,
            /// <summary>
            /// 設定変更
            /// </summary>
            CHANGE_SETTINGS,
        }

        [JsonProperty("key")]
        public D2CDIAGNOSTICIAN Key { get; set; }
        [JsonProperty("value")]
        public JObject Value { get; set; } = new JObject();
    }
}
