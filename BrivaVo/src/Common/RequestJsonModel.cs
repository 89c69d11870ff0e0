using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrivaVo.Common
{
    /// <summary>
    /// A request to a printer model: which handler (Key) and what to do (Value).
    /// </summary>
    public class RequestJsonModel
    {
        /// <summary>
        /// Handlers of a request. The senders' names are aliases of the handler they reach.
        /// </summary>
        public enum REQUEST_KEYS
        {
            SYSTEM = 0,
            COMMAND,
            D2CSTATUS,
            NOTIFICATION,

            OPERATION = SYSTEM,
            SYSTEM_PARAMETER = SYSTEM,
            Command = COMMAND,
            COMMAND_PARAMETER = COMMAND,
            UI_COMMAND = COMMAND,
            UI_SERVICE = COMMAND,
            KEY_SND_COMMAND = COMMAND,
            ATTACHMENT = COMMAND,
            D2C_DIAGNOSTICIAN_PARAMETER = D2CSTATUS,
            NOTIFICATION_DIAGNOSTICIAN_PARAMETER = NOTIFICATION,
        }

        [JsonProperty("key", Required = Required.Always)]
        public REQUEST_KEYS Key { get; set; }

        [JsonProperty("value", Required = Required.Always)]
        public JObject Value { get; set; } = new JObject();
    }
}
