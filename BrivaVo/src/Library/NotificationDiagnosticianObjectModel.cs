/*
 * Serialisable key/value model for a notification diagnostician request. It pairs an operation key
 * with a JSON value that starts as an empty object rather than null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrivaVo.Library
{
    /// <summary>
    /// デバイスNotificationDiagnostician.
    /// </summary>
    [JsonObject("notificationdiagnosticianobjectmodel")]
    class NotificationDiagnosticianObjectModel
    {
        /// <summary>
        /// INVALID is 0, the enum default, so a parsed object without a "key" property ends up as
        /// INVALID.
        /// </summary>
        public enum NOTIFICATION_DIAGNOSTICIAN_KEYS
        {
            /// <summary>
            /// Invalid
            /// </summary>
            INVALID = 0,
            /// <summary>
            /// Notificationの呼び出し要求
            /// </summary>
            NOTIFICATIONINVOKE,
            /// <summary>
            /// 設定変更
            /// </summary>
            CHANGE_SETTINGS,
        }

        [JsonProperty("key")]
        public NOTIFICATION_DIAGNOSTICIAN_KEYS Key { get; set; }
        [JsonProperty("value")]
        public JObject Value { get; set; } = new JObject();
    }

}
