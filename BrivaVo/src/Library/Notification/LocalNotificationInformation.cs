/*
 * Defines the JSON payloads for local notifications, serialized with Newtonsoft.Json.
 * NotifyInvokeModel pairs a key with a free-form JObject. The other two models share machineid and
 * type fields and carry a fixed notify_type, 1 or 2, so a receiver can tell them apart. Their
 * constructors replace null id and numeric arguments with -1 and a null machine id with an empty
 * string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace BrivaVo.Library.Notification
{
    [JsonObject("notifyinvokemodel")]
    internal class NotifyInvokeModel
    {
        [JsonProperty("key")]
        public NOTIFY_INVOKE_KEY Key { get; set; }
        /// <summary>
        /// Starts as an empty JObject, so serializing without assigning it writes {} rather than
        /// null.
        /// </summary>
        [JsonProperty("value")]
        public JObject Value { get; set; } = new JObject();
    }

    [JsonObject("notifyuistatemodel")]
    internal class NotifyUIStateModel
    {
        /// <summary>
        /// Fixed at 1 to mark a UI-state notification, while NotifyNotifyIDModel uses 2.
        /// </summary>
        [JsonProperty("notify_type")]
        public readonly int notify_type = 1;
        [JsonProperty("machineid")]
        public string machineid = string.Empty;
        [JsonProperty("uistate")]
        public long uistate = -1;
        [JsonProperty("uidetail")]
        public long uidetail = -1;
        /// <summary>
        /// A null value is sent as -1.
        /// </summary>
        [JsonProperty("uisequence")]
        public long uisequence = -1;
        /// <summary>
        /// No constructor sets this, so it stays empty unless assigned after construction.
        /// </summary>
        [JsonProperty("type")]
        public string type = string.Empty;

        public NotifyUIStateModel(string _machineid, long? _uistate, long? _uidetail, long? _uisequence)
        {
            // A null machine id is serialized as "" rather than null.
            machineid = _machineid ?? string.Empty;
            uistate = _uistate ?? -1;
            uidetail = _uidetail ?? -1;
            uisequence = _uisequence ?? -1;
        }
    }

    [JsonObject("notifyidmodel")]
    internal class NotifyNotifyIDModel
    {
        [JsonProperty("notify_type")]
        public readonly int notify_type = 2;
        [JsonProperty("machineid")]
        public string machineid = string.Empty;
        [JsonProperty("id")]
        public int id = -1;

        /// <summary>
        /// The params constructor replaces an explicit null with this empty array.
        /// </summary>
        [JsonProperty("args")]
        public string[] args = Array.Empty<string>();
        [JsonProperty("type")]
        public string type = string.Empty;

        public NotifyNotifyIDModel(string _machineid, int? _notifyid, string type, params string[] _args)
        {
            machineid = _machineid ?? string.Empty;
            id = _notifyid ?? -1;
            args = _args ?? Array.Empty<string>();
            // Stored as given, so a null type serializes as null, unlike machineid.
            this.type = type;
        }
        /// <summary>
        /// This overload leaves args as an empty array.
        /// </summary>
        public NotifyNotifyIDModel(string _machineid, int? _notifyid, string type)
        {
            machineid = _machineid ?? string.Empty;
            // For example, passing null here serializes as "id": -1.
            id = _notifyid ?? -1;
            this.type = type;
        }
    }
}
