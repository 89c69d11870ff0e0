/*
 * Mirrors a device's UI parameters from its numbered status broadcasts and tracks outgoing UI
 * command requests. Interpreted commands enter through ProcessInterpretedCommand. A deviceid
 * message checks the reported model and serial against MachineID, and uicommand notify, ack and
 * nack messages are split into key/value dictionaries for the notify, ack and nack handlers. A
 * loop started by SyncCommand walks SyncStatus through states 0 to 4: it polls the last index,
 * fetches missed broadcasts backwards, replays the queue in index order, or reloads every
 * parameter. Requests are recorded in operatingList and their callers in
 * processingExternalRequestList; acks, nacks and the once-a-second resend loop started by
 * Initialize remove them again and call the callers back.
 */
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System.Text.RegularExpressions;
using BrivaVo.Library.Utility;
using System.Collections.Concurrent;
using BrivaVo.Common.Interface;

namespace BrivaVo.Library
{
    /// <summary>
    /// Keeps the device's UI parameters in step with its numbered status broadcasts, and tracks
    /// outgoing UI command requests until they are acked, nacked or time out.
    /// </summary>
    public abstract class UICommandModel : EthernetModel
    {
        /// <summary>
        /// The same queue function handed to the base class, kept here so the request methods can
        /// queue generated socket commands directly. A false return is treated as a send that could
        /// not be queued, and the caller is failed or the operation is left untracked.
        /// </summary>
        private readonly Func<SocketCommand, bool> enqueue;
        /// <summary>
        /// Starts true, so uicommand traffic is processed before any deviceid message arrives. Only
        /// a deviceid message with a non-empty MDL and SN that does not match MachineID sets it
        /// false, and only a matching one sets it back.
        /// </summary>
        private bool IsMatchMachineid = true;
        /// <summary>
        /// Set true by any deviceid message that carries a params array and false by one that does
        /// not. RequestCommandParameter needs it true before it sends any UI command.
        /// </summary>
        protected bool IsDeviceIDConnected;
        /// <summary>
        /// True only while the last MODE entry seen in a deviceid message was exactly the text
        /// APPLICATION. A deviceid message without a MODE entry leaves it unchanged.
        /// </summary>
        protected bool IsDeviceIDApplicationMode;
        /// <summary>
        /// Out-of-order broadcasts keyed by broadcast index, held until they can be applied in
        /// order.
        /// </summary>
        private readonly ConcurrentDictionary<UInt32, NotifyUICommandClass> NotifyUICommandList = new();
        /// <summary>
        /// Pending UI command requests keyed by operation name. The time is used for resending
        /// after 30 seconds.
        /// </summary>
        protected readonly ConcurrentDictionary<string, OperatingRequest> operatingList = new();

        /// <summary>
        /// Pairs the time a request counts from with the body that was sent, so
        /// RequeryLostUICommand can resend the same body under the same key. The time can lie
        /// slightly in the future, because every sender adds a 50 ms stagger per pending entry.
        /// </summary>
        public class OperatingRequest
        {
            public DateTimeOffset RequestTime { get; private set; }
            public JObject RequestValue { get; private set; }

            public OperatingRequest(DateTimeOffset time, JObject value)
            {
                this.RequestTime = time;
                this.RequestValue = value;
            }
        }

        /// <summary>
        /// Callers waiting on one or more operations. Every read and write of this list in this
        /// class takes a lock on the list itself, and an entry leaves the list once its callback
        /// has been invoked.
        /// </summary>
        protected readonly List<ExternalRequest> processingExternalRequestList = new();
        /// <summary>
        /// One waiting caller. requestOperationList holds the operation names not yet acked, and
        /// operationCallback is invoked once: with success when acks empty the list, or with
        /// failure on a nack, a resend that could not be queued, a timed-out SET or REQ operation,
        /// or a request that could not be sent at all.
        /// </summary>
        public class ExternalRequest
        {
            public Action<bool, JObject?>? operationCallback = null;
            public readonly List<string> requestOperationList = new();
        }


        private Log? _log = null;


        /// <summary>
        /// A queued broadcast's parameters together with its arrival time. State 3 reuses the time
        /// as ChangeDatetime, so replayed changes carry the time the broadcast arrived rather than
        /// the time of the replay.
        /// </summary>
        private class NotifyUICommandClass
        {
            public NotifyUICommandClass(Dictionary<string, object> value, DateTimeOffset arrivalTime)
            {
                this.Parameter = value;
                this.ArraivalTime = arrivalTime;
            }
            public Dictionary<string, object> Parameter { get; }

            public DateTimeOffset ArraivalTime { get; }
        }

        /// <summary>
        /// Parameter key under which the last index applied in order is stored; Initialize reads it
        /// back so the next start can compare it with the device's index.
        /// </summary>
        private const string SYNCHRONIZED_BROADCAST_INDEX_TITLE = "SYNCHRONIZED_BROADCAST_INDEX";

        /// <summary>
        /// Adds the common UI command interpreter and generator to CommandInterpreterList and
        /// CommandGeneratorList, so uicommand traffic is decoded by the interpreter and UI_COMMAND
        /// requests are built by the generator.
        /// </summary>
        public UICommandModel(string machineID,Func<SocketCommand, bool> enqueue, ILocalResourceAccessor accessor, Func<JObject, Task<bool>> notificationFunc, Func<JObject, Task<JObject?>> d2cInvokeFunc) : base(machineID, enqueue, accessor, notificationFunc, d2cInvokeFunc)
        {
            this.enqueue = enqueue;
            this.CommandInterpreterList.Add(new CommonUICommandInterpreter());
            this.CommandGeneratorList.Add(new CommonUICommandGenerator());
        }

        /// <summary>
        /// Operation names that GetAllParameter sends, one request per name.
        /// GetGeneratedOperations(false, ...) is one way to produce such a list.
        /// </summary>
        protected abstract List<string> GetAllUIParamList();
        /// <summary>
        /// Operation names that GetAllHistoryParameter sends, one request per name, in the same way
        /// as GetAllUIParamList.
        /// </summary>
        protected abstract List<string> GetAllUIHistoryParamList();

        /// <summary>
        /// The GET operations of the common set and of the given family enums that this model's
        /// generators can build as they are named. history picks the common counter block
        /// (GET_SCAN_MOTOR_DISTANCE_COMMAND .. GET_UNPRINTABLE_TEMPERATURE_ALERT_COUNT_COMMAND),
        /// otherwise the other common GETs and the families' GETs.
        /// </summary>
        protected List<string> GetGeneratedOperations(bool history, params Type[] familyEnums)
        {
            // The counter block is chosen by enum value range, so every member whose value lies
            // between the two bounds is included, whatever its name.
            var counters = Enum.GetValues<OperationCommonEnum>()
                .Where(op => OperationCommonEnum.GET_SCAN_MOTOR_DISTANCE_COMMAND <= op && op <= OperationCommonEnum.GET_UNPRINTABLE_TEMPERATURE_ALERT_COUNT_COMMAND)
                .Select(op => $"{op}").ToList();
            // For history the counter block alone is used. Otherwise the counter names are removed
            // from the common names only, and all family enum names are appended afterwards, so a
            // family name equal to a counter name is still kept.
            var names = history ? counters : Enum.GetNames<OperationCommonEnum>().Except(counters).Concat(familyEnums.SelectMany(Enum.GetNames));
            // Each GET_ name is kept only when building a UI_COMMAND with it as the key yields a
            // socket command whose protcol is not empty, which tests whether some registered
            // generator accepts the name. Distinct drops names that occur in more than one enum.
            return names.Where(name => name.StartsWith("GET_")).Distinct().Where(name =>
                GenerateSocketCommand(JsonParser.FromObject<JObject>(new CommandObjectModel
                {
                    Key = CommandObjectModel.COMMAND_OPERATION_KEYS.UI_COMMAND,
                    Value = new JObject { { "key", name } },
                }) ?? new JObject()).protcol != string.Empty).ToList();
        }

        protected override void ProcessInterpretedCommand(JObject interpretedCommand)
        {
            // A missing format becomes the empty string, which matches no case, so such commands
            // reach only the base class call at the end.
            var format = JsonParser.ToObject<string>(interpretedCommand["format"]) ?? "";
            switch (format)
            {
                case "deviceid":
                    {
                        var param = JsonParser.ToObject<JArray>(interpretedCommand["params"]);
                        var time = JsonParser.ToObject<DateTimeOffset?>(interpretedCommand["time"]) ?? DateTimeOffset.Now;
                        if (param != null)
                        {
                            // Any deviceid message with a params array counts as connected, even
                            // one that holds no recognised keys.
                            this.IsDeviceIDConnected = true;
                            var mdlValue = "";
                            var snValue = "";
                            // Later entries of the same key overwrite earlier ones, and SN and SID
                            // fill the same variable, so whichever of the two comes last is the
                            // serial used.
                            foreach (var property in param)
                            {
                                if (property is JObject jObject && jObject != null)
                                {
                                    // Keys are compared with the enum member names as text, so the
                                    // device must send the exact member name.
                                    var key = jObject["key"]?.ToString();
                                    if (key == $"{ParameterDeviceIDEnum.MODE}")
                                    {
                                        // Any MODE value other than the exact text APPLICATION,
                                        // including a missing value, clears application mode and
                                        // so blocks UI commands.
                                        this.IsDeviceIDApplicationMode = JsonParser.ToObject<string>(jObject["value"]) == "APPLICATION";
                                    }
                                    else if (key == $"{ParameterDeviceIDEnum.MDL}")
                                    {
                                        mdlValue = jObject["value"]?.ToString() ?? string.Empty;
                                    }
                                    else if (key == $"{ParameterDeviceIDEnum.SN}" || key == $"{ParameterDeviceIDEnum.SID}")
                                    {
                                        snValue = jObject["value"]?.ToString() ?? string.Empty;
                                    }
                                }
                            }
                            // When MDL or SN/SID is missing or empty, the identity is not checked,
                            // and the match flag and connection status keep their previous values.
                            if (!string.IsNullOrEmpty(mdlValue) && !string.IsNullOrEmpty(snValue))
                            {
                                // The identity matches only when "MDL_SN" equals MachineID
                                // exactly.
                                if (mdlValue + "_" + snValue == this.MachineID)
                                {
                                    // With MDL "A1" and SN "77", MachineID "A1_77" matches and the
                                    // connection is marked Connected. A match also lifts an
                                    // earlier mismatch block on uicommand traffic.
                                    IsMatchMachineid = true;
                                    ConnectionStatus = PrinterConnectStatusEnum.Connected;
                                }
                                else
                                {
                                    // On a mismatch the connection is marked not open and the
                                    // address is zeroed, and all later uicommand traffic is
                                    // ignored until a matching identity arrives.
                                    IsMatchMachineid = false;
                                    ConnectionStatus = PrinterConnectStatusEnum.NotOpen;
                                    // The zero address replaces the current one through SetPort. A
                                    // later broadcast carrying IP_ADDRESS cannot restore it while
                                    // the mismatch flag is set, because the notify handler is only
                                    // reached from the uicommand branch, which is skipped.
                                    this.SetPort(new IPAddress(new byte[4] { 0x00, 0x00, 0x00, 0x00 }));
                                    DisplayStatus = PrinterDisplayStatusEnum.Initialize;
                                }
                            }
                        }
                        else
                        {
                            // A deviceid message without a params array marks the device as not
                            // connected, which makes RequestCommandParameter refuse UI commands
                            // with FAILURE_NOT_READY.
                            this.IsDeviceIDConnected = false;
                        }
                    }
                    break;
                case "uicommand":
                    // With a mismatched identity the uicommand is dropped here, but it still
                    // reaches the base class call below.
                    if (!IsMatchMachineid)
                        break;
                    {
                        var type = JsonParser.ToObject<string>(interpretedCommand["type"]);
                        var param = JsonParser.ToObject<JArray>(interpretedCommand["params"]);
                        var time = JsonParser.ToObject<DateTimeOffset?>(interpretedCommand["time"]) ?? DateTimeOffset.Now;
                        // A missing type or params, or a type other than notify, ack and nack,
                        // falls through without effect here.
                        if (type != null && param != null)
                        {
                            switch (type)
                            {
                                case "notify":
                                    {
                                        // Each key maps either to a List<JObject> or to the raw
                                        // JToken; the handlers downstream tell the two apart with
                                        // a type test.
                                        var value = new Dictionary<string, object>();
                                        foreach (var property in param)
                                        {
                                            if (property is JObject jObject && jObject != null)
                                            {
                                                var key = JsonParser.ToObject<string>(jObject["key"]);
                                                if (key != null)
                                                {
                                                    // For example params [{key:A,value:{x:1}},
                                                    // {key:A,value:{x:2}}, {key:B,value:5},
                                                    // {key:B,value:6}] give A mapped to a list of two
                                                    // objects and B mapped to 5.
                                                    if (jObject["value"] is JObject val)
                                                    {
                                                        // Several entries with the same key and object
                                                        // values are collected into a list. For a repeated
                                                        // key with a plain value, only the first one is
                                                        // kept.
                                                        if (value.ContainsKey(key) && value[key] is List<JObject> valueList)
                                                        {
                                                            valueList.Add(val);
                                                        }
                                                        else
                                                        {
                                                            var newValuesList = new List<JObject> { val };
                                                            value.Add(key, newValuesList);
                                                        }
                                                    }
                                                    else if (!value.ContainsKey(key))
                                                    { 
                                                        value.Add(key, jObject["value"]);
                                                    }
                                                }
                                            }
                                        }
                                        // The broadcast's own time is passed, or the current time
                                        // when the message carried none.
                                        ProcessInterpreterUICommandNotify(value, time);
                                        break;
                                    }
                                case "ack":
                                    {
                                        // Built exactly as for notify, so object values per key
                                        // become a list and a plain value keeps its first
                                        // occurrence.
                                        var value = new Dictionary<string, object>();
                                        foreach (var property in param)
                                        {
                                            if (property is JObject jObject && jObject != null)
                                            {
                                                var key = JsonParser.ToObject<string>(jObject["key"]);
                                                if (key != null)
                                                {
                                                    if (jObject["value"] is JObject val)
                                                    {
                                                        if (value.ContainsKey(key) && value[key] is List<JObject> valueList)
                                                        {
                                                            valueList.Add(val);
                                                        }
                                                        else
                                                        {
                                                            var newValuesList = new List<JObject> { val };
                                                            value.Add(key, newValuesList);
                                                        }
                                                    }
                                                    else if (!value.ContainsKey(key))
                                                    {
                                                        value.Add(key, jObject["value"]);
                                                    }
                                                }
                                            }
                                        }
                                        // An ack without an operation name skips the pending-list
                                        // and broadcast handling and only has its parameters
                                        // applied.
                                        if (JsonParser.ToObject<string>(interpretedCommand["operation"]) is { } operation)
                                        {
                                            ProcessInterpreterUICommandAckOperation(operation, value, time, out var bEnd);
                                            // When the ack's broadcasts were re-fed, its
                                            // BROADCAST_COMMAND list is not also applied as
                                            // parameters, and the base class does not see this
                                            // command.
                                            if (bEnd)
                                                return;
                                        }
                                        // Every other ack, including GET_LAST_BROADCAST_INDEX and
                                        // ordinary GET replies, has each of its keys applied as a
                                        // parameter stamped with the ack's time.
                                        ProcessInterpreterUICommandAckParameter(value, time);
                                        break;
                                    }
                                case "nack":
                                    {
                                        // Parsed like notify and ack; the nack handler reads only
                                        // nack_reason from it.
                                        var value = new Dictionary<string, object>();
                                        foreach (var property in param)
                                        {
                                            if (property is JObject jObject && jObject != null)
                                            {
                                                var key = JsonParser.ToObject<string>(jObject["key"]);
                                                if (key != null)
                                                {
                                                    if (jObject["value"] is JObject val)
                                                    {
                                                        if (value.ContainsKey(key) && value[key] is List<JObject> valueList)
                                                        {
                                                            valueList.Add(val);
                                                        }
                                                        else
                                                        {
                                                            var newValuesList = new List<JObject> { val };
                                                            value.Add(key, newValuesList);
                                                        }
                                                    }
                                                    else if (!value.ContainsKey(key))
                                                    {
                                                        value.Add(key, jObject["value"]);
                                                    }
                                                }
                                            }
                                        }
                                        if (JsonParser.ToObject<string>(interpretedCommand["operation"]) is { } operation)
                                        {
                                            // A nack without an operation name does nothing here
                                            // and fails no caller.
                                            ProcessInterpreterUICommandNackOperation(operation, value, time);
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                    break;
            }

            // The base class receives every interpreted command after this, apart from acks that
            // returned early above.
            base.ProcessInterpretedCommand(interpretedCommand);
        }

        /// <summary>
        /// Uses the same splitting rule as the inline loops in ProcessInterpretedCommand: object
        /// values are collected per key in a List&lt;JObject&gt;, and any other value is stored as
        /// its JToken with only its first occurrence kept. For example key B with values 5 then 6
        /// gives B mapped to 5.
        /// </summary>
        protected virtual Dictionary<string, object> PickParamDictionary(JArray paramList)
        {
            Dictionary<string, object> value = new();
            foreach (var property in paramList)
            {
                if (property is JObject jObject && jObject != null)
                {
                    // Entries without a key are skipped, as are array items that are not objects.
                    var key = jObject["key"]?.ToObject<string>();
                    if (key != null)
                    {
                        if (jObject["value"] is JObject val)
                        {
                            if (value.ContainsKey(key) && value[key] is List<JObject> valueList)
                            {
                                valueList.Add(val);
                            }
                            else
                            {
                                var newValuesList = new List<JObject>() { val };
                                value.Add(key, newValuesList);
                            }
                        }
                        else if (!value.ContainsKey(key))
                        {
                            value.Add(key, jObject["value"]);
                        }
                    }
                }
            }
            return value;
        }


        /// <summary>
        /// Both indexes start at -2, which no real index can equal, so "never synchronized" can be
        /// told apart. LeatestBroadcastIndex is the highest index seen. SynchronizedBroadcastIndex
        /// is the last index applied in order.
        /// </summary>
        private long LeatestBroadcastIndex = -2;
        /// <summary>
        /// Stays -2 until Initialize restores a stored non-zero value or a GET_LAST_BROADCAST_INDEX
        /// ack sets it. The ack handler chooses state 4 only while it is still -2.
        /// </summary>
        private long SynchronizedBroadcastIndex = -2;
        /// <summary>
        /// Applies a status broadcast, or queues it, depending on SyncStatus. States: 0 waits for
        /// the device's last index, 1 is in step, 2 fetches missed broadcasts, 3 replays the queue
        /// and 4 reloads every parameter.
        /// </summary>
        protected virtual void ProcessInterpreterUICommandNotify(Dictionary<string, object> value, DateTimeOffset arrivalTime)
        {
            // An address update needs both keys in the same broadcast; IP_ADDRESS alone changes no
            // port, though it is still stored as a parameter if the broadcast is applied.
            if (value.ContainsKey("IP_ADDRESS") && value.ContainsKey("SUBNET_MASK"))
            {
                // With no port set, the current address is the empty string, so any valid address
                // in the broadcast differs and is applied.
                string AddressString = GetPort()?.ToString() ?? String.Empty;
                // Each "][" becomes a dot and the remaining brackets are dropped, so a value
                // rendered as [a][b][c][d] becomes a.b.c.d before it is parsed.
                var value_ip_str = (value["IP_ADDRESS"]?.ToString() ?? string.Empty).Replace("][",".").Replace("]","").Replace("[","");
                // The port is reset only when the parsed address differs from the current one, so
                // repeated broadcasts do not reopen the connection.
                if (AddressString != value_ip_str && IPAddress.TryParse(value_ip_str, out var address))
                {
                    // SetPort runs only for text that parses as an address and differs from the
                    // current one; text that does not parse leaves the port unchanged.
                    this.SetPort(address);
                }
            }

            // A broadcast without LAST_BROADCAST_INDEX, or with index 0, is never applied as
            // parameters; at most the address step above takes effect.
            if (value.ContainsKey($"{ParameterCommonEnum.LAST_BROADCAST_INDEX}") && value[$"{ParameterCommonEnum.LAST_BROADCAST_INDEX}"] is JToken token && token != null)
            {
                // Index 0 is not a real broadcast and is ignored entirely.
                var broadcastIndex = Convert.ToUInt32(token);
                if (broadcastIndex != 0)
                {

                    // The index key is removed so it is not applied as an ordinary parameter
                    // below.
                    value.Remove($"{ParameterCommonEnum.LAST_BROADCAST_INDEX}");
                    // bSync decides whether this broadcast's parameters are applied at the end;
                    // queued or dropped broadcasts leave it false.
                    bool bSync = false;
                    // 0xFFFFFFFF is applied directly in every state except 0, without touching the
                    // sequence counters.
                    if (broadcastIndex == 0xFFFFFFFF)
                    {
                        // In state 0 even 0xFFFFFFFF is dropped, because bSync stays false and the
                        // method ends without applying anything.
                        if (this.SyncStatus != 0)
                        {
                            bSync = true;
                        }
                    }
                    else
                    {
                        if (this.SyncStatus == 1)
                        {
                            // Only the next index in sequence is applied straight away, and again
                            // when another command set's interpreter reports the same broadcast.
                            // Any other index means something was missed.
                            if (broadcastIndex == LeatestBroadcastIndex + 1 || broadcastIndex == SynchronizedBroadcastIndex)
                            {
                                // The synchronized index is also stored as a parameter, so
                                // Initialize can restore it on the next start.
                                SynchronizedBroadcastIndex = LeatestBroadcastIndex = broadcastIndex;
                                // With both indexes at 10, index 11 moves both to 11 and stores 11
                                // here, while a repeat of 10 stores 10 again and changes nothing.
                                this.Parameter.SetParameter(JsonParser.FromObject<JObject>(new ChangedParameterModel()
                                {
                                    Key = SYNCHRONIZED_BROADCAST_INDEX_TITLE,
                                    Value = SynchronizedBroadcastIndex
                                }) ?? new JObject());
                                bSync = true;
                            }
                            else
                            {
                                // A broadcast already queued under this index is merged with the
                                // new one before it is queued again.
                                if (NotifyUICommandList.TryGetValue(broadcastIndex, out var oldbroadcast))
                                {
                                    // Keys from the new broadcast win over the stored ones,
                                    // because Concat puts them first and First keeps the earliest
                                    // pair per key. Keys found only in the stored entry are kept.
                                    value = value.Concat(oldbroadcast.Parameter).GroupBy(pair => pair.Key).Select(pairs => pairs.First()).ToDictionary(pair => pair.Key, pair => pair.Value);
                                    // TryRemove with the pair removes the entry only if it still
                                    // holds the instance just read.
                                    NotifyUICommandList.TryRemove(new KeyValuePair<UInt32, NotifyUICommandClass>(broadcastIndex, oldbroadcast));
                                }

                                // Out-of-order broadcasts wait in NotifyUICommandList until state
                                // 3 replays them in index order.
                                var oldclass = new NotifyUICommandClass(value, arrivalTime);
                                NotifyUICommandList.TryAdd(broadcastIndex, oldclass);
                                // The arriving index becomes the newest even when it is lower than
                                // the previous newest, since any out-of-step index lands in this
                                // branch.
                                LeatestBroadcastIndex = broadcastIndex;
                                // Missed broadcasts are fetched backwards from the one just below
                                // the newest. For example, with 10 synchronized and 13 arriving,
                                // 12 is requested first, then 11, and then state 3 replays 11, 12
                                // and 13.
                                RequestBroadcastIndex = (UInt32)(LeatestBroadcastIndex - 1);
                                // SyncTask sees the new state on its next pass and starts the
                                // fetch loop once the state-1 poll task has left its wait.
                                this.SyncStatus = 2;
                            }
                        }
                        else if (this.SyncStatus == 2)
                        {
                            // In state 2, only indexes inside (SynchronizedBroadcastIndex,
                            // LeatestBroadcastIndex] are kept. Fetched broadcasts arrive here too,
                            // and anything outside that range is dropped.
                            if (broadcastIndex <= SynchronizedBroadcastIndex || LeatestBroadcastIndex < broadcastIndex)
                            {
                                // Returning here skips applying, so nothing from a dropped
                                // broadcast is stored as a parameter. With 10 synchronized and 13
                                // newest, 11 to 13 are kept while 9 and 14 are dropped.
                                return;
                            }
                            else
                            { 
                                if (NotifyUICommandList.TryGetValue(broadcastIndex, out var oldbroadcast))
                                {
                                    // Same merge as in state 1: keys from the newer copy win and
                                    // keys found only in the stored copy are kept.
                                    value = value.Concat(oldbroadcast.Parameter).GroupBy(pair => pair.Key).Select(pairs => pairs.First()).ToDictionary(pair => pair.Key, pair => pair.Value);
                                    NotifyUICommandList.TryRemove(new KeyValuePair<UInt32, NotifyUICommandClass>(broadcastIndex, oldbroadcast));
                                }

                                var oldclass = new NotifyUICommandClass(value, arrivalTime);
                                // Entries queued here are applied later by state 3, which walks
                                // upwards from RequestBroadcastIndex + 1.
                                NotifyUICommandList.TryAdd(broadcastIndex, oldclass);
                            }
                        }
                        else
                        {
                            // Broadcasts that arrive in states 0, 3 or 4 are discarded. State 4
                            // reloads everything anyway.
                            return;
                        }
                    }


                    // An applied broadcast writes each key as a parameter change stamped with its
                    // arrival time; a list value produces one change per object, in list order.
                    if (bSync)
                    {
                        //イベント更新通知
                        foreach (var list in value)
                        {
                            if (list.Value is List<JObject> list_jObject)
                            {
                                foreach (var value_jObject in list_jObject)
                                {
                                    var changedValue = new ChangedParameterModel()
                                    {
                                        Key = list.Key,
                                        Value = value_jObject,
                                        ChangeDatetime = arrivalTime
                                    };
                                    this.Parameter.SetParameter(JsonParser.FromObject<JObject>(changedValue) ?? new JObject());
                                }
                            }
                            else
                            {
                                // Plain values are converted from JToken to an ordinary object
                                // before storing, unlike the ack path, which stores the JToken
                                // itself.
                                var changedValue = new ChangedParameterModel()
                                {
                                    Key = list.Key,
                                    Value = JsonParser.ToObject<object>((JToken)list.Value),
                                    ChangeDatetime = arrivalTime
                                };
                                this.Parameter.SetParameter(JsonParser.FromObject<JObject>(changedValue) ?? new JObject());
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Handles an ack for a named operation. The operation leaves the pending list, and each
        /// caller whose operation list becomes empty is told of success. bEnd is set when the ack
        /// carried broadcasts that were re-fed as socket commands, so the caller skips applying its
        /// parameters.
        /// </summary>
        protected void ProcessInterpreterUICommandAckOperation(string operation,Dictionary<string, object> value, DateTimeOffset time, out bool bEnd)
        {
            // An empty operation name skips the pending-list and caller handling, but the
            // broadcast and last-index checks below still run.
            if(operation != "")
            {
                // Removing the entry from operatingList stops RequeryLostUICommand from resending
                // this operation.
                operatingList.TryRemove(operation, out var _);
                var removeExternalRequestList = new List<ExternalRequest>();
                lock (processingExternalRequestList)
                {
                    // One ack can finish several callers that waited on the same operation, for
                    // example two overlapping GET_ALL_PARAM requests.
                    foreach(var external in processingExternalRequestList)
                    {
                        // A caller waiting on several operations, such as one from
                        // GetAllParameter, is reported only when its last one is acked. With A, B
                        // and C pending, the acks for A and B shrink the list and the ack for C
                        // invokes the callback.
                        _ = external.requestOperationList.Remove(operation);
                        if(external.requestOperationList.Count == 0)
                        {
                            external.operationCallback?.Invoke(true, new JObject() { { "reason", (int)SocketResultEnum.SUCCESS } });
                            removeExternalRequestList.Add(external);
                        }
                    }
                    // Removal happens after the loop, because a List cannot be changed while it is
                    // being enumerated.
                    foreach(var r in removeExternalRequestList)
                    {
                        processingExternalRequestList.Remove(r);
                    }
                }
            }

            // bEnd starts false and becomes true only after at least one broadcast has been
            // re-fed.
            bEnd = false;
            //共通処理
            if (Regex.Match(operation, "^GET_BROADCAST_COMMAND_[A-F0-9]{8}$").Success)
            {
                if (value.ContainsKey($"{ParameterCommonEnum.BROADCAST_COMMAND}") && value[$"{ParameterCommonEnum.BROADCAST_COMMAND}"] is List<JObject> value_jObject)
                {
                    foreach (var jobject in value_jObject)
                    {
                        UInt32 index = 0;
                        // Entries with index 0, or without a time or a command, are skipped and
                        // move nothing.
                        if ((index = Convert.ToUInt32(jobject["index"])) != 0)
                        {
                            var times = JsonParser.ToObject<DateTimeOffset?>(jobject["time"]);
                            if (times.HasValue)
                            {
                                var thtTime = times.GetValueOrDefault();
                                byte[]? commandByte = JsonParser.ToObject<byte[]?>(jobject["command"]);
                                if (commandByte != null)
                                {
                                    // A command shorter than 4 bytes ends the whole ack handling,
                                    // including any remaining entries.
                                    if (commandByte.Length < 4)
                                        return;
                                    // The index is appended in little-endian order, so 0x12345678
                                    // becomes 78 56 34 12. The re-fed command then carries its own
                                    // broadcast index, as a live broadcast does.
                                    byte[] indexbyte = new byte[4] { (byte)((index & 0x000000FF)), (byte)((index & 0x0000FF00) >> 8), (byte)((index & 0x00FF0000) >> 16), (byte)((index & 0xFF000000) >> 24), };
                                    var receiveCommand = new SocketCommand()
                                    {
                                        protcol = "uicommand",
                                        data = commandByte.Concat(indexbyte).ToArray(),
                                        arrivalTime = thtTime,
                                    };
                                    // The re-fed command comes back through
                                    // ProcessInterpreterUICommandNotify, where state 2 queues it
                                    // under its index.
                                    this.ProcessSocketCommand(receiveCommand);
                                    bEnd = true;
                                    // Moving RequestBroadcastIndex down is what makes the state 2
                                    // loop ask for the next older broadcast.
                                    if (index == RequestBroadcastIndex)
                                    {
                                        // For example with RequestBroadcastIndex 12, an ack
                                        // carrying broadcast 12 moves it to 11. An ack for another
                                        // index leaves it unchanged, so the fetch loop asks for
                                        // the same index again after its wait.
                                        RequestBroadcastIndex--;
                                    }
                                }
                            }

                        }
                    }
                }
            }
            // The device's last index decides the starting state: 1 when it equals the stored
            // synchronized index, 4 on first start with nothing stored, and otherwise 2 to fetch
            // the gap.
            if(operation == OperationCommonEnum.GET_LAST_BROADCAST_INDEX_COMMAND.ToString())
            {
                if (value.ContainsKey($"{ParameterCommonEnum.LAST_BROADCAST_INDEX}"))
                {
                    if(value[$"{ParameterCommonEnum.LAST_BROADCAST_INDEX}"] is JToken token && token != null)
                    {
                        UInt32 InitialBroadcastIndex = 0;
                        // An index of 0 from the device is ignored and leaves the state unchanged.
                        if((InitialBroadcastIndex = Convert.ToUInt32(token)) != 0)
                        {
                            //起動時データ取得
                            if (this.SyncStatus == 0)
                            {
                                //起動時のローカルと相手側の同期インデックスが同じだった場合
                                if (SynchronizedBroadcastIndex == InitialBroadcastIndex)
                                {
                                    // No broadcast lies between the stored index and the device's
                                    // index, so state 1 starts without fetching anything.
                                    LeatestBroadcastIndex = InitialBroadcastIndex;
                                    this.SyncStatus = 1;
                                }
                                else if(SynchronizedBroadcastIndex == -2)
                                {
                                    LeatestBroadcastIndex = InitialBroadcastIndex;
                                    RequestBroadcastIndex = InitialBroadcastIndex;
                                    // With no history, the current index is taken as synchronized,
                                    // and state 4 loads every parameter instead of fetching old
                                    // broadcasts.
                                    SynchronizedBroadcastIndex = InitialBroadcastIndex;
                                    this.SyncStatus = 4;
                                }
                                else
                                { 
                                    // For example with 10 stored and 14 reported, fetching starts
                                    // at 14 and steps down until RequestBroadcastIndex reaches 10;
                                    // replay then applies 11 to 14.
                                    LeatestBroadcastIndex = InitialBroadcastIndex;
                                    RequestBroadcastIndex = InitialBroadcastIndex;
                                    this.SyncStatus = 2;
                                }
                            }
                            //起動時に同期出来た場合
                            if(this.SyncStatus == 1)
                            {
                                // In state 1 a later ack from the state-1 poll either confirms the
                                // index or opens a fetch when the device is ahead; a device index
                                // lower than the synchronized one changes nothing.
                                if (InitialBroadcastIndex == SynchronizedBroadcastIndex)
                                {
                                    return;
                                }
                                else if(SynchronizedBroadcastIndex < InitialBroadcastIndex)
                                {
                                    // For example with 20 synchronized and 23 reported, fetching
                                    // starts at 23 itself, unlike the notify path, which starts
                                    // one below the newest.
                                    LeatestBroadcastIndex = InitialBroadcastIndex;
                                    RequestBroadcastIndex = (UInt32)LeatestBroadcastIndex;
                                    this.SyncStatus = 2;
                                    return;
                                }
                            }
                            else
                            {
                                // In states 2, 3 and 4 the reported index is not used.
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores every key of an ack as a parameter change stamped with the ack's time; a list
        /// value gives one change per object. Plain values are stored as their JToken, without the
        /// conversion the notify path applies.
        /// </summary>
        protected virtual void ProcessInterpreterUICommandAckParameter(Dictionary<string, object> value, DateTimeOffset arrivalTime)
        {
            foreach (var list in value)
            {
                if (list.Value is List<JObject> list_jObject)
                {
                    foreach (var value_jObject in list_jObject)
                    {
                        var changedValue = new ChangedParameterModel()
                        {
                            Key = list.Key,
                            Value = value_jObject,
                            ChangeDatetime = arrivalTime,
                        };
                        this.Parameter.SetParameter(JsonParser.FromObject<JObject>(changedValue) ?? new JObject());
                    }
                }
                else
                {
                    var changedValue = new ChangedParameterModel()
                    {
                        Key = list.Key,
                        Value = list.Value,
                        ChangeDatetime = arrivalTime,
                    };
                    this.Parameter.SetParameter(JsonParser.FromObject<JObject>(changedValue) ?? new JObject());
                }
            }
        }

        /// <summary>
        /// Fails every pending caller, not only those waiting on this operation, with the device's
        /// nack reason.
        /// </summary>
        protected void ProcessInterpreterUICommandNackOperation(string operation, Dictionary<string, object> value, DateTimeOffset time)
        {
            if (operation != "")
            {
                var reason = -1;
                if (value.ContainsKey("nack_reason") && value["nack_reason"] is JToken nackReason && nackReason != null)
                {
                    // Device reasons are moved into the 0x01xx range so they can be told apart
                    // from local result codes; for example 5 becomes 261. 0xFFFF is passed through
                    // unchanged, and -1 means no reason was sent.
                    if(JsonParser.ToObject<ushort?>(nackReason) is { } nackReasonUshort)
                    {
                        if(nackReasonUshort != 0xFFFF)
                            nackReasonUshort |= 0x0100;
                        reason = nackReasonUshort;
                    }
                }
                JObject resultValue = new()
                {
                    {"reason", reason }
                };
                operatingList.TryRemove(operation, out var _);
                var removeExternalRequestList = new List<ExternalRequest>();
                lock (processingExternalRequestList)
                {
                    foreach (var external in processingExternalRequestList)
                    {
                        _ = external.requestOperationList.Remove(operation);
                        external.operationCallback?.Invoke(false,resultValue);
                        removeExternalRequestList.Add(external);
                    }
                    foreach (var r in removeExternalRequestList)
                    {
                        _ = processingExternalRequestList.Remove(r);
                    }
                }
            }
        }

        public override bool Request(JObject json, Action<bool, JObject?>? callback)
        {
            return base.Request(json, callback);
        }

        /// <summary>
        /// The display shows Initialize until the first time state 1 is reached. After that the
        /// device's UI_STATE code picks the status, and unknown codes leave it unchanged.
        /// </summary>
        protected override void UpdateDisplayStatus()
        {
            if (!syncComplete)
            {
                this.DisplayStatus = PrinterDisplayStatusEnum.Initialize;
                return;
            }
            var paramValue = this.Parameter.GetParameter($"{ParameterCommonEnum.UI_STATE}");
            // Codes map as 0 to Initialize, 1 to Startup, 2, 3 and 10 to InitCutter, 4 to 6 to
            // Ready, 7 and 11 to Printing, and 8 and 9 to Busy. A null value converts to 0 and
            // shows Initialize.
            switch (Convert.ToUInt16(paramValue))
            {
                case 0:
                    this.DisplayStatus = PrinterDisplayStatusEnum.Initialize;
                    break;
                case 1:
                    this.DisplayStatus = PrinterDisplayStatusEnum.Startup;
                    break;
                case 2:
                    this.DisplayStatus = PrinterDisplayStatusEnum.InitCutter;
                    break;
                case 3:
                    this.DisplayStatus = PrinterDisplayStatusEnum.InitCutter;
                    break;
                case 4:
                    this.DisplayStatus = PrinterDisplayStatusEnum.Ready;
                    break;
                case 5:
                    this.DisplayStatus = PrinterDisplayStatusEnum.Ready;
                    break;
                case 6:
                    this.DisplayStatus = PrinterDisplayStatusEnum.Ready;
                    break;
                case 7:
                    this.DisplayStatus = PrinterDisplayStatusEnum.Printing;
                    break;
                case 8:
                    this.DisplayStatus = PrinterDisplayStatusEnum.Busy;
                    break;
                case 9:
                    this.DisplayStatus = PrinterDisplayStatusEnum.Busy;
                    break;
                case 10:
                    this.DisplayStatus = PrinterDisplayStatusEnum.InitCutter;
                    break;
                case 11:
                    this.DisplayStatus = PrinterDisplayStatusEnum.Printing;
                    break;
                default:
                    break;
            }
        }

        protected override bool RequestSystemParameter(JObject json, Action<bool, JObject?>? callback)
        {
            var type = json["type"]?.ToString();
            return base.RequestSystemParameter(json, callback);

        }
        /// <summary>
        /// Restores the last synchronized index saved as a parameter; a stored 0 leaves the -2
        /// "never synchronized" marker in place. The resend loop is started only after any previous
        /// loop has ended, so two loops never run together.
        /// </summary>
        protected override bool Initialize(Action<bool, JObject?>? callback)
        {
            if (base.Initialize(callback))
            {
                // A null value converts to 0 and so leaves the -2 marker, which makes the first
                // GET_LAST_BROADCAST_INDEX ack choose state 4.
                var syncBroadcastIndex = Convert.ToInt64(Parameter.GetParameter(SYNCHRONIZED_BROADCAST_INDEX_TITLE));
                if (syncBroadcastIndex != 0)
                {
                    SynchronizedBroadcastIndex= syncBroadcastIndex;
                }

                // Runs on another task, so Initialize returns without waiting for an earlier
                // resend loop to finish.
                Task.Run(async () =>
                {
                    // An old loop leaves within about a second of requeryEnable going false, after
                    // its current delay and pass, so this wait is short.
                    if (!requeryEnable)
                    {
                        while(RequeryThread != null && !RequeryThread.IsCompleted)
                        {
                            await Task.Delay(100);
                        }
                    }
                    requeryEnable = true;
                    // The new loop's handle is kept so a later Initialize can wait for it to end.
                    RequeryThread = Task.Run(async () => await RequeryLostUICommand());
                });
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Handle of the latest SyncTask run started by SyncCommand; SyncCheck waits on it.
        /// </summary>
        private Task? UISyncThread = null;
        protected override bool Finalize(Action<bool, JObject?>? callback)
        {
            // Clearing the flag ends RequeryLostUICommand after its current one-second wait and
            // pass.
            requeryEnable = false;
            return base.Finalize(callback);
        }
        /// <summary>
        /// Written only inside this class, by the ack and notify handlers, the SyncTask steps and
        /// their callbacks, which may run on different tasks. SyncTask ignores any value outside 0
        /// to 4.
        /// </summary>
        protected int SyncStatus { get { return _syncStatus; } private set { _syncStatus = value; } }
        int _syncStatus = 0;
        /// <summary>
        /// Index of the broadcast to fetch next while in state 2; it drops by one each time an
        /// acked broadcast matches it, and state 2 ends when it meets SynchronizedBroadcastIndex.
        /// </summary>
        private UInt32 RequestBroadcastIndex = 0;
        /// <summary>
        /// Set the first time SyncTask enters state 1 and never cleared in this class, so display
        /// mapping and SyncWait stay unlocked from then on.
        /// </summary>
        private bool syncComplete = false;

        /// <summary>
        /// Stops the sync loops and reports the end of syncing as succeeded at once; the loops
        /// leave at their next check of SyncEnable.
        /// </summary>
        protected override bool SyncEnd(out Task<bool> taskStatus)
        {
            SyncEnable = false;
            taskStatus = Task.Run(async () =>
            {
                await Task.Delay(1);
                return true;
            });
            return true;
        }
        /// <summary>
        /// Waits until the UI sync loop started by SyncCommand has ended.
        /// </summary>
        protected override async Task SyncCheck()
        {
            await base.SyncCheck();

            // If SyncCommand has never run there is no loop handle, and only the base check is
            // awaited.
            if (UISyncThread != null)
            {
                while (!UISyncThread.IsCompleted)
                {
                    await Task.Delay(100);
                }
            }
        }

        protected override void SyncCommand()
        {
            base.SyncCommand();
            // Each call starts another SyncTask run and keeps only the newest handle; every run
            // stops when SyncEnable is cleared.
            UISyncThread = Task.Run(async () => await SyncTask());
        }

        /// <summary>
        /// Blocks until state 1 has been reached once, with no timeout.
        /// </summary>
        protected override async Task<bool> SyncWait()
        {
            await base.SyncWait();

            while (!syncComplete)
            {
                await Task.Delay(100);
            }

            return true;
        }

        /// <summary>
        /// Runs the sync state machine while SyncEnable is set. A new step starts only when the
        /// previous step's task has finished, so at most one step runs at a time.
        /// </summary>
        private async Task SyncTask()
        {

            // Holds the current step's task. Each step's task ends once the state it was started
            // for changes, which lets the next step begin on a later pass.
            Task? StatusSyncronizedTask = null;
            while (this.SyncEnable)
            {
                // The outer loop looks for a finished step every 10 ms, so a state change starts
                // its step within about that time.
                await Task.Delay(10);
                if (StatusSyncronizedTask == null || StatusSyncronizedTask.IsCompleted) 
                { 
                    switch (this.SyncStatus)
                    {
                        case 0: //受信開始
                            // The ack for this request moves state 0 to 1, 2 or 4 in
                            // ProcessInterpreterUICommandAckOperation, which ends this task.
                            StatusSyncronizedTask = Task.Run(async () =>
                            {
                                while (this.SyncEnable)
                                {
                                    var reqJsonModel = new RequestJsonModel()
                                    {
                                        Key = RequestJsonModel.REQUEST_KEYS.Command,
                                        Value = new JObject()
                                        {
                                            { "type", "UI_COMMAND" },
                                            { "argument", "GET_LAST_BROADCAST_INDEX" }
                                        }
                                    };
                                    // No callback is given, so a failed request is not seen here;
                                    // the loop just asks again after its wait.
                                    Request(JsonParser.FromObject<JObject>(reqJsonModel) ?? new JObject(), null);

                                    var count = 0;
                                    // Each request gets about 10 seconds (1000 × 10 ms) to move
                                    // the state before it is sent again.
                                    while (this.SyncEnable && count < 1000)
                                    {
                                        await Task.Delay(10);
                                        if (!this.SyncEnable)
                                        {
                                            return;
                                        }
                                        if (this.SyncStatus != 0)
                                        {
                                            return;
                                        }
                                        count++;
                                    }
                                }
                            });
                            break;
                        case 1: //状態同期
                            // Reaching state 1 marks the first sync as complete for display and
                            // SyncWait.
                            this.syncComplete = true;
                            StatusSyncronizedTask = Task.Run(async () =>
                            {
                                while (this.SyncEnable)
                                {
                                    var reqJsonModel = new RequestJsonModel()
                                    {
                                        Key = RequestJsonModel.REQUEST_KEYS.Command,
                                        Value = new JObject()
                                        {
                                            { "type", "UI_COMMAND" },
                                            { "argument", "GET_LAST_BROADCAST_INDEX" }
                                        }
                                    };
                                    // While in step, the last index is polled about every 10
                                    // seconds, so lost broadcasts are found even when no new
                                    // broadcast arrives.
                                    Request(JsonParser.FromObject<JObject>(reqJsonModel) ?? new JObject(), null);

                                    var reqJsonModel2 = new RequestJsonModel()
                                    {
                                        Key = RequestJsonModel.REQUEST_KEYS.Command,
                                        Value = new JObject()
                                        {
                                            { "type","UI_COMMAND" },
                                            { "argument", new JObject()
                                            {
                                                { "key", "GET_UI_STATE_COMMAND" },
                                            } },
                                        }
                                    };
                                    // UI_STATE is requested with the same period, so the stored
                                    // UI_STATE parameter is refreshed every cycle.
                                    Request(JsonParser.FromObject<JObject>(reqJsonModel2) ?? new JObject(), null);

                                    var count = 0;
                                    while (SyncEnable && count < 1000)
                                    {
                                        await Task.Delay(10);
                                        if (!this.SyncEnable)
                                        {
                                            return;
                                        }
                                        // A state change by the ack or notify handler ends this
                                        // task within about 10 ms.
                                        if (this.SyncStatus != 1)
                                        {
                                            return;
                                        }
                                        count++;
                                    }
                                }
                            });
                            break;
                        case 2: //取りこぼし発見
                            StatusSyncronizedTask = Task.Run(async () =>
                            {
                                while (this.SyncEnable)
                                {
                                    // Once fetching has stepped back to the synchronized index,
                                    // the gap is closed and the queue can be replayed.
                                    if(RequestBroadcastIndex == SynchronizedBroadcastIndex)
                                    {
                                        SyncStatus = 3;
                                        return;
                                    }
                                    var reqJsonModel = new RequestJsonModel()
                                    {
                                        Key = RequestJsonModel.REQUEST_KEYS.Command,
                                        Value = new JObject()
                                        {
                                            { "type", "UI_COMMAND" },
                                            { "argument", "GET_BROADCAST_COMMAND" },
                                            { "index", RequestBroadcastIndex },
                                        }
                                    };
                                    // A failed or unanswered fetch moves on to replay. Because the
                                    // chain is then broken, replay ends in a full reload.
                                    if (!Request(JsonParser.FromObject<JObject>(reqJsonModel) ?? new JObject(), (result, details) =>
                                    {
                                        if (!result)
                                        {
                                            if (this.SyncStatus == 2)
                                            {
                                                SyncStatus = 3;
                                            }
                                        }
                                    }))
                                    {
                                        // A false return from Request moves to replay without
                                        // waiting for an ack.
                                        this.SyncStatus = 3;
                                        return;
                                    }
                                    // The index is captured after sending, so the wait can tell
                                    // when an ack has moved it.
                                    UInt32 gettingBroadcastIndex = RequestBroadcastIndex;
                                    var count = 0;
                                    // Each fetch waits up to about 10 seconds for its ack; without
                                    // one, the same index is asked for again.
                                    while (SyncEnable && count < 1000)
                                    {
                                        await Task.Delay(10);
                                        if (!this.SyncEnable)
                                        {
                                            return;
                                        }
                                        if (this.SyncStatus != 2)
                                        {
                                            return;
                                        }
                                        // Leaves the wait as soon as the acked broadcast moves the
                                        // request index, so the next older one is asked for at
                                        // once.
                                        if(RequestBroadcastIndex != gettingBroadcastIndex)
                                        {
                                            // break only leaves the wait; the outer loop then
                                            // checks for the synchronized index or asks for the
                                            // next older broadcast.
                                            break;
                                        }
                                        count++;
                                    }
                                }
                            });
                            break;
                        case 3: //キューの中身を処理
                            StatusSyncronizedTask = Task.Run(async () =>
                            {
                                // Success must be decided before the replay, since the replay does
                                // not move RequestBroadcastIndex.
                                bool SynchronizeSuccess = RequestBroadcastIndex == SynchronizedBroadcastIndex;
                                //取りこぼし補完
                                for (UInt32 i = (UInt32)(RequestBroadcastIndex + 1);i <= LeatestBroadcastIndex; i++)
                                {
                                    // Replay runs from one above the last fetched index up to the
                                    // newest, so with 10 synchronized and 13 newest after a full
                                    // fetch it applies 11, 12 and 13. Indexes with no queued entry
                                    // are skipped, and each replayed entry leaves the queue.
                                    if(NotifyUICommandList.TryRemove(i, out var oldclass))
                                    {
                                        // Each replayed index is stored as synchronized before its
                                        // parameters are applied, so Initialize after a restart
                                        // starts from the last replayed index.
                                        SynchronizedBroadcastIndex = i;
                                        this.Parameter.SetParameter(JsonParser.FromObject<JObject>(new ChangedParameterModel()
                                        {
                                            Key = SYNCHRONIZED_BROADCAST_INDEX_TITLE,
                                            Value = SynchronizedBroadcastIndex
                                        }) ?? new JObject());
                                        // Replayed values use the queued arrival time, and plain
                                        // values are converted as in the notify path.
                                        var value = oldclass.Parameter;
                                        foreach(var list in value)
                                        { 
                                            if (list.Value is List<JObject> list_jObject)
                                            {
                                                foreach (var value_jObject in list_jObject)
                                                {
                                                    var changedValue = new ChangedParameterModel()
                                                    {
                                                        Key = list.Key,
                                                        Value = value_jObject,
                                                        ChangeDatetime = oldclass.ArraivalTime,
                                                    };
                                                    this.Parameter.SetParameter(JsonParser.FromObject<JObject>(changedValue) ?? new JObject());
                                                }
                                            }
                                            else
                                            {
                                                var changedValue = new ChangedParameterModel()
                                                {
                                                    Key = list.Key,
                                                    Value = JsonParser.ToObject<object>((JToken)list.Value),
                                                    ChangeDatetime = oldclass.ArraivalTime,
                                                };
                                                this.Parameter.SetParameter(JsonParser.FromObject<JObject>(changedValue) ?? new JObject());
                                            }
                                        }
                                        // Yields between broadcasts so other work can run during a
                                        // long replay.
                                        await Task.Delay(1);
                                    }
                                }
                                if (SynchronizeSuccess)
                                {
                                    this.SyncStatus = 1;
                                }
                                else
                                { 
                                    // A gap that was not closed is recovered by reloading every
                                    // parameter.
                                    this.SyncStatus = 4;
                                }
                            });
                            break;
                        case 4: //全パラメータ取得
                            StatusSyncronizedTask = Task.Run(async () =>
                            {
                                //全項目の取得開始
                                bool bWait = true;
                                var reqJsonModel = new RequestJsonModel()
                                {
                                    Key = RequestJsonModel.REQUEST_KEYS.Command,
                                    Value = new JObject()
                                    {
                                        { "type", "UI_COMMAND" },
                                        { "argument", "GET_ALL_PARAM" }
                                    }
                                };
                                // State 1 follows the reply whatever its result, so a failed full
                                // reload does not keep the loop in state 4.
                                if(Request(JsonParser.FromObject<JObject>(reqJsonModel) ?? new JObject(), (result, details) =>
                                {
                                    // The result is ignored; whichever of success or failure comes
                                    // back first ends the wait.
                                    this.SyncStatus = 1;
                                    bWait = false;
                                }))
                                {
                                    // The wait has no limit of its own and ends only when the
                                    // callback runs, which may be after resends of pending
                                    // operations.
                                    while (bWait)
                                    {
                                        await Task.Delay(10);
                                    }
                                }
                                else
                                {
                                    SyncStatus = 1;
                                }
                            });
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// UI_COMMAND requests are handled here, and every other type goes to the base class
        /// unchanged.
        /// </summary>
        protected override bool RequestCommandParameter(JObject json, Action<bool, JObject?>? callback)
        {
            var type = json["type"]?.ToString() ?? "";
            switch (type)
            {
                case "UI_COMMAND":
                    // UI commands are only sent once the device identity has been received, the
                    // device reports APPLICATION mode and the model supports them. Otherwise the
                    // caller gets FAILURE_NOT_READY.
                    if (this.IsDeviceIDConnected && this.IsDeviceIDApplicationMode && this.IsUICommandSupportModel())
                    {
                        return this.GetUICommand(json, callback);
                    }
                    else
                    {
                        // Failure callbacks run on another task, so the callback never runs before
                        // this method returns.
                        Task.Run(async () =>
                        {
                            await Task.Delay(1);
                            callback?.Invoke(false, new JObject() { { "reason", (int)SocketResultEnum.FAILURE_NOT_READY } });
                        });
                    }
                    return false;
                default:
                    return base.RequestCommandParameter(json, callback);
            }
        }

        /// <summary>
        /// Returning false would make every UI_COMMAND request fail with FAILURE_NOT_READY; here
        /// every model supports them.
        /// </summary>
        protected virtual bool IsUICommandSupportModel()
        {
            return true;
        }

        /// <summary>
        /// Returns true when the request was handed on, even if the send fails later through the
        /// callback; false only for rejected input.
        /// </summary>
        protected virtual bool GetUICommand(JObject json, Action<bool, JObject?>? callback)
        {
            // An object argument names one operation to send, as the state-1 UI_STATE poll and
            // the ink consumption reads do.
            if (json["argument"] is JObject operation && JsonParser.ToObject<string>(operation["key"]) is { Length: > 0 } key)
            {
                // The callback and the pending entry are then handled by GetOperation, as for any
                // single operation.
                this.GetOperation(callback, key);
                return true;
            }
            // A string argument selects one of the bulk or broadcast requests; any other value
            // fails with FAILURE_INVALID_INPUT on another task.
            var argument = json["argument"]?.ToString() ?? "";
            switch (argument)
            {
                case "GET_ALL_PARAM":
                    this.GetAllParameter(callback);
                    break;
                case "GET_ALL_HISTORY_PARAM":
                    this.GetAllHistoryParameter(callback);
                    break;
                case "GET_LAST_BROADCAST_INDEX":
                    this.GetLastBroadcastIndex(callback);
                    break;
                case "GET_BROADCAST_COMMAND":
                    // Index 0 is rejected, matching the rule that 0 is never a real broadcast.
                    if (json.ContainsKey("index") && Convert.ToUInt32(json["index"]) != 0)
                    {
                        this.GetBroadcastCommand(callback, Convert.ToUInt32(json["index"]));
                        break;
                    }
                    else
                    {
                        // The failure arrives about a millisecond later on another task, after
                        // this method has returned false.
                        Task.Run(async () =>
                        {
                            await Task.Delay(1);
                            callback?.Invoke(false, new JObject() { { "reason", (int)SocketResultEnum.FAILURE_INVALID_INPUT } });
                        });
                        return false;
                    }
                default:
                    Task.Run(async () =>
                    {
                        await Task.Delay(1);
                        callback?.Invoke(false, new JObject() { { "reason", (int)SocketResultEnum.FAILURE_INVALID_INPUT } });
                    });
                    return false;
            }
            return true;

        }

        /// <summary>
        /// Sends one request per UI parameter and calls back once all of them are acked. A
        /// parameter already pending is joined rather than sent again.
        /// </summary>
        protected virtual void GetAllParameter(Action<bool, JObject?>? callback)
        {
            // The lock covers the whole send loop, so no ack can be counted against this caller
            // before its full list is built; an ack counted earlier could empty the list and
            // report success too soon.
            lock (processingExternalRequestList)
            {
                ExternalRequest? external = null;
                // Without a callback nothing is registered, so the requests are still sent but
                // nobody is told of the outcome.
                if(callback != null)
                {
                    external = new ExternalRequest()
                    { 
                        operationCallback = callback,
                    };
                    this.processingExternalRequestList.Add(external);
                }

                var requested = false;
                foreach(var uiParam in GetAllUIParamList())
                {
                    // An operation already pending is not sent again; this caller joins it and
                    // waits for the same ack.
                    if (this.operatingList.ContainsKey(uiParam))
                    {
                        external?.requestOperationList.Add(uiParam);
                        requested = true;
                    }
                    else
                    {
                        JObject body = new() { { "key", uiParam } };
                        CommandObjectModel command = new()
                        {
                            Key = CommandObjectModel.COMMAND_OPERATION_KEYS.UI_COMMAND,
                            Value = body
                        };
                        JObject commandstr = new(JsonParser.FromObject<JObject>(command) ?? new JObject());

                        // A send that cannot be queued is left out of the caller's list and is not
                        // tracked for resending.
                        if (this.enqueue(GenerateSocketCommand(commandstr)))
                        {
                            external?.requestOperationList.Add(uiParam);
                            // Each request time is pushed 50 ms per pending entry; with 3 pending it
                            // is 150 ms later. This spreads the 30-second resends over time instead of
                            // firing them together.
                            this.operatingList.TryAdd(uiParam, new OperatingRequest(DateTimeOffset.Now.AddMilliseconds(50 * this.operatingList.Count), body));
                            requested = true;
                        }
                    }
                }

                // If nothing could be sent or joined, the caller is failed at once instead of waiting
                // forever.
                if(!requested && external != null)
                {
                    this.processingExternalRequestList.Remove(external);

                    // The failure callback runs synchronously here, unlike the delayed failures in
                    // GetUICommand.
                    if(callback != null)
                    {
                        callback?.Invoke(false, new JObject() { { "reason", (int)SocketResultEnum.FAILURE_PRINTER_STATUS_ERROR } });
                    }
                }
            }
        }

        /// <summary>
        /// Same joining and sending rules as GetAllParameter, applied to the history parameter
        /// list.
        /// </summary>
        protected virtual void GetAllHistoryParameter(Action<bool, JObject?>? callback)
        {
            lock (processingExternalRequestList)
            {
                ExternalRequest? external = null;
                if (callback != null)
                {
                    external = new ExternalRequest()
                    {
                        operationCallback = callback,
                    };
                    this.processingExternalRequestList.Add(external);
                }

                var requested = false;
                foreach (var uiParam in GetAllUIHistoryParamList())
                {
                    if (this.operatingList.ContainsKey(uiParam))
                    {
                        external?.requestOperationList.Add(uiParam);
                        requested = true;
                    }
                    else
                    {
                        JObject body = new() { { "key", uiParam } };
                        CommandObjectModel command = new()
                        {
                            Key = CommandObjectModel.COMMAND_OPERATION_KEYS.UI_COMMAND,
                            Value = body
                        };
                        JObject commandstr = new(JsonParser.FromObject<JObject>(command) ?? new JObject());

                        if (this.enqueue(GenerateSocketCommand(commandstr)))
                        {
                            external?.requestOperationList.Add(uiParam);
                            this.operatingList.TryAdd(uiParam, new OperatingRequest(DateTimeOffset.Now.AddMilliseconds(50 * this.operatingList.Count), body));
                            requested = true;
                        }
                    }
                }

                if (!requested && external != null)
                {
                    this.processingExternalRequestList.Remove(external);

                    if (callback != null)
                    {
                        callback?.Invoke(false, new JObject() { { "reason", (int)SocketResultEnum.FAILURE_PRINTER_STATUS_ERROR } });
                    }
                }
            }
        }

        /// <summary>
        /// Goes through GetOperation, so the ack comes back under GET_LAST_BROADCAST_INDEX_COMMAND,
        /// the name the ack handler checks.
        /// </summary>
        protected virtual void GetLastBroadcastIndex(Action<bool, JObject?>? callback)
        {
            this.GetOperation(callback, $"{OperationCommonEnum.GET_LAST_BROADCAST_INDEX_COMMAND}");
        }

        protected virtual void GetBroadcastCommand(Action<bool, JObject?>? callback, UInt32 broadcastIndex)
        {
            // The "_INDEX" suffix is replaced by the index as 8 upper-case hex digits; for example
            // index 26 gives the suffix "_0000001A". The ack handler matches this form.
            var param = Regex.Replace($"{OperationCommonEnum.GET_BROADCAST_COMMAND_INDEX}", "_INDEX$", $"_{broadcastIndex:X8}");
            this.GetOperation(callback, param);
        }

        /// <summary>
        /// Sends one UI command operation and tracks it until its ack, nack or resend.
        /// </summary>
        protected virtual void GetOperation(Action<bool, JObject?>? callback, string param)
        {
            lock (processingExternalRequestList)
            {
                ExternalRequest? external = null;
                if(callback != null)
                {
                    external = new ExternalRequest()
                    { 
                        operationCallback = callback
                    };
                    this.processingExternalRequestList.Add(external);
                }

                // The operation name serves as both the body key and the pending-list key, so its
                // ack, nack and resend are all matched by this name.
                var body = new JObject() { { "key", param } };
                CommandObjectModel command = new()
                {
                    Key = CommandObjectModel.COMMAND_OPERATION_KEYS.UI_COMMAND,
                    Value = body
                };
                var commandstr = new JObject(JsonParser.FromObject<JObject>(command) ?? new JObject());

                // Unlike the bulk requests, an operation already pending is sent again; TryAdd
                // then keeps the older entry and its time.
                if (this.enqueue(GenerateSocketCommand(commandstr)))
                {
                    external?.requestOperationList.Add(param);
                    this.operatingList.TryAdd(param, new OperatingRequest(DateTimeOffset.Now.AddMilliseconds(50 * this.operatingList.Count), body));
                }
                else
                {
                    // A send that cannot be queued fails the caller synchronously with
                    // FAILURE_PRINTER_STATUS_ERROR.
                    if (external != null)
                    {
                        this.processingExternalRequestList.Remove(external);

                        if (callback != null)
                        {
                            callback?.Invoke(false, new JObject() { { "reason", (int)SocketResultEnum.FAILURE_PRINTER_STATUS_ERROR } });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Controls RequeryLostUICommand; Initialize sets it and Finalize clears it.
        /// </summary>
        private bool requeryEnable = false;
        /// <summary>
        /// The running resend loop, which Initialize waits on before starting another.
        /// </summary>
        private Task? RequeryThread = null;

        /// <summary>
        /// Every second, requests unanswered for 30 seconds are resent under the same key. Keys
        /// starting with SET or REQ are not resent; instead every pending caller is failed.
        /// </summary>
        private async Task RequeryLostUICommand()
        {
            while (requeryEnable)
            {
                // The 30-second test runs once per second, so a resend can come up to about a
                // second late.
                await Task.Delay(1000);

                // A ConcurrentDictionary can be enumerated while entries are removed and added,
                // and the loop may or may not see entries added during it.
                foreach (var operatingComponent in this.operatingList)
                {
                    // Because the stored time may include the stagger, an entry added while 3
                    // others were pending is resent about 30.15 seconds after it was sent.
                    if (30 <= DateTimeOffset.Now.Subtract(operatingComponent.Value.RequestTime).TotalSeconds)
                    {
                        // The entry is removed before it is resent, so the new TryAdd with a fresh
                        // time succeeds.
                        this.operatingList.TryRemove(operatingComponent);
                        var oparatingParam = operatingComponent.Key;
                        var reValue = operatingComponent.Value.RequestValue;

                        if (reValue.ContainsKey("key"))
                        {
                            if (JsonParser.ToObject<string>(reValue["key"]) is { } key)
                            {
                                if (Regex.Match(key, "^SET").Success || Regex.Match(key, "^REQ").Success)
                                {
                                    var removeExternalRequestList = new List<ExternalRequest>();
                                    lock (processingExternalRequestList)
                                    {
                                        foreach (var external in processingExternalRequestList)
                                        {
                                            _ = external.requestOperationList.Remove(operatingComponent.Key);
                                            external.operationCallback?.Invoke(false, new JObject() { { "reason", (int)SocketResultEnum.FAILURE_PRINTER_STATUS_ERROR } });
                                            removeExternalRequestList.Add(external);
                                        }
                                        foreach (var r in removeExternalRequestList)
                                        {
                                            processingExternalRequestList.Remove(r);
                                        }
                                    }
                                    // continue skips the resend, so the removed entry is not added
                                    // back.
                                    continue;
                                }
                            }
                        }

                        CommandObjectModel command = new()
                        {
                            Key = CommandObjectModel.COMMAND_OPERATION_KEYS.UI_COMMAND,
                            Value = reValue
                        };
                        var commandstr = new JObject(JsonParser.FromObject<JObject>(command) ?? new JObject());

                        // If the resend cannot be queued, the request is dropped and every pending
                        // caller is failed.
                        if (this.enqueue(GenerateSocketCommand(commandstr)))
                        {
                            // The same key and body are stored again with a fresh time, so callers
                            // waiting on this operation stay registered and are still matched by
                            // its ack.
                            this.operatingList.TryAdd(oparatingParam, new OperatingRequest(DateTimeOffset.Now.AddMilliseconds(50 * this.operatingList.Count), reValue));
                        }
                        else
                        {
                            var removeExternalRequestList = new List<ExternalRequest>();
                            lock (processingExternalRequestList)
                            {
                                foreach(var external in processingExternalRequestList)
                                {
                                    _ = external.requestOperationList.Remove(operatingComponent.Key);
                                    external.operationCallback?.Invoke(false, new JObject() { { "reason", (int)SocketResultEnum.FAILURE_PRINTER_STATUS_ERROR } });
                                    removeExternalRequestList.Add(external);
                                }
                                foreach(var r in removeExternalRequestList)
                                {
                                    processingExternalRequestList.Remove(r);
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override bool RequestD2CParameter(JObject json, Action<bool, JObject?>? callback)
        {
            var type = json["type"]?.ToString();
            return base.RequestD2CParameter(json, callback);
        }

        protected override bool RequestNotificationParameter(JObject json, Action<bool, JObject?>? callback)
        {
            var type = json["type"]?.ToString();
            return base.RequestNotificationParameter(json, callback);
        }

        protected void SetLog(Log log)
        {
            _log = log;
        }
    }
}
