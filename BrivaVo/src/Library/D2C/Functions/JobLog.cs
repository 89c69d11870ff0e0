/*
 * Turns a stream of printer parameter changes into job log records, stores each record in a local
 * table and uploads it through the injected request function. ExexuteParameterChangeProcess
 * filters incoming keys into paramChangeQueue. Once a state index is known and a job starts (by a
 * processing flag or a job name), CheckIsStartTask launches a task built by GenerateCreateTask.
 * That task keeps draining the queue, fills in the record, and asks CheckFinishTask when the job
 * ends or a successor job begins. A finished record is written to the table with state IMMEDE and
 * queued; ExecutePeriodicProcess and UploadAllData send queued records only under network host
 * communication and write the resulting state back. Initialize must run first: it opens the table
 * and reloads rows left unsent into the immediate and retry queues.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Interface;
using BrivaVo.Common.Utility;
using BrivaVo.Library.Utility;

namespace BrivaVo.Library.D2C.Functions
{
    /// <summary>
    /// The queues are concurrent because they are touched both by callers of the public methods and
    /// by the tracking task, which runs on its own after Start.
    /// </summary>
    internal class JobLog : ID2CFunctions
    {
        /// <summary>
        /// Table and column names are shared by the schema, create, read and update calls, so a
        /// rename here changes all of them together.
        /// </summary>
        protected const string TABLE_NAME = "InkjetPrintJobTable";
        protected const string COLUMN_MACHINEID = "Machineid";
        protected const string COLUMN_START_STATE_INDEX = "StartStateIndex";
        protected const string COLUMN_END_STATE_INDEX = "EndStateIndex";
        protected const string COLUMN_JOB_NAME = "JobName";
        protected const string COLUMN_PROFILE_NAME = "ProfileName";
        protected const string COLUMN_MEDIA_NAME = "MediaName";
        protected const string COLUMN_LENGTH = "Length";
        protected const string COLUMN_WIDTH = "Width";
        protected const string COLUMN_JOBID = "Jobid";
        protected const string COLUMN_UPLOAD_STATE = "UploadState";
        /// <summary>
        /// Value of the UploadState column: IMMEDE for a record not yet sent (the default of every
        /// new record), NEVER after the server reported success, STANDBY after a failed send;
        /// InitializeJobLogData reloads only IMMEDE and STANDBY rows.
        /// </summary>
        protected enum UPLOAD_STATE
        {
            IMMEDE = 0,
            NEVER = 1,
            STANDBY = 2,
        }

        /// <summary>
        /// Field names in the uploaded JSON come from the JsonProperty attributes; UploadState is
        /// marked JsonIgnore, so it is stored locally but left out of the upload.
        /// </summary>
        [JsonObject("joblogclass")]
        protected class JobLogClass
        {
            [JsonProperty("machineid")]
            public string Machineid = String.Empty;
            [JsonProperty("startstateindex")]
            public UInt32 StartStateIndex = 0;
            [JsonProperty("endstateindex")]
            public UInt32 EndStateIndex = 0;
            [JsonProperty("jobname")]
            public string JobName = String.Empty;
            [JsonProperty("profilename")]
            public string ProfileName = String.Empty;
            [JsonProperty("medianame")]
            public string MediaName = String.Empty;
            [JsonProperty("length")]
            public UInt32 Length = 0;
            [JsonProperty("width")]
            public UInt32 Width = 0;
            [JsonProperty("jobid")]
            public string Jobid = String.Empty;
            [JsonIgnore]
            public int UploadState = (int)UPLOAD_STATE.IMMEDE;
        }

        /// <summary>
        /// Evaluated on each use, so records and table conditions take the machine id current at
        /// that moment.
        /// </summary>
        protected readonly Func<string> Machineid;
        /// <summary>
        /// Sends one request object and returns the response; UploadJobLog reads its boolean result
        /// field.
        /// </summary>
        protected readonly Func<JObject, Task<JObject>> Request;
        protected readonly PrinterParameter parameter;
        /// <summary>
        /// Stays false until the table is set up; parameter changes are ignored while it is false.
        /// </summary>
        protected bool InitializeResult = false;
        protected PrinterConnectSettingsEnum printerConnectionSetting;

        /// <summary>
        /// Finished records awaiting their first send.
        /// </summary>
        private ConcurrentQueue<JobLogClass> ImmedeJobLogQueue = new ConcurrentQueue<JobLogClass>();
        /// <summary>
        /// Records whose earlier send failed; drained only by the retry pass of UploadAllData.
        /// </summary>
        private ConcurrentQueue<JobLogClass> RetryJobLogQueue = new ConcurrentQueue<JobLogClass>();
        private Func<PrinterDisplayStatusEnum> _displayStatus;
        private ILocalResourceAccessor? localAccessor = null;
        private DateTimeOffset lastUpdateTime = DateTimeOffset.Now;
        /// <summary>
        /// Set while a periodic pass drains the queue, so a second periodic call or UploadAllData
        /// returns at once instead of sending from the same queue.
        /// </summary>
        private bool sendingFlag = false;
        /// <summary>
        /// Set only by InitializeJobLogData; it makes the next UploadAllData run its retry pass
        /// once.
        /// </summary>
        private bool retrySendRequest = false;
        private readonly Log _log;
        /// <summary>
        /// Filtered parameter changes, consumed first by CheckIsStartTask and then by the running
        /// tracking task.
        /// </summary>
        private ConcurrentQueue<KeyValuePair<string, object>> paramChangeQueue = new ConcurrentQueue<KeyValuePair<string, object>>();
        /// <summary>
        /// UInt32.MaxValue means no state index has arrived yet; no tracking starts until one does,
        /// and a record's start and end indexes are both copied from this field.
        /// </summary>
        private uint paramChangeStateIndex = UInt32.MaxValue;
        /// <summary>
        /// MaxValue means no media number has been seen yet; GenerateCreateTask then reads it from
        /// the parameter store.
        /// </summary>
        private uint currentMediaNumber = UInt32.MaxValue;
        /// <summary>
        /// Null so that the first status after start always queues a processing flag; afterwards
        /// only changes are queued.
        /// </summary>
        private bool? prevProcessingJob = null;
        /// <summary>
        /// The task tracking the current job, or null when none runs; CheckFinishTask replaces or
        /// clears it.
        /// </summary>
        private Task? CreateTask = null;

        public JobLog(Func<string> machineid, Func<JObject, Task<JObject>> request, PrinterParameter parameter, Func<PrinterDisplayStatusEnum> displayStatus, Log log)
        {
            this.Machineid = machineid;
            this.Request = request;
            this.parameter = parameter;
            this._displayStatus = displayStatus;
            this._log = log;
        }

        /// <summary>
        /// If table setup fails, nothing is reloaded and InitializeResult stays false, which
        /// disables parameter handling.
        /// </summary>
        public async Task Initialize(ILocalResourceAccessor accessor, PrinterConnectSettingsEnum connectionSetting)
        {
            this.printerConnectionSetting = connectionSetting;
            this.InitializeResult = await InitializeJobLogTable(accessor);
            if (this.InitializeResult == true)
            {
                await InitializeJobLogData();
            }
        }

        /// <summary>
        /// True for the eight keys handled by ExexuteParameterChangeProcess, including the device
        /// status key that drives the processing flag.
        /// </summary>
        public virtual bool Matchd2cKey(string key)
        {
            var ret = false;
            string[] matchKeys = { $"{ParameterCommonEnum.UI_STATE_INDEX}", $"{ParameterCommonEnum.JOB_NAME}", $"{ParameterCommonEnum.JOB_SHEET}", 
                    $"{ParameterCommonEnum.JOB_SIZE_FEED}", $"{ParameterCommonEnum.JOB_SIZE_SCAN}", $"{ParameterCommonEnum.JOB_ID}", 
                    $"{ParameterCommonEnum.CURRENT_MEDIA}", $"{ParameterDeviceIDEnum.STATUS}" };
            if( matchKeys.Contains(key))
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Each sent record's resulting state is written back to its row; this pass does not touch
        /// RetryJobLogQueue.
        /// </summary>
        public virtual async Task ExecutePeriodicProcess()
        {
            if (this.printerConnectionSetting != PrinterConnectSettingsEnum.NETWORK_HOST_COMMUNICATION) { return; }
            // If the last pass ended 4 s ago nothing happens; at 6 s the queue is drained and the
            // wait restarts from the end of that pass.
            if ((DateTimeOffset.Now.Subtract(this.lastUpdateTime).TotalSeconds) > 5)
            {
                if (sendingFlag == true) { return; }
                // Keeps another pass from starting while this one awaits an upload.
                sendingFlag = true;
                while (this.ImmedeJobLogQueue.IsEmpty == false)
                {
                    JobLogClass? uploadData = null;
                    if (this.ImmedeJobLogQueue.TryDequeue(out uploadData) == true)
                    {
                        // UploadJobLog sets UploadState on the record, and the update then stores
                        // that state in the row found by machine id and start index.
                        await UploadJobLog(uploadData!);
                        await UpdateJobLogToLocalResource(uploadData!);
                    }
                }
                lastUpdateTime = DateTimeOffset.Now;
                sendingFlag = false;
            }
        }

        /// <summary>
        /// Filters and normalizes one change into paramChangeQueue, then tries to start tracking;
        /// nothing is awaited and a completed task is returned.
        /// </summary>
        public virtual Task ExexuteParameterChangeProcess(string key, object value, DateTimeOffset dateTime)
        {
            if( this.InitializeResult == false) { return Task.CompletedTask; }

            if( key == $"{ParameterCommonEnum.UI_STATE_INDEX}")
            {
                // Only stored, not queued; tracking tasks read the latest value when they start
                // and when they finish.
                this.paramChangeStateIndex = Convert.ToUInt32(value);
            }
            else if (key == $"{ParameterDeviceIDEnum.STATUS}")
            {
                // For status changes the passed value is not used: the operating state is read
                // back from the stored STATUS parameter, and nothing is queued while the display
                // shows offline.
                PrinterDisplayStatusEnum printer = this._displayStatus();
                if (printer != PrinterDisplayStatusEnum.OFFLINE)
                {
                    var o = JsonParser.FromObject<JObject>(this.parameter.GetParameter($"{ParameterDeviceIDEnum.STATUS}"));
                    bool isProcessing = false;
                    if (o != null)
                    {
                        isProcessing = DeviceIDCommandInterpreter.IsProcessingJob(Convert.ToUInt32(o[$"{ParameterDeviceIDEnum.OPERATINGSTATE}"]));
                        // Queues the flag only on a change, e.g. true, true, false yields two
                        // entries.
                        if (this.prevProcessingJob != isProcessing)
                        {
                            this.prevProcessingJob = isProcessing;
                            this.paramChangeQueue.Enqueue(new KeyValuePair<string, object>("isProcessing", isProcessing));
                        }
                    }
                }
            }
            else if (key == $"{ParameterCommonEnum.JOB_NAME}")
            {
                // Empty names are queued too, since an empty job name is how CheckFinishTask sees
                // a job end.
                this.paramChangeQueue.Enqueue(new KeyValuePair<string, object>(key, value.ToString() ?? String.Empty));
            }
            else if (key == $"{ParameterCommonEnum.JOB_ID}")
            {
                // Empty ids are queued as well; the tracking task ignores them when filling the
                // record.
                this.paramChangeQueue.Enqueue(new KeyValuePair<string, object>(key, value.ToString() ?? String.Empty));
            }
            else if (key == $"{ParameterCommonEnum.JOB_SHEET}")
            {
                if(String.IsNullOrEmpty(value.ToString() ?? String.Empty) == false)
                {
                    this.paramChangeQueue.Enqueue(new KeyValuePair<string, object>(key, value.ToString() ?? String.Empty));
                }
            }
            else if (key == $"{ParameterCommonEnum.JOB_SIZE_FEED}")
            {
                // Stored as uint so the tracking task's type check matches; zero sizes are
                // dropped.
                var length = Convert.ToUInt32(value);
                if (length != 0)
                {
                    this.paramChangeQueue.Enqueue(new KeyValuePair<string, object>(key, length));
                }
            }
            else if (key == $"{ParameterCommonEnum.JOB_SIZE_SCAN}")
            {
                var width = Convert.ToUInt32(value);
                if (width != 0)
                {
                    this.paramChangeQueue.Enqueue(new KeyValuePair<string, object>(key, width));
                }
            }
            else if (key == $"{ParameterCommonEnum.CURRENT_MEDIA}")
            {
                // Kept for the next record's media name lookup as well as queued; the tracking
                // task consumes the queued entry without using it.
                int currentMedia = Convert.ToInt32(value);
                this.currentMediaNumber = (uint)currentMedia;
                this.paramChangeQueue.Enqueue(new KeyValuePair<string, object>(key, (uint)currentMedia));
            }

            CheckIsStartTask();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs only when no task is tracking and a state index is known. It drains the queue up to
        /// the first start trigger: a processing flag of true starts a record without a name, and a
        /// non-empty job name starts a named one. Entries before the trigger are discarded; the
        /// break leaves later entries for the new task.
        /// </summary>
        private void CheckIsStartTask()
        {
            if( this.CreateTask == null && this.paramChangeStateIndex != UInt32.MaxValue)
            {
                while (this.paramChangeQueue.TryDequeue(out KeyValuePair<string, object> kvp))
                {
                    if (kvp.Key == "isProcessing")
                    {
                        if (kvp.Value is bool == true)
                        {
                            var isProcessing = (bool)kvp.Value;
                            if (isProcessing == true)
                            {
                                this.CreateTask = GenerateCreateTask();
                                this.CreateTask.Start();
                                break;
                            }
                        }
                    }
                    if (kvp.Key == $"{ParameterCommonEnum.JOB_NAME}")
                    {
                        if (kvp.Value is string == true)
                        {
                            var jobName = (string)kvp.Value;
                            if (String.IsNullOrEmpty(jobName) == false)
                            {
                                this.CreateTask = GenerateCreateTask(jobName);
                                this.CreateTask.Start();
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds, without starting, a task that tracks one job record; callers must call Start.
        /// The async lambda runs as an Action, so the returned task covers only its run up to the
        /// first await, and errors are handled by its own catch.
        /// </summary>
        private Task GenerateCreateTask(string jobName = "", string jobid = "")
        {
            // Captured by the lambda so the catch can tell whether CreateTask still refers to this
            // task before clearing it.
            Task? ownTask = null;
            Action generateTask = async () =>
            {
                try
                {
                    // A task that was cleared before it ran does nothing.
                    if (this.CreateTask == null) { return; }
                    // The end index is overwritten with the state index current when the job
                    // finishes.
                    JobLogClass uploadJob = new JobLogClass()
                    {
                        Machineid = this.Machineid(),
                        StartStateIndex = this.paramChangeStateIndex,
                        EndStateIndex = this.paramChangeStateIndex,
                        JobName = jobName,
                        Jobid = jobid,
                    };

                    // Records from machine ids with this prefix carry no media name; others look
                    // the name up in the preset-setting parameter.
                    if (uploadJob.Machineid.StartsWith("ER-642_") == true)
                    {
                        uploadJob.MediaName = String.Empty;
                    }
                    else
                    {
                        var medLibraryParameter = JsonParser.FromObject<JObject>(this.parameter.GetParameter($"{ParameterCommonEnum.PRESET_SETTING_NAME}"));
                        if (medLibraryParameter != null)
                        {
                            // Reads the current media from the parameter store only if no
                            // CURRENT_MEDIA change has been seen.
                            if(this.currentMediaNumber == UInt32.MaxValue)
                            {
                                this.currentMediaNumber = (uint)Convert.ToInt32(this.parameter.GetParameter($"{ParameterCommonEnum.CURRENT_MEDIA}"));
                            }
                            // The media number is used as a property name, e.g. media 3 reads
                            // property "3"; a missing or null entry gives an empty name.
                            uploadJob.MediaName = JsonParser.ToObject<string>(medLibraryParameter[$"{this.currentMediaNumber}"]) ?? String.Empty;
                        }
                        else
                        {
                            uploadJob.MediaName = String.Empty;
                        }
                    }

                    // Polls every 100 ms; the loop ends only by the return on finish or by an
                    // exception.
                    while (true)
                    {
                        await Task.Delay(100);
                        // Each entry is checked for a job end before it is applied, so a change
                        // that ends the job is not written into this record.
                        while (this.paramChangeQueue.TryDequeue(out KeyValuePair<string, object> kvp))
                        {
                            if (CheckFinishTask(uploadJob, kvp) == true)
                            {
                                // The row is created with state IMMEDE; the record is queued for
                                // upload only if that write succeeded.
                                uploadJob.EndStateIndex = this.paramChangeStateIndex;
                                if (await CreateJobLogToLocalResource(uploadJob) == true)
                                {
                                    this.ImmedeJobLogQueue.Enqueue(uploadJob);
                                }
                                // CheckFinishTask has already cleared or replaced CreateTask, so
                                // this task just stops consuming the shared queue.
                                return;
                            }
                            // Later non-empty values overwrite earlier ones; empty strings and
                            // zero sizes never clear a filled field.
                            if (kvp.Key == $"{ParameterCommonEnum.JOB_NAME}")
                            {
                                var newJobName = kvp.Value as string;
                                if (newJobName != null)
                                {
                                    if (String.IsNullOrEmpty(newJobName) == false)
                                    {
                                        uploadJob.JobName = newJobName;
                                    }
                                }
                            }
                            // The job sheet value becomes the record's profile name.
                            if (kvp.Key == $"{ParameterCommonEnum.JOB_SHEET}")
                            {
                                var profile = kvp.Value as string;
                                if (profile != null)
                                {
                                    if (String.IsNullOrEmpty(profile) == false)
                                    {
                                        uploadJob.ProfileName = profile;
                                    }
                                }
                            }
                            if (kvp.Key == $"{ParameterCommonEnum.JOB_ID}")
                            {
                                var newJobId = kvp.Value as string;
                                if (newJobId != null)
                                {
                                    if (String.IsNullOrEmpty(newJobId) == false)
                                    {
                                        uploadJob.Jobid = newJobId;
                                    }
                                }
                            }
                            if (kvp.Key == $"{ParameterCommonEnum.JOB_SIZE_FEED}")
                            {
                                var length = kvp.Value;
                                if (length is uint == true)
                                {
                                    var value = (uint)length;
                                    if (value != 0)
                                    {
                                        uploadJob.Length = value;
                                    }
                                }
                            }
                            if (kvp.Key == $"{ParameterCommonEnum.JOB_SIZE_SCAN}")
                            {
                                var width = kvp.Value;
                                if (width is uint == true)
                                {
                                    var value = (uint)width;
                                    if (value != 0)
                                    {
                                        uploadJob.Width = value;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Clears CreateTask only if it still points at this task, so a successor
                    // started by CheckFinishTask is kept.
                    if (this.CreateTask == ownTask) { this.CreateTask = null; }
                    this._log.GetLogger()?.Info(ex.ToString());
                }
            };
            ownTask = new Task(generateTask);
            return ownTask;
        }

        /// <summary>
        /// Decides whether a queued change ends the tracked record, returning true when the caller
        /// should save it. The rule depends on which of name and id the record has. With neither
        /// (started by the processing flag), it ends only on a processing flag of false. With a
        /// name alone, it ends on an empty name or starts a successor for a different name. With
        /// name and id, a new non-empty id also starts a successor with the same name. A successor
        /// is started here and stored in CreateTask; otherwise CreateTask is cleared. Any other
        /// case returns false.
        /// </summary>
        private bool CheckFinishTask(JobLogClass uploadJob, KeyValuePair<string, object> kvp)
        {
            // Falls back to the record's own values for keys other than name and id, so those
            // compare equal and cannot end the job.
            var newJobName = uploadJob.JobName;
            if (kvp.Key == $"{ParameterCommonEnum.JOB_NAME}")
            {
                newJobName = kvp.Value.ToString() ?? String.Empty;
            }
            var newJobid = uploadJob.Jobid;
            if (kvp.Key == $"{ParameterCommonEnum.JOB_ID}")
            {
                newJobid = kvp.Value.ToString() ?? String.Empty;
            }
            bool? isProcessing = null;

            if (kvp.Key == "isProcessing")
            {
                if (kvp.Value is bool == true) 
                {
                    isProcessing = (bool)kvp.Value;
                }
            }

            if (String.IsNullOrEmpty(uploadJob.JobName) == true && String.IsNullOrEmpty(uploadJob.Jobid) == true)
            {
                if (isProcessing.HasValue)
                {
                    if(isProcessing == false)
                    {
                        this.CreateTask = null;
                        return true;
                    }
                }
            }
            else if (String.IsNullOrEmpty(uploadJob.JobName) == false && String.IsNullOrEmpty(uploadJob.Jobid) == true)
            {
                // A → FINISH
                if (String.IsNullOrEmpty(newJobName) == true)
                {
                    this.CreateTask = null;
                    return true;
                }
                // A → B
                if (uploadJob.JobName != newJobName)
                {
                    // Example: record "A" without an id receives name "B": a task for "B" starts,
                    // and the caller saves "A".
                    this.CreateTask = GenerateCreateTask(newJobName);
                    this.CreateTask.Start();
                    return true;
                }
            }
            else if (String.IsNullOrEmpty(uploadJob.JobName) == false && String.IsNullOrEmpty(uploadJob.Jobid) == false)
            {
                // A_1 → FINISH
                if (String.IsNullOrEmpty(newJobName) == true)
                {
                    this.CreateTask = null;
                    return true;
                }
                // A_1 → B_X
                if (uploadJob.JobName != newJobName)
                {
                    this.CreateTask = GenerateCreateTask(newJobName);
                    this.CreateTask.Start();
                    return true;
                }
                // A_1 → A_2
                if (String.IsNullOrEmpty(newJobid) == false && String.IsNullOrEmpty(uploadJob.Jobid) == false && uploadJob.Jobid != newJobid)
                {
                    // Example: record "A" with id "1" receives id "2": the successor keeps name
                    // "A" with id "2"; receiving "1" again or an empty id changes nothing.
                    this.CreateTask = GenerateCreateTask(uploadJob.JobName, newJobid);
                    this.CreateTask.Start();
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// Switching to network host communication sends queued records at once.
        /// </summary>
        public virtual async Task ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum connectionSetting)
        {
            this.printerConnectionSetting = connectionSetting;
            if (this.printerConnectionSetting == PrinterConnectSettingsEnum.NETWORK_HOST_COMMUNICATION)
            {
                await UploadAllData();
            }
        }

        /// <summary>
        /// Maps one table row onto a record by column title; unknown titles are ignored, missing
        /// columns keep the defaults, and text columns holding a non-string value become empty.
        /// </summary>
        protected static JobLogClass ConvertResourceList2JobLogClass(ResourceList localResource)
        {
            var jobLog = new JobLogClass();

            foreach (var resource in localResource.Data)
            {
                switch (resource.Title)
                {
                    case COLUMN_MACHINEID:
                        jobLog.Machineid = resource.Data as string ?? String.Empty;
                        break;
                    case COLUMN_START_STATE_INDEX:
                        jobLog.StartStateIndex = Convert.ToUInt32(resource.Data);
                        break;
                    case COLUMN_END_STATE_INDEX:
                        jobLog.EndStateIndex = Convert.ToUInt32(resource.Data);
                        break;
                    case COLUMN_JOB_NAME:
                        jobLog.JobName = resource.Data as string ?? String.Empty;
                        break;
                    case COLUMN_PROFILE_NAME:
                        jobLog.ProfileName = resource.Data as string ?? String.Empty;
                        break;
                    case COLUMN_MEDIA_NAME:
                        jobLog.MediaName = resource.Data as string ?? String.Empty;
                        break;
                    case COLUMN_LENGTH:
                        jobLog.Length = Convert.ToUInt32(resource.Data);
                        break;
                    case COLUMN_WIDTH:
                        jobLog.Width = Convert.ToUInt32(resource.Data);
                        break;
                    case COLUMN_JOBID:
                        jobLog.Jobid = resource.Data as string ?? String.Empty;
                        break;
                    case COLUMN_UPLOAD_STATE:
                        jobLog.UploadState = Convert.ToInt32(resource.Data);
                        break;
                }
            }

            return jobLog;
        }

        /// <summary>
        /// Wraps the record in a diagnostician invoke request with operation CREATE_JOBLOG and
        /// sends it. Only a response whose result field is true counts as success; a missing or
        /// null result counts as failure. The outcome is set on the record's UploadState in memory
        /// only, and callers persist it.
        /// </summary>
        protected async Task<JObject> UploadJobLog(JobLogClass jobLog)
        {
            var d2cDiagnosticianObject = new D2CDiagnosticianObjectModel()
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new JObject()
                {
                    ["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.CREATE_JOBLOG.ToString(),
                    ["value"] = JsonParser.FromObject<JObject>(jobLog),
                },
            };
            var req = JsonParser.FromObject<JObject>(d2cDiagnosticianObject) ?? new JObject();
            var res = await this.Request?.Invoke(req)!;
            var resultOK = false;
            if (res.ContainsKey("result"))
            {
                var d2cResult = JsonParser.ToObject<bool?>(res["result"]);
                if (d2cResult != null)
                {
                    resultOK = (bool)d2cResult;
                }
            }
            if (resultOK == true)
            {
                jobLog.UploadState = (int)UPLOAD_STATE.NEVER;
            }
            else
            {
                jobLog.UploadState = (int)UPLOAD_STATE.STANDBY;
                // Failures log the full request and response.
                this._log.GetLogger()?.Info(
                    JsonConvert.SerializeObject(
                        new JObject()
                        {
                            ["result"] = "failed",
                            ["request"] = JsonConvert.SerializeObject(req),
                            ["response"] = JsonConvert.SerializeObject(res),
                        }));
            }
            return res;
        }

        /// <summary>
        /// Writes all ten columns, including UploadState, which is IMMEDE for a freshly finished
        /// record. The machine id is taken from the function again rather than from the record, and
        /// false is returned if no accessor is set.
        /// </summary>
        protected async Task<bool> CreateJobLogToLocalResource(JobLogClass jobLog)
        {
            var resourceList = new ResourceList();
            resourceList.Data.Add(new ResourceList.Resource() { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = this.Machineid() });
            resourceList.Data.Add(new ResourceList.Resource() { Title = COLUMN_START_STATE_INDEX, DataType = "INTEGER", Data = jobLog.StartStateIndex });
            resourceList.Data.Add(new ResourceList.Resource() { Title = COLUMN_END_STATE_INDEX, DataType = "INTEGER", Data = jobLog.EndStateIndex });
            resourceList.Data.Add(new ResourceList.Resource() { Title = COLUMN_JOB_NAME, DataType = "TEXT", Data = jobLog.JobName });
            resourceList.Data.Add(new ResourceList.Resource() { Title = COLUMN_PROFILE_NAME, DataType = "TEXT", Data = jobLog.ProfileName });
            resourceList.Data.Add(new ResourceList.Resource() { Title = COLUMN_MEDIA_NAME, DataType = "TEXT", Data = jobLog.MediaName });
            resourceList.Data.Add(new ResourceList.Resource() { Title = COLUMN_LENGTH, DataType = "INTEGER", Data = jobLog.Length });
            resourceList.Data.Add(new ResourceList.Resource() { Title = COLUMN_WIDTH, DataType = "INTEGER", Data = jobLog.Width });
            resourceList.Data.Add(new ResourceList.Resource() { Title = COLUMN_JOBID, DataType = "TEXT", Data = jobLog.Jobid });
            resourceList.Data.Add(new ResourceList.Resource() { Title = COLUMN_UPLOAD_STATE, DataType = "INTEGER", Data = jobLog.UploadState });
            return await (this.localAccessor?.CreateData(TABLE_NAME, resourceList) ?? Task.Run(() => false));
        }

        /// <summary>
        /// Returns an empty list before an accessor is set; each row goes through
        /// ConvertResourceList2JobLogClass.
        /// </summary>
        protected async Task<List<JobLogClass>> ReadLocalData(string title, ResourceList resourceLists)
        {
            if (this.localAccessor == null) { return new List<JobLogClass>(); }
            var localResource = await this.localAccessor.ReadData(title, resourceLists);
            return localResource.Select((ResourceList data) => {
                return ConvertResourceList2JobLogClass(data);
            }).ToList();
        }

        /// <summary>
        /// Finds the row by machine id and start state index and changes only its upload state, so
        /// any rows sharing both values are updated together.
        /// </summary>
        protected async Task<bool> UpdateJobLogToLocalResource(JobLogClass jobLog)
        {
            var condition = new ResourceList();
            condition.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = this.Machineid() });
            condition.Data.Add(new ResourceList.Resource { Title = COLUMN_START_STATE_INDEX, DataType = "INTEGER", Data = jobLog.StartStateIndex });

            var updateValue = new ResourceList();
            updateValue.Data.Add(new ResourceList.Resource { Title = COLUMN_UPLOAD_STATE, DataType = "INTEGER", Data = jobLog.UploadState });

            return await (this.localAccessor?.UpdateData(TABLE_NAME, condition, updateValue) ?? Task.Run(() => false));
        }

        /// <summary>
        /// Stores the accessor for all later table calls, then declares the schema: machine id and
        /// start index go in the first list, the same pair used as the update condition, and the
        /// other columns in the second.
        /// </summary>
        protected async Task<bool> InitializeJobLogTable(ILocalResourceAccessor accessor)
        {
            this.localAccessor = accessor;

            var resource = new ResourceList();
            resource.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = String.Empty });
            resource.Data.Add(new ResourceList.Resource { Title = COLUMN_START_STATE_INDEX, DataType = "INTEGER", Data = 0 });

            var column = new ResourceList();
            column.Data.Add(new ResourceList.Resource { Title = COLUMN_END_STATE_INDEX, DataType = "INTEGER", Data = 0 });
            column.Data.Add(new ResourceList.Resource { Title = COLUMN_JOB_NAME, DataType = "TEXT", Data = 0 });
            column.Data.Add(new ResourceList.Resource { Title = COLUMN_PROFILE_NAME, DataType = "TEXT", Data = String.Empty });
            column.Data.Add(new ResourceList.Resource { Title = COLUMN_MEDIA_NAME, DataType = "TEXT", Data = String.Empty });
            column.Data.Add(new ResourceList.Resource { Title = COLUMN_LENGTH, DataType = "INTEGER", Data = 0 });
            column.Data.Add(new ResourceList.Resource { Title = COLUMN_WIDTH, DataType = "INTEGER", Data = 0 });
            column.Data.Add(new ResourceList.Resource { Title = COLUMN_JOBID, DataType = "TEXT", Data = String.Empty });
            column.Data.Add(new ResourceList.Resource { Title = COLUMN_UPLOAD_STATE, DataType = "INTEGER", Data = 0 });
            return await this.localAccessor.Initialize(TABLE_NAME, resource, column);
        }

        /// <summary>
        /// Reloads this machine's unsent rows into the two queues and, under network host
        /// communication, sends them at once.
        /// </summary>
        protected virtual async Task InitializeJobLogData()
        {
            // 未アップロードのものを読み込み
            var condition = new ResourceList();
            condition.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = this.Machineid() });
            condition.Data.Add(new ResourceList.Resource { Title = COLUMN_UPLOAD_STATE, DataType = "INTEGER", Data = (int)UPLOAD_STATE.IMMEDE});
            foreach (var uploadData in await ReadLocalData(TABLE_NAME, condition))
            {
                this.ImmedeJobLogQueue.Enqueue(uploadData);
            }
            condition = new ResourceList();
            condition.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = this.Machineid() });
            // Rows whose last send failed go to the retry queue.
            condition.Data.Add(new ResourceList.Resource { Title = COLUMN_UPLOAD_STATE, DataType = "INTEGER", Data = (int)UPLOAD_STATE.STANDBY });
            foreach (var retryData in await ReadLocalData(TABLE_NAME, condition))
            {
                this.RetryJobLogQueue.Enqueue(retryData);
            }
            // This flag is set only here, so the retry pass in UploadAllData runs once after each
            // Initialize.
            this.retrySendRequest = true;

            if (this.printerConnectionSetting == PrinterConnectSettingsEnum.NETWORK_HOST_COMMUNICATION)
            {
                await UploadAllData();
            }
        }

        /// <summary>
        /// Sends each queued immediate record, then, when retrySendRequest is set, each retry
        /// record once. Failures from both passes are collected and put back on RetryJobLogQueue
        /// only after the passes, so a record is sent at most once per call.
        /// </summary>
        private async Task UploadAllData()
        {
            if (sendingFlag == true) { return; }
            Queue<JobLogClass> retryQueue = new Queue<JobLogClass>();
            while (this.ImmedeJobLogQueue.IsEmpty == false)
            {
                JobLogClass log;
                if (this.ImmedeJobLogQueue.TryDequeue(out log) == false) { break; }
                await UploadJobLog(log);
                // Both outcomes are written back: NEVER on success, STANDBY on failure.
                await UpdateJobLogToLocalResource(log);
                if (log.UploadState == (int)UPLOAD_STATE.STANDBY) { retryQueue.Enqueue(log); }
            }

            if (retrySendRequest == true)
            {
                retrySendRequest = false;
                while (this.RetryJobLogQueue.IsEmpty == false)
                {
                    JobLogClass log;
                    if (this.RetryJobLogQueue.TryDequeue(out log) == false) { break; }
                    await UploadJobLog(log);
                    // A retried record that fails again is not rewritten, since its row already
                    // holds STANDBY.
                    if (log.UploadState == (int)UPLOAD_STATE.NEVER)
                    {
                        await UpdateJobLogToLocalResource(log);
                    }
                    else if (log.UploadState == (int)UPLOAD_STATE.STANDBY) { retryQueue.Enqueue(log); }
                }
            }

            while (retryQueue.Count != 0)
            {
                this.RetryJobLogQueue.Enqueue(retryQueue.Dequeue());
            }

            // Resets the periodic timer so ExecutePeriodicProcess waits another five seconds.
            lastUpdateTime = DateTimeOffset.Now;
            sendingFlag = false;
        }

    }
}
