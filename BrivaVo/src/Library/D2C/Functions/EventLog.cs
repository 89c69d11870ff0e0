/*
 * Records printer UI state-change events, with the ink levels of the moment, into a local table
 * and uploads them one at a time through the injected request delegate, keeping each row's upload
 * state in step with the result. Initialize creates the table, reloads this machine's pending rows
 * into the immediate queue and its failed rows into the retry queue, and uploads everything if the
 * connection is enabled. Each nonzero state index reported through ExexuteParameterChangeProcess
 * becomes a stored row and an immediate-queue entry. ExecutePeriodicProcess drains that queue
 * every few seconds, and UploadAllData drains it together with the retry queue. lastUpdateTime is
 * shared by both paths: while it is MinValue, a pass is running and periodic calls return without
 * work.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Interface;
using BrivaVo.Common.Utility;
using BrivaVo.Library.Utility;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BrivaVo.Library.D2C.Functions
{
    /// <summary>
    /// Keeps all of its state per instance: the two queues, the busy marker and the accessor handed
    /// over by Initialize.
    /// </summary>
    internal class EventLog : ID2CFunctions
    {
        /// <summary>
        /// Every create, read and update in this class targets this one table.
        /// </summary>
        protected const string TABLE_NAME = "InkjetPrintEventTable";

        /// <summary>
        /// These titles serve as the table schema, the row values written, the keys matched when
        /// rows are read back, and the filters for updates. Machine id plus state index is the pair
        /// used to pick out a row.
        /// </summary>
        protected const string COLUMN_MACHINEID = "Machineid";
        protected const string COLUMN_STATE_INDEX = "StateIndex";
        protected const string COLUMN_START_DATE_TIME = "StartDateTime";
        protected const string UI_STATE = "UiState";
        protected const string UI_DETAIL = "UiDetail";
        protected const string UI_SEQUENCE = "UiSequence";
        protected const string INK_0 = "Ink0";
        protected const string INK_1 = "Ink1";
        protected const string INK_2 = "Ink2";
        protected const string INK_3 = "Ink3";
        protected const string INK_4 = "Ink4";
        protected const string INK_5 = "Ink5";
        protected const string INK_6 = "Ink6";
        protected const string INK_7 = "Ink7";
        /// <summary>
        /// Holds an UploadStateValue stored as an int.
        /// </summary>
        protected const string UPLOAD_STATE = "UploadState";

        /// <summary>
        /// Invoked afresh on every write and filter, so each one uses the machine id current at
        /// that call.
        /// </summary>
        protected readonly Func<string> Machineid;
        /// <summary>
        /// Receives the D2C envelope built in UploadEventLog; only the response's "result" field is
        /// examined.
        /// </summary>
        protected readonly Func<JObject, Task<JObject>> Request;
        protected readonly PrinterParameter parameter;

        /// <summary>
        /// Set by Initialize from the table setup; when false, no stored rows are reloaded.
        /// </summary>
        protected bool InitializeResult = default;
        protected PrinterConnectSettingsEnum PrinterConnectionSetting;

        /// <summary>
        /// Null until InitializeEventTable runs. While null, the periodic pass returns at once,
        /// reads yield an empty list, updates yield false, and new events are not queued because
        /// their create fails.
        /// </summary>
        private ILocalResourceAccessor? localAccessor;
        /// <summary>
        /// Set by InitializeEventData and cleared by the next UploadAllData, so the restored retry
        /// queue is replayed by that one full upload only.
        /// </summary>
        private bool retrySendRequest = false;

        /// <summary>
        /// Events not yet sent. Both queues are concurrent because events are added from Task.Run
        /// while uploads dequeue on another path.
        /// </summary>
        private readonly ConcurrentQueue<EventLogClass> ImmedeEventLogQueue = new();
        /// <summary>
        /// In-memory copies of rows whose upload ended in DONE_RETRY_WAIT; the periodic pass adds
        /// to it but never sends from it.
        /// </summary>
        private readonly ConcurrentQueue<EventLogClass> RetryEventLogQueue = new();

        /// <summary>
        /// Time the last upload pass ended; DateTimeOffset.MinValue marks a pass in progress.
        /// </summary>
        private DateTimeOffset lastUpdateTime = DateTimeOffset.Now;

        private const string SYNCHRONIZED_BROADCAST_INDEX_TITLE = "SYNCHRONIZED_BROADCAST_INDEX";

        private readonly Log _log;

        /// <summary>
        /// Row life cycle: NONE when created, DONE when the response result is true,
        /// DONE_RETRY_WAIT for any other response.
        /// </summary>
        private enum UploadStateValue
        {
            NONE = 0,
            DONE = 1,
            DONE_RETRY_WAIT = 2,
        }

        /// <summary>
        /// Stores the dependencies only; Initialize must run before events can be stored or
        /// uploaded.
        /// </summary>
        public EventLog(Func<string> machineid, Func<JObject, Task<JObject>> request, PrinterParameter parameter, Log log)
        {
            Machineid = machineid;
            Request = request;
            this.parameter = parameter;
            _log = log;
        }

        /// <summary>
        /// The connection setting is stored before the table setup because InitializeEventData
        /// reads it to decide whether to upload right away. If table setup fails, the queues stay
        /// empty.
        /// </summary>
        public async Task Initialize(ILocalResourceAccessor accessor, PrinterConnectSettingsEnum connectionSettings)
        {
            PrinterConnectionSetting = connectionSettings;
            InitializeResult = await InitializeEventTable(accessor);
            if (InitializeResult)
            {
                await InitializeEventData();
            }
        }

        /// <summary>
        /// Reports which parameter keys this handler wants; the list is built on each call and
        /// compared by exact string equality.
        /// </summary>
        public virtual bool Matchd2cKey(string key)
            => new[]
            {
                $"{ParameterCommonEnum.UI_STATE}",
                $"{ParameterCommonEnum.UI_DETAIL}",
                $"{ParameterCommonEnum.UI_SEQUENCE}",
                $"{ParameterCommonEnum.UI_STATE_INDEX}",
                SYNCHRONIZED_BROADCAST_INDEX_TITLE,
            }.Contains(key);


        /// <summary>
        /// Of the matched keys, only UI_STATE_INDEX is acted on; other keys fall through with no
        /// effect. The event is built inside Task.Run, and that task is awaited.
        /// </summary>
        public virtual async Task ExexuteParameterChangeProcess(string key, object value, DateTimeOffset dateTime)
        {
            if (key == $"{ParameterCommonEnum.UI_STATE_INDEX}")
            {
                // Convert.ToUInt32 throws for negative or non-numeric values, so such a value ends
                // the call with an exception.
                uint stateIndex = Convert.ToUInt32(value);

                if (stateIndex == 0)
                {
                    // 0設定時は処理しない
                    return;
                }
                await Task.Run(async () =>
                {
                    // Drops the millisecond part of the timestamp, e.g. 12:00:05.678 becomes
                    // 12:00:05.000, matching the second-level text stored in the table.
                    DateTimeOffset eventStartDatetime = dateTime.AddMilliseconds(-dateTime.Millisecond);

                    // Slots 0 to 7 are filled from keys "0" to "7" of the remaining-ink object,
                    // and missing keys stay 0. For example, {"0":50,"3":20} gives
                    // [50,0,0,20,0,0,0,0].
                    uint[] ink = new uint[8];
                    var inkSupplyUnitRemain = JsonParser.FromObject<JObject>(parameter.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_REMAIN}")!);
                    if (inkSupplyUnitRemain is not null)
                    {
                        for (int i = 0; i < ink.Length; i++)
                        {
                            if (inkSupplyUnitRemain.ContainsKey($"{i}"))
                            {
                                ink[i] = Convert.ToUInt32(inkSupplyUnitRemain[$"{i}"]);
                            }
                        }
                    }

                    // The UI values are read from the parameter store at this moment rather than
                    // passed in with the index change.
                    var uiState = Convert.ToUInt16(parameter.GetParameter($"{ParameterCommonEnum.UI_STATE}")!);
                    var uiDetail = Convert.ToUInt16(parameter.GetParameter($"{ParameterCommonEnum.UI_DETAIL}")!);
                    var uiSequence = Convert.ToUInt32(parameter.GetParameter($"{ParameterCommonEnum.UI_SEQUENCE}")!);

                    if (uiState == 0)
                    {
                        // uiStateは0を許容しないため、uiState == 0の場合は処理しない
                        return;
                    }

                    // Machineid is evaluated now, and the upload state starts as NONE so that a
                    // restart picks the row up again.
                    var eventLog = new EventLogClass
                    {
                        Machineid = Machineid(),
                        StateIndex = stateIndex,
                        StartDateTime = eventStartDatetime,
                        UploadState = (int)UploadStateValue.NONE,

                        Ink0 = ink[0],
                        Ink1 = ink[1],
                        Ink2 = ink[2],
                        Ink3 = ink[3],
                        Ink4 = ink[4],
                        Ink5 = ink[5],
                        Ink6 = ink[6],
                        Ink7 = ink[7],

                        UiState = uiState,
                        UiDetail = uiDetail,
                        UiSequence = uiSequence,
                    };
                    // Only an event whose row was created reaches the queue, so each queued entry
                    // has a row for UpdateEventLogToLocalResource to change.
                    if (await CreateEventLogToLocalResource(eventLog))
                    {
                        ImmedeEventLogQueue.Enqueue(eventLog);
                    }
                });
            }
        }

        /// <summary>
        /// Runs one upload pass over the immediate queue when the accessor is set, no other pass is
        /// running, the connection is enabled and the interval has elapsed.
        /// </summary>
        public virtual async Task ExecutePeriodicProcess()
        {
            if (localAccessor is null) { return; }
            // MinValue means another pass, this one or UploadAllData, is still running.
            if (lastUpdateTime == DateTimeOffset.MinValue)
            {
                //upload processing
                return;
            }
            if (PrinterConnectionSetting != PrinterConnectSettingsEnum.ENABLE)
            {
                //Printer Connection Settings is not Enable
                return;
            }

            const double LOG_UPLOAD_INTERVAL = 5.0; //sec
            // Needs more than 5 seconds since the previous pass ended. If the last pass ended at
            // 10:00:00, a call at 10:00:04.9 does nothing and one at 10:00:05.1 runs.
            if (LOG_UPLOAD_INTERVAL < (DateTimeOffset.Now.Subtract(lastUpdateTime).TotalSeconds))
            {
                // Set before the loop so a concurrent call sees the pass as running. It is reset
                // after the queue drains, or when an upload throws.
                lastUpdateTime = DateTimeOffset.MinValue;

                try
                {
                    while (!ImmedeEventLogQueue.IsEmpty)
                    {
                        // Leaves the loop if another consumer empties the queue between the
                        // IsEmpty check and the dequeue.
                        if (!ImmedeEventLogQueue.TryDequeue(out var log)) { break; }

                        // reqest
                        await UploadEventLog(log);

                        // update
                        await UpdateEventLogToLocalResource(log);

                        // Backup data into RetryQueue.
                        // Decouple redundancy of processed logs.
                        // (The log of RetryQueue is only stored in memory.)
                        // Do not backup in case of no response.
                        if (log.UploadState == (int)UploadStateValue.DONE_RETRY_WAIT)
                        {
                            // Failed entries wait here until a full upload with retrySendRequest
                            // set sends them again.
                            RetryEventLogQueue.Enqueue(log);
                        }
                    }
                }
                finally
                {
                    // Stamping the end time both clears the busy marker and starts the next
                    // 5-second wait.
                    lastUpdateTime = DateTimeOffset.Now;
                }
            }
        }

        /// <summary>
        /// Only a change to ENABLE triggers a full upload. Any other value is just stored, which
        /// stops periodic passes.
        /// </summary>
        public virtual async Task ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum connectionSetting)
        {
            PrinterConnectionSetting = connectionSetting;
            if (PrinterConnectionSetting == PrinterConnectSettingsEnum.ENABLE)
            {
                await UploadAllData();
            }
        }

        /// <summary>
        /// Builds an event from one stored row. Unknown titles are ignored, absent columns keep the
        /// class defaults, and a start time that fails to parse becomes the current time.
        /// </summary>
        protected static EventLogClass ConvertResourceList2EventLogClass(ResourceList localResource)
        {
            var eventLog = new EventLogClass();
            foreach (var resource in localResource.Data)
            {
                switch (resource.Title)
                {
                    case COLUMN_MACHINEID:
                        eventLog.Machineid = resource.Data?.ToString() ?? string.Empty;
                        break;
                    case COLUMN_STATE_INDEX:
                        eventLog.StateIndex = Convert.ToUInt32(resource.Data);
                        break;
                    case COLUMN_START_DATE_TIME:
                        // TryParse writes straight into the field; on failure it leaves the
                        // default value, which the next line replaces.
                        if (!DateTimeOffset.TryParse(resource.Data?.ToString(), out eventLog.StartDateTime))
                        {
                            eventLog.StartDateTime = DateTimeOffset.Now;
                        }
                        break;

                    case UI_STATE:
                        eventLog.UiState = Convert.ToUInt16(resource.Data);
                        break;
                    case UI_DETAIL:
                        eventLog.UiDetail = Convert.ToUInt16(resource.Data);
                        break;
                    case UI_SEQUENCE:
                        eventLog.UiSequence = Convert.ToUInt32(resource.Data);
                        break;

                    case INK_0:
                        eventLog.Ink0 = Convert.ToUInt32(resource.Data);
                        break;
                    case INK_1:
                        eventLog.Ink1 = Convert.ToUInt32(resource.Data);
                        break;
                    case INK_2:
                        eventLog.Ink2 = Convert.ToUInt32(resource.Data);
                        break;
                    case INK_3:
                        eventLog.Ink3 = Convert.ToUInt32(resource.Data);
                        break;
                    case INK_4:
                        eventLog.Ink4 = Convert.ToUInt32(resource.Data);
                        break;
                    case INK_5:
                        eventLog.Ink5 = Convert.ToUInt32(resource.Data);
                        break;
                    case INK_6:
                        eventLog.Ink6 = Convert.ToUInt32(resource.Data);
                        break;
                    case INK_7:
                        eventLog.Ink7 = Convert.ToUInt32(resource.Data);
                        break;

                    case UPLOAD_STATE:
                        eventLog.UploadState = Convert.ToInt32(resource.Data);
                        break;
                }
            }
            return eventLog;
        }

        /// <summary>
        /// Writes one row with every column. The machine id comes from the delegate, not from the
        /// event. Returns false without an accessor.
        /// </summary>
        protected async Task<bool> CreateEventLogToLocalResource(EventLogClass eventLog)
        {
            var local = new ResourceList();
            local.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = Machineid() });
            local.Data.Add(new ResourceList.Resource { Title = COLUMN_STATE_INDEX, DataType = "INTEGER", Data = eventLog.StateIndex });
            local.Data.Add(new ResourceList.Resource { Title = COLUMN_START_DATE_TIME, DataType = "TEXT", Data = BrivaVo.Common.Utility.DateTime.DatetimeStrFormat(eventLog.StartDateTime) });

            local.Data.Add(new ResourceList.Resource { Title = UI_STATE, DataType = "INTEGER", Data = eventLog.UiState });
            local.Data.Add(new ResourceList.Resource { Title = UI_DETAIL, DataType = "INTEGER", Data = eventLog.UiDetail });
            local.Data.Add(new ResourceList.Resource { Title = UI_SEQUENCE, DataType = "INTEGER", Data = eventLog.UiSequence });

            local.Data.Add(new ResourceList.Resource { Title = INK_0, DataType = "INTEGER", Data = eventLog.Ink0 });
            local.Data.Add(new ResourceList.Resource { Title = INK_1, DataType = "INTEGER", Data = eventLog.Ink1 });
            local.Data.Add(new ResourceList.Resource { Title = INK_2, DataType = "INTEGER", Data = eventLog.Ink2 });
            local.Data.Add(new ResourceList.Resource { Title = INK_3, DataType = "INTEGER", Data = eventLog.Ink3 });
            local.Data.Add(new ResourceList.Resource { Title = INK_4, DataType = "INTEGER", Data = eventLog.Ink4 });
            local.Data.Add(new ResourceList.Resource { Title = INK_5, DataType = "INTEGER", Data = eventLog.Ink5 });
            local.Data.Add(new ResourceList.Resource { Title = INK_6, DataType = "INTEGER", Data = eventLog.Ink6 });
            local.Data.Add(new ResourceList.Resource { Title = INK_7, DataType = "INTEGER", Data = eventLog.Ink7 });

            local.Data.Add(new ResourceList.Resource { Title = UPLOAD_STATE, DataType = "INTEGER", Data = (int)eventLog.UploadState });

            // With no accessor, the awaited fallback yields false, so the caller does not queue
            // the event.
            return await (localAccessor?.CreateData(TABLE_NAME, local) ?? Task.Run(() => { return false; }));
        }

        /// <summary>
        /// Wraps the serialized event in a D2CINVOKE envelope keyed by CREATE_EVENTLOG, sends it,
        /// and sets UploadState on the event in place. The caller persists that state afterwards.
        /// </summary>
        protected async Task<JObject> UploadEventLog(EventLogClass eventLog)
        {
            var upload = new D2CDiagnosticianObjectModel { Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE, Value = new JObject { ["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.CREATE_EVENTLOG.ToString(), ["value"] = BrivaVo.Common.Utility.JsonParser.FromObject<JObject>(eventLog) } };
            // If the envelope serializes to null, an empty object is sent in its place.
            var response = await Request(BrivaVo.Common.Utility.JsonParser.FromObject<JObject>(upload) ?? new());

            // DONE only when "result" exists and converts to true. A missing, null or false
            // result, or a response with no such field, counts as a failure.
            if ((response.ContainsKey("result") ? JsonParser.ToObject<bool?>(response["result"]) : default) == true)
            {
                // event log upload status : done
                eventLog.UploadState = (int)UploadStateValue.DONE;
            }
            else
            {
                // event log upload status : done-retry wait  retry enabled
                eventLog.UploadState = (int)UploadStateValue.DONE_RETRY_WAIT;

                // The failure entry holds both the request and the response as JSON strings.
                _log.GetLogger()?.Info(JsonConvert.SerializeObject(
                    new JObject()
                    {
                        ["result"] = "failed",
                        ["request"] = JsonConvert.SerializeObject(upload),
                        ["response"] = JsonConvert.SerializeObject(response)
                    }));
            }

            return response;
        }

        /// <summary>
        /// The accessor is stored before setup, so helpers can use it even when Initialize returns
        /// false. The key columns (machine id, state index) are passed apart from the other
        /// columns, and the sample values carry each column's type.
        /// </summary>
        protected virtual async Task<bool> InitializeEventTable(ILocalResourceAccessor accessor)
        {
            localAccessor = accessor;

            var particular = new ResourceList();
            particular.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = string.Empty });
            particular.Data.Add(new ResourceList.Resource { Title = COLUMN_STATE_INDEX, DataType = "INTEGER", Data = 0 });

            var resourceLists = new ResourceList();
            resourceLists.Data.Add(new ResourceList.Resource { Title = COLUMN_START_DATE_TIME, DataType = "TEXT", Data = BrivaVo.Common.Utility.DateTime.DatetimeStrFormat(DateTimeOffset.Now) });
            resourceLists.Data.Add(new ResourceList.Resource { Title = UI_STATE, DataType = "INTEGER", Data = 0 });
            resourceLists.Data.Add(new ResourceList.Resource { Title = UI_DETAIL, DataType = "INTEGER", Data = 0 });
            resourceLists.Data.Add(new ResourceList.Resource { Title = UI_SEQUENCE, DataType = "INTEGER", Data = 0 });

            resourceLists.Data.Add(new ResourceList.Resource { Title = INK_0, DataType = "INTEGER", Data = 0 });
            resourceLists.Data.Add(new ResourceList.Resource { Title = INK_1, DataType = "INTEGER", Data = 0 });
            resourceLists.Data.Add(new ResourceList.Resource { Title = INK_2, DataType = "INTEGER", Data = 0 });
            resourceLists.Data.Add(new ResourceList.Resource { Title = INK_3, DataType = "INTEGER", Data = 0 });
            resourceLists.Data.Add(new ResourceList.Resource { Title = INK_4, DataType = "INTEGER", Data = 0 });
            resourceLists.Data.Add(new ResourceList.Resource { Title = INK_5, DataType = "INTEGER", Data = 0 });
            resourceLists.Data.Add(new ResourceList.Resource { Title = INK_6, DataType = "INTEGER", Data = 0 });
            resourceLists.Data.Add(new ResourceList.Resource { Title = INK_7, DataType = "INTEGER", Data = 0 });

            resourceLists.Data.Add(new ResourceList.Resource { Title = UPLOAD_STATE, DataType = "INTEGER", Data = (int)UploadStateValue.NONE });

            return await localAccessor.Initialize(TABLE_NAME, particular, resourceLists);
        }

        /// <summary>
        /// Restores this machine's unfinished rows after a restart: NONE rows go to the immediate
        /// queue and DONE_RETRY_WAIT rows to the retry queue. It then marks the retry queue for one
        /// replay.
        /// </summary>
        protected virtual async Task InitializeEventData()
        {
            var particular = new ResourceList();
            particular.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = Machineid() });
            particular.Data.Add(new ResourceList.Resource { Title = UPLOAD_STATE, DataType = "INTEGER", Data = (int)UploadStateValue.NONE });
            foreach (var data in await ReadLocalData(TABLE_NAME, particular))
            {
                ImmedeEventLogQueue.Enqueue(data);
            }

            particular = new ResourceList();
            particular.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = Machineid() });
            particular.Data.Add(new ResourceList.Resource { Title = UPLOAD_STATE, DataType = "INTEGER", Data = (int)UploadStateValue.DONE_RETRY_WAIT });
            foreach (var data in await ReadLocalData(TABLE_NAME, particular))
            {
                RetryEventLogQueue.Enqueue(data);
            }
            retrySendRequest = true;

            if (PrinterConnectionSetting == PrinterConnectSettingsEnum.ENABLE)
            {
                await UploadAllData();
            }
        }

        /// <summary>
        /// Reads the rows matching the given column values and converts each with
        /// ConvertResourceList2EventLogClass; returns an empty list without an accessor.
        /// </summary>
        protected async Task<List<EventLogClass>> ReadLocalData(string title, ResourceList resourceLists)
        {
            if (localAccessor is null)
            {
                return new List<EventLogClass>();
            }
            return (await localAccessor.ReadData(title, resourceLists)).Select(data => ConvertResourceList2EventLogClass(data)).ToList();
        }

        /// <summary>
        /// Returns false without an accessor; otherwise returns the accessor's update result.
        /// </summary>
        protected async Task<bool> UpdateLocalData(string title, ResourceList particular, ResourceList resourceLists)
        {
            if (localAccessor is null)
            {
                return false;
            }
            return await localAccessor.UpdateData(title, particular, resourceLists);
        }

        /// <summary>
        /// Picks the row by machine id and state index and rewrites only its upload state.
        /// </summary>
        protected async Task<bool> UpdateEventLogToLocalResource(EventLogClass eventLog)
        {
            var particular = new ResourceList();
            particular.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = Machineid() });
            particular.Data.Add(new ResourceList.Resource { Title = COLUMN_STATE_INDEX, DataType = "INTEGER", Data = eventLog.StateIndex });

            var resourceLists = new ResourceList();
            resourceLists.Data.Add(new ResourceList.Resource { Title = UPLOAD_STATE, DataType = "INTEGER", Data = (int)eventLog.UploadState });

            return await UpdateLocalData(TABLE_NAME, particular, resourceLists);
        }

        /// <summary>
        /// Setting MinValue first makes any periodic pass that starts meanwhile return early.
        /// Failures go to a local queue so the loop over RetryEventLogQueue cannot dequeue them
        /// again and keep looping. They are moved back once both queues are drained.
        /// </summary>
        private async Task UploadAllData()
        {
            lastUpdateTime = DateTimeOffset.MinValue;

            try
            {
                Queue<EventLogClass> retryQueue = new();
                while (!ImmedeEventLogQueue.IsEmpty)
                {
                    if (!ImmedeEventLogQueue.TryDequeue(out var log)) { break; }

                    // reqest
                    await UploadEventLog(log);

                    // update
                    await UpdateEventLogToLocalResource(log);

                    // Backup data into RetryQueue.
                    // Decouple redundancy of processed logs.
                    // (The log of RetryQueue is only stored in memory.)
                    // Do not backup in case of no response.
                    if (log.UploadState == (int)UploadStateValue.DONE_RETRY_WAIT)
                    {
                        retryQueue.Enqueue(log);
                    }
                }
                if (retrySendRequest)
                {
                    // EventLogClass data on the local storage is sent yet.
                    // Use retry queue to send EventLogClass data, once.

                    // [Requirement]
                    //  - Do not resend the log you have already sent.
                    //  - When you successfully reconnect IoT Hub, resend queues in retry-queue.

                    retrySendRequest = false;

                    // Each restored retry row is sent once. It ends as DONE or goes back through
                    // the local queue.
                    while (!RetryEventLogQueue.IsEmpty)
                    {
                        if (!RetryEventLogQueue.TryDequeue(out var log)) { break; }

                        // reqest
                        await UploadEventLog(log);

                        // update
                        await UpdateEventLogToLocalResource(log);
                        if (log.UploadState == (int)UploadStateValue.DONE_RETRY_WAIT)
                        {
                            retryQueue.Enqueue(log);
                        }
                    }
                }

                // Appends this pass's failures to the shared retry queue for a later replay.
                while (0 != retryQueue.Count)
                {
                    // Return the logs that have been stored in retry-queue during sending to retryqueue.
                    RetryEventLogQueue.Enqueue(retryQueue.Dequeue());
                }
            }
            finally
            {
                lastUpdateTime = DateTimeOffset.Now;
            }
        }

        /// <summary>
        /// Serialized with lowercase names as the upload payload; fields start at zero, with the
        /// start time set to the moment of creation.
        /// </summary>
        [JsonObject("eventlogclass")]
        protected class EventLogClass
        {
            [JsonProperty("machineid")]
            public string Machineid = string.Empty;
            [JsonProperty("stateindex")]
            public uint StateIndex = 0;
            [JsonProperty("startdatetime")]
            public DateTimeOffset StartDateTime = DateTimeOffset.Now;

            [JsonProperty("uistate")]
            public ushort UiState = 0;
            [JsonProperty("uidetail")]
            public ushort UiDetail = 0;
            [JsonProperty("uisequence")]
            public uint UiSequence = 0;

            [JsonProperty("ink0")]
            public uint Ink0 = 0;
            [JsonProperty("ink1")]
            public uint Ink1 = 0;
            [JsonProperty("ink2")]
            public uint Ink2 = 0;
            [JsonProperty("ink3")]
            public uint Ink3 = 0;
            [JsonProperty("ink4")]
            public uint Ink4 = 0;
            [JsonProperty("ink5")]
            public uint Ink5 = 0;
            [JsonProperty("ink6")]
            public uint Ink6 = 0;
            [JsonProperty("ink7")]
            public uint Ink7 = 0;

            /// <summary>
            /// Left out of the payload; it travels only through the table and the queues.
            /// </summary>
            [JsonIgnore]
            public int UploadState = (int)UploadStateValue.NONE;
        }
    }
}
