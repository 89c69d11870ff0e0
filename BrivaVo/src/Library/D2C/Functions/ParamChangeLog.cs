/*
 * Records printer parameter changes as flattened path/value entries, saves each to a local storage
 * table and uploads them through a caller-supplied request function. Initialize creates the table,
 * snapshots the current JObject parameters, reloads unsent rows (upload state 0) into the
 * immediate queue and failed rows (state 2) into the retry queue, then uploads if IoT use is
 * permitted. ExexuteParameterChangeProcess diffs each incoming value against the snapshot and
 * stores one row per changed leaf. ExecutePeriodicProcess and UploadAllData drain the queues,
 * setting state 1 on success and 2 on failure. lastUpdateTime is MinValue while a drain runs,
 * which keeps periodic drains from overlapping it.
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
    /// Implements ID2CFunctions; callers must await Initialize before change events are processed,
    /// because ExexuteParameterChangeProcess returns early until bInitialize is set.
    /// </summary>
    class ParamChangeLog : ID2CFunctions
    {
        #region constant
        /// <summary>
        /// The table name and column titles are reused for table creation, read filters, inserts
        /// and updates, so all of them must stay consistent with each other.
        /// </summary>
        private const string TABLE_NAME = "InkjetPrintParameterChangeLogTable";
        private const string COLUMN_MACHINEID = "Machineid";
        private const string COLUMN_CHANGE_DATE_TIME = "ChangeDateTime";
        private const string COLUMN_TYPE = "Type";
        private const string COLUMN_VALUE = "Value";
        private const string UPLOAD_STATE = "UploadState";

        /// <summary>
        /// Default set of parameter keys; it is reached only through ParamKeyList, which a subclass
        /// may override to change both the snapshot keys and Matchd2cKey.
        /// </summary>
        private readonly string[] ParamChangeLogD2CKeys = new string[]
        {
            ParameterCommonEnum.PRODUCT_NAME.ToString(),
            ParameterCommonEnum.FIRMWARE_VERSION.ToString(),
            ParameterCommonEnum.DEVICE_DPI_FEED.ToString(),
            ParameterCommonEnum.DEVICE_DPI_SCAN.ToString(),
            ParameterCommonEnum.PRINTER_HEAD_NUM.ToString(),
            ParameterCommonEnum.INK_SUPPLY_UNIT_SLOT_NUM.ToString(),
            ParameterCommonEnum.CURRENT_PRESET.ToString(),
            ParameterCommonEnum.TOOL_POSITION_FEED.ToString(),
            ParameterCommonEnum.TOOL_POSITION_SCAN.ToString(),
            ParameterCommonEnum.SETUP_SHEET_TYPE.ToString(),
            ParameterCommonEnum.INK_IC_UID.ToString(),
            ParameterCommonEnum.INK_IC_PRODUCTION_DATE.ToString(),
            ParameterCommonEnum.INK_IC_CONSUMPTION.ToString(),
            ParameterCommonEnum.INK_IC_START_DATE.ToString(),
            ParameterCommonEnum.INK_IC_CAPACITY.ToString(),
            ParameterCommonEnum.INK_IC_PRODUCT_NUMBER.ToString(),
            ParameterCommonEnum.INK_IC_VERSION.ToString(),
            ParameterCommonEnum.INK_IC_KIND.ToString(),
            ParameterCommonEnum.INK_IC_COLOR.ToString(),
            ParameterCommonEnum.INK_IC_MAKER.ToString(),
            ParameterCommonEnum.INK_IC_REGION.ToString(),
            ParameterCommonEnum.INK_IC_EXPIRATION_TERM.ToString(),
            ParameterCommonEnum.INK_IC_INSERT_COUNT.ToString(),
            ParameterCommonEnum.INK_IC_EMPTY_COUNT.ToString(),
            ParameterCommonEnum.ACTUAL_WORK_AREA_WIDTH.ToString(),
            ParameterCommonEnum.ACTUAL_WORK_AREA_LENGTH.ToString(),
            ParameterCommonEnum.MEDIA_GAP_ADJUST.ToString(),
            ParameterCommonEnum.MEDIA_GAP_ADJUST_DETAIL.ToString(),
            ParameterCommonEnum.FEED_CALIBRATION.ToString(),
            ParameterCommonEnum.SCAN_INTERVAL.ToString(),
            ParameterCommonEnum.SHEET_VACUUM.ToString(),
            ParameterCommonEnum.SCAN_MOTION_TYPE.ToString(),
            ParameterCommonEnum.SLEEP_INTERVAL.ToString(),
            ParameterCommonEnum.MAC_ADDRESS.ToString(),
            ParameterCommonEnum.IP_ADDRESS.ToString(),
            ParameterCommonEnum.SUBNET_MASK.ToString(),
            ParameterCommonEnum.DEFAULT_GATE_WAY.ToString(),
            ParameterCommonEnum.PERIODIC_CLEANING_TERM_MODE.ToString(),
            ParameterCommonEnum.PERIODIC_CLEANING_TERM_TIME.ToString(),
            ParameterCommonEnum.PRESET_SETTING_NAME.ToString(),
            ParameterCommonEnum.PAUSE_JOB_BY_INK_EMPTY.ToString(),
            ParameterCommonEnum.PRODUCT_SERIAL_NUMBER.ToString(),
            ParameterCommonEnum.INSTALLED_INK.ToString(),
            ParameterCommonEnum.USER_TIME.ToString(),
            ParameterCommonEnum.CIRCULATION_INTERVAL.ToString(),
            ParameterCommonEnum.DHCP.ToString(),
            ParameterCommonEnum.PEOS_SYSTEM_SWITCH.ToString(),
            ParameterCommonEnum.MULTI_SENSOR_MANUAL_LED.ToString(),
            ParameterCommonEnum.REQUEST_TEST_PRINT.ToString()
        };
        #endregion

        #region テーブル定義

        /// <summary>
        /// ローカルストレージ用のクラス
        /// </summary>
        [JsonObject("paramchangelogclass")]
        public class ParamChangeLogClass
        {
            /// <summary>
            /// アップロードステータス
            /// </summary>
            [JsonIgnore]
            public int UploadState = 0;

            /// <summary>
            /// マシンid
            /// </summary>
            [JsonProperty("machineid")]
            public string Machineid = string.Empty;

            /// <summary>
            /// 変更日時(ISO 8601)
            /// </summary>
            [JsonProperty("changedatetime")]
            public string ChangeDateTime = BrivaVo.Common.Utility.DateTime.DatetimeStrFormat(DateTimeOffset.Now);

            /// <summary>
            /// パラメーター種別
            /// </summary>
            [JsonProperty("paramtype")]
            public string ParamType = string.Empty;

            /// <summary>
            /// パラメーター値
            /// </summary>
            [JsonProperty("paramvalue")]
            public string ParamValue = string.Empty;
        }

        #endregion

        #region クラス定義

        /// <summary>
        /// Used only to record failed uploads in UploadParamChangeLog.
        /// </summary>
        protected readonly Log _log = null;
        /// <summary>
        /// Invoked on every read filter, insert and update, so the ID in use is fetched at each
        /// call rather than stored.
        /// </summary>
        private readonly Func<string> Machineid;
        /// <summary>
        /// Receives the serialized D2C request and returns the response JObject; a "result" that
        /// converts to true counts as a successful upload.
        /// </summary>
        private readonly Func<JObject, Task<JObject>> Request;

        /// <summary>
        /// Null until Initialize runs; ExecutePeriodicProcess returns early while it is null, and
        /// the create and update helpers then yield false.
        /// </summary>
        private ILocalResourceAccessor localAccessor;
        /// <summary>
        /// Gates the snapshot and the reload of stored rows in Initialize.
        /// </summary>
        private bool InitializeResult = false;         // ローカルストレージの作成に成功したかどうか

        protected PrinterParameter Parameter = null;    // プリンタパラメーター
        /// <summary>
        /// Uploads of any kind run only while this equals IOT_USAGE_PERMITTED.
        /// </summary>
        private PrinterConnectSettingsEnum printerConnectionSetting = 0;
        /// <summary>
        /// Set only after a successful reload in Initialize and cleared by the first UploadAllData,
        /// so the retry queue is drained by at most one UploadAllData per Initialize;
        /// ExecutePeriodicProcess never drains it.
        /// </summary>
        private bool retrySendRequest = false;
        /// <summary>
        /// Set at the end of Initialize, whether or not the storage table was created.
        /// </summary>
        protected bool bInitialize = false;

        /// <summary>
        /// Returns a fresh list on each call.
        /// </summary>
        protected virtual List<string> ParamKeyList()
        {
            return ParamChangeLogD2CKeys.ToList();
        }

        /// <summary>
        /// Last known JObject per key, the baseline for diffs; only JObject values are ever stored
        /// here.
        /// </summary>
        protected readonly Dictionary<string, JObject> JsonValueParamDict = new Dictionary<string, JObject>();      // dictにないものは、処理の最後に登録(初期化)される
        /// <summary>
        /// Entries already written to storage with state 0 and waiting for their first upload.
        /// </summary>
        private readonly ConcurrentQueue<ParamChangeLogClass> ImmedeParamChangeLogQueue = new ConcurrentQueue<ParamChangeLogClass>();
        /// <summary>
        /// Entries whose upload set state 2.
        /// </summary>
        private readonly ConcurrentQueue<ParamChangeLogClass> RetryParamChangeLogQueue = new ConcurrentQueue<ParamChangeLogClass>();
        protected Dictionary<string, JObject> JsonValueParamDictforMachine = new Dictionary<string, JObject>();      // dictにないものは、処理の最後に登録(初期化)される
        /// <summary>
        /// Starts at MinValue so the first event is accepted; afterwards it holds the newest
        /// accepted event time.
        /// </summary>
        private DateTimeOffset lastParameterChangeGetTime = DateTimeOffset.MinValue;
        /// <summary>
        /// Starts at construction time, so the first periodic drain waits more than five seconds;
        /// MinValue marks a drain in progress.
        /// </summary>
        private DateTimeOffset lastUpdateTime = DateTimeOffset.Now;
        #endregion

        #region コンストラクタ
        //--------------------------------------------------------------------------------------
        /// <summary>インスタンスの新規生成</summary>
        /// <param name="machineid">一意のマシンID</param>
        /// <param name="request">ユーザー定義のD2C実行用ファンクション</param>
        /// <param name="parameter">パラメータ情報</param>
        //--------------------------------------------------------------------------------------
        public ParamChangeLog(Func<string> machineid, Func<JObject, Task<JObject>> request, PrinterParameter parameter, Log log)
        {
            Machineid = machineid;
            Request = request;
            this.Parameter = parameter;
            _log = log;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// Must complete before change events are processed; it also sets the connection setting
        /// that gates later uploads.
        /// </summary>
        public async Task Initialize(ILocalResourceAccessor accessor, PrinterConnectSettingsEnum connectionSetting)
        {
            localAccessor = accessor;
            printerConnectionSetting = connectionSetting;

            #region ローカルストレージ用テーブルの作成
            // resources holds the machine id, change time and type columns, the same three that
            // UpdateParamChangeLogToLocalResource matches on; values holds the value and
            // upload-state columns.
            ResourceList resources = new ResourceList();
            resources.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = string.Empty });
            resources.Data.Add(new ResourceList.Resource { Title = COLUMN_CHANGE_DATE_TIME, DataType = "TEXT", Data = DateTimeOffset.Now.ToString("yyyy-MM-ddTHH:mm:sszzz") });
            resources.Data.Add(new ResourceList.Resource { Title = COLUMN_TYPE, DataType = "TEXT", Data = string.Empty });

            ResourceList values = new ResourceList();
            values.Data.Add(new ResourceList.Resource { Title = COLUMN_VALUE, DataType = "TEXT", Data = string.Empty });
            values.Data.Add(new ResourceList.Resource { Title = UPLOAD_STATE, DataType = "INTEGER", Data = 0 });

            // On failure there is no snapshot, no reload and retrySendRequest stays false, yet the
            // upload below and bInitialize still run.
            InitializeResult = await localAccessor.Initialize(TABLE_NAME, resources, values);
            #endregion

            #region ローカルストレージに生成成功した時、ローカルストレージからデータを読み込む
            if (InitializeResult)
            {
                // この時点でのパラメータを保存しておく。
                InitializeJsonValueParamDict(Parameter);

                #region 未アップロードの変更履歴を取得してくる
                // Rows of the current machine that were stored but never uploaded successfully.
                ResourceList filter = new ResourceList();
                filter.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = Machineid() });
                filter.Data.Add(new ResourceList.Resource { Title = UPLOAD_STATE, DataType = "INTEGER", Data = 0 });
                var immediately = (await localAccessor.ReadData(TABLE_NAME, filter))
                    .Select((data) =>
                    {
                        return ConvertResourceList2ParamChangeLogClass(data);
                    })
                    .ToList();
                foreach (var log in immediately)
                {
                    ImmedeParamChangeLogQueue.Enqueue(log);
                }

                // Rows that failed earlier go to the retry queue; rows with state 1 are not loaded
                // at all.
                filter = new ResourceList();
                filter.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = Machineid() });
                filter.Data.Add(new ResourceList.Resource { Title = UPLOAD_STATE, DataType = "INTEGER", Data = 2 });
                var retries = (await localAccessor.ReadData(TABLE_NAME, filter))
                    .Select((data) =>
                    {
                        return ConvertResourceList2ParamChangeLogClass(data);
                    })
                    .ToList();
                foreach (var log in retries)
                {
                    RetryParamChangeLogQueue.Enqueue(log);
                }
                #endregion

                // Allows the next UploadAllData to send the reloaded failures once.
                retrySendRequest = true;

            }
            #endregion

            #region ローカルストレージからアップロード
            if (printerConnectionSetting == PrinterConnectSettingsEnum.IOT_USAGE_PERMITTED)
            {
                await UploadAllData();
            }
            #endregion
            
            // From here on, ExexuteParameterChangeProcess accepts events.
            bInitialize = true;
        }

        /// <summary>
        /// D2C対応キーかどうか
        /// </summary>
        /// <param name="key">D2Cで扱うキー</param>
        /// <returns>true:D2C対応/false:D2C対応でない</returns>
        public bool Matchd2cKey(string key)
        {
            // List<string>.Contains uses ordinal, case-sensitive comparison, so the key must match
            // the enum name exactly.
            return ParamKeyList().Contains(key);
        }

        /// <summary>
        /// パラメータ変更ログのメイン処理（非同期）
        /// </summary>
        /// <param name="key">パラメータのキー</param>
        /// <param name="value">パラメータの値</param>
        /// <param name="dateTime">パラメータの変更を検知した日時（ローカルコンピュータの日時※PE-OS更新日時は不可）</param>
        /// <returns></returns>
        public async Task ExexuteParameterChangeProcess(string key, object value, DateTimeOffset dateTime)
        {
            if (!bInitialize)
            {
                return;
            }

            // Events older than the newest accepted one are dropped; for example, an event at
            // 10:00:05 followed by one at 10:00:03 drops the second, while an equal timestamp is
            // accepted.
            if (dateTime < lastParameterChangeGetTime)
            {
                return;
            }

            #region 変更箇所特定
            lastParameterChangeGetTime = dateTime;
            var changedPramDict = new Dictionary<string, object>();
            // Captured before the dictionary is overwritten below, so the diff compares against
            // the previous value.
            var pastParam = JsonValueParamDict.ContainsKey(key) ? JsonValueParamDict[key] : null;

            // Non-JObject values are not stored, so for a key without a stored JObject pastParam
            // stays null and any non-null scalar is recorded on every call.
            if (value is JObject postedJObject)
            {
                if (JsonValueParamDict.ContainsKey(key))
                {
                    JsonValueParamDict[key] = postedJObject;
                }
                else
                {
                    JsonValueParamDict.Add(key, postedJObject);
                }
            }
            // Flattens the differences into "key/child/grandchild" paths mapped to their new
            // values.
            GetChangedKeyValuePairDict(key, value, pastParam, ref changedPramDict);
            #endregion

            #region 変更値を送信
            foreach (var changedPram in changedPramDict)
            {
                // Rows are written one at a time; each awaits its insert before the next starts.
                await PostChangedPramToLocalResource(changedPram.Key, changedPram.Value, dateTime);
            }
            #endregion
        }

        /// <summary>
        /// 定期的な処理
        /// </summary>
        /// <returns></returns>
        public async Task ExecutePeriodicProcess()
        {
            #region ローカルストレージからアップロード
            if (localAccessor == null)
            {
                return;
            }

            // MinValue means this method or UploadAllData is already draining, so this call skips.
            if (lastUpdateTime == DateTimeOffset.MinValue)
            {
                return;
            }

            if (printerConnectionSetting != PrinterConnectSettingsEnum.IOT_USAGE_PERMITTED)
            {
                return;
            }

            // Example: a drain that ended at 12:00:00 allows the next at 12:00:06 but not at
            // 12:00:05, since exactly 5 seconds is not greater than 5.
            if (5 < DateTimeOffset.Now.Subtract(lastUpdateTime).TotalSeconds)
            {
                // Marks the drain as running so overlapping calls return at the MinValue check
                // above.
                lastUpdateTime = DateTimeOffset.MinValue;
                try
                {
                    while (!ImmedeParamChangeLogQueue.IsEmpty)
                    {
                        // TryDequeue fails only if another consumer emptied the queue after the
                        // IsEmpty check, so the loop stops.
                        if (!ImmedeParamChangeLogQueue.TryDequeue(out ParamChangeLogClass log))
                        {
                            break;
                        }

                        // UploadParamChangeLog sets UploadState, and the update then writes that
                        // state to the matching storage row, so the order matters.
                        await UploadParamChangeLog(log);
                        await UpdateParamChangeLogToLocalResource(log);
                        // Failures wait in the retry queue; this method never re-sends them.
                        if (2 == log.UploadState)
                        {
                            RetryParamChangeLogQueue.Enqueue(log);
                        }
                        log = null;
                    }
                }
                finally
                {
                    // Restores the timestamp even if an upload throws, so later drains are not
                    // blocked permanently.
                    lastUpdateTime = DateTimeOffset.Now;
                }
            }
            #endregion
        }

        /// <summary>
        /// IoT使用設定の更新処理
        /// </summary>
        /// <param name="connectionSetting">IoT使用設定</param>
        /// <returns></returns>
        public async Task ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum connectionSetting)
        {
            // Stored before the check, so switching to any other setting stops periodic uploads
            // from then on.
            printerConnectionSetting = connectionSetting;
            if (printerConnectionSetting == PrinterConnectSettingsEnum.IOT_USAGE_PERMITTED)
            {
                // ローカルストレージに保存しているログを全てアップロードする
                await UploadAllData();
            }
        }
        #endregion

        #region privateメソッド

        /// <summary>
        /// ParamChangeLogクラスに変換する
        /// </summary>
        /// <param name="localResource">変換するResourceList</param>
        /// <returns>ParamChangeLogクラス</returns>
        private static ParamChangeLogClass ConvertResourceList2ParamChangeLogClass(ResourceList localResource)
        {
            // A new instance defaults ChangeDateTime to the current time, which a stored change
            // time column overwrites.
            ParamChangeLogClass data = new ParamChangeLogClass();

            foreach (var resource in localResource.Data)
            {
                switch (resource.Title)
                {
                    case COLUMN_MACHINEID:
                        data.Machineid = resource.Data?.ToString() ?? string.Empty;
                        break;
                    case COLUMN_CHANGE_DATE_TIME:
                        data.ChangeDateTime = resource.Data?.ToString() ?? string.Empty;
                        break;
                    case COLUMN_TYPE:
                        data.ParamType = resource.Data?.ToString() ?? string.Empty;
                        break;
                    case COLUMN_VALUE:
                        data.ParamValue = resource.Data?.ToString() ?? string.Empty;
                        break;
                    case UPLOAD_STATE:
                        var _uploadState = resource.Data?.ToString();
                        // A missing or non-numeric state becomes 0, so the row is treated as never
                        // uploaded.
                        if (!int.TryParse(_uploadState, out data.UploadState))
                        {
                            data.UploadState = 0;
                        }
                        break;
                    // Columns not listed here are ignored.
                    default:
                        break;
                }
            }

            return data;
        }


        /// <summary>
        /// パラメータ変更ログをD2Cに送信
        /// </summary>
        /// <param name="paramChangeLog">送信するパラメータに変更ログテーブルと一致している必要がある</param>
        /// <returns></returns>
        private async Task<JObject> UploadParamChangeLog(ParamChangeLogClass paramChangeLog)
        {
            // The log is sent under the CREATE_PARAM_CHANGE operation; UploadState carries
            // JsonIgnore, so the payload holds only machineid, changedatetime, paramtype and
            // paramvalue.
            var d2cDiagnosticianObjectModel = new D2CDiagnosticianObjectModel
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new JObject
                {
                    ["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.CREATE_PARAM_CHANGE.ToString(),
                    ["value"] = JsonParser.FromObject<JObject>(paramChangeLog)
                }
            };
            // An empty JObject is sent if serialization of the request yields null.
            var json_Result = await Request(JsonParser.FromObject<JObject>(d2cDiagnosticianObjectModel) ?? new JObject());

            // Only an explicit true counts; a missing result, false, or a null that converts to
            // null sets state 2.
            if (json_Result.ContainsKey("result") && JsonParser.ToObject<bool?>(json_Result["result"]) is true)
            {
                paramChangeLog.UploadState = 1;
            }
            else
            {
                paramChangeLog.UploadState = 2;
                // The failure record holds the request and the response each as a serialized
                // string inside one JSON object.
                _log.GetLogger()?.Info(JsonConvert.SerializeObject( new JObject {
                    ["result"] = "failed",
                    ["request"] = JsonConvert.SerializeObject(d2cDiagnosticianObjectModel),
                    ["response"] = JsonConvert.SerializeObject(json_Result)
                }));
            }

            return json_Result;
        }

        /// <summary>
        /// パラメータ変更ログをローカルストレージに作成
        /// </summary>
        /// <param name="paramChangeLog">作成するローカルストレージのクラス</param>
        /// <returns>処理結果 true:作成成功/false:作成失敗</returns>
        private async Task<bool> CreateParamChangeLogToLocalResource(ParamChangeLogClass paramChangeLog)
        {
            // Uses the current Machineid() rather than paramChangeLog.Machineid.
            ResourceList localResource = new ResourceList();
            localResource.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = Machineid() });
            localResource.Data.Add(new ResourceList.Resource { Title = COLUMN_CHANGE_DATE_TIME, DataType = "TEXT", Data = paramChangeLog.ChangeDateTime });
            localResource.Data.Add(new ResourceList.Resource { Title = COLUMN_TYPE, DataType = "TEXT", Data = paramChangeLog.ParamType });
            localResource.Data.Add(new ResourceList.Resource { Title = COLUMN_VALUE, DataType = "TEXT", Data = paramChangeLog.ParamValue });
            localResource.Data.Add(new ResourceList.Resource { Title = UPLOAD_STATE, DataType = "INTEGER", Data = paramChangeLog.UploadState });

            // Without an accessor the result is false, so the caller does not enqueue the entry.
            return await (localAccessor?.CreateData(TABLE_NAME, localResource) ?? Task.Run(() => { return false; }));
        }

        /// <summary>
        /// パラメータ変更ログをローカルストレージに更新
        /// </summary>
        /// <param name="paramChangeLog">更新するローカルストレージのパラメータ変更ログクラス</param>
        /// <returns>処理結果 true:更新成功/false:更新失敗</returns>
        private async Task<bool> UpdateParamChangeLogToLocalResource(ParamChangeLogClass paramChangeLog)
        {
            // Rows are matched on machine id, change time string and type; any rows sharing all
            // three get the same state.
            ResourceList localResourceWhere = new ResourceList();
            localResourceWhere.Data.Add(new ResourceList.Resource { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = Machineid() });
            localResourceWhere.Data.Add(new ResourceList.Resource { Title = COLUMN_CHANGE_DATE_TIME, DataType = "TEXT", Data = paramChangeLog.ChangeDateTime });
            localResourceWhere.Data.Add(new ResourceList.Resource { Title = COLUMN_TYPE, DataType = "TEXT", Data = paramChangeLog.ParamType });

            ResourceList localResourceValue = new ResourceList();
            // Only the upload state is rewritten; the stored value stays as inserted.
            localResourceValue.Data.Add(new ResourceList.Resource { Title = UPLOAD_STATE, DataType = "INTEGER", Data = paramChangeLog.UploadState });

            return await (localAccessor?.UpdateData(TABLE_NAME, localResourceWhere, localResourceValue) ?? Task.Run(() => { return false; }));
        }

        /// <summary>
        /// 初期JsonValueParamDictInitializeJsonValueParamDictを設定する処理
        /// </summary>
        /// <param name="parameter"></param>
        private void InitializeJsonValueParamDict(PrinterParameter parameter)
        {
            JObject json;
            foreach (var key in ParamKeyList())
            {
                // Only parameters that are JObjects are snapshotted; others leave no baseline
                // entry.
                json = parameter.GetParameter(key) as JObject;
                if (json != null)
                {
                    // Dictionary.Add throws on a key already present, so this expects a dictionary
                    // that does not yet hold these keys, as on the first Initialize.
                    JsonValueParamDict.Add(key, json);
                }
            }
        }

        /// <summary>
        /// 変更したjson差分を更新する（dictにあるのは変化するのが前提）
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        protected virtual void UpdateJsonValueParamDict(string key, object value)
        {
            // Only replaces keys already present; a non-JObject value resets the entry to an empty
            // JObject.
            if (JsonValueParamDict.ContainsKey(key))
            {
                JsonValueParamDict[key] = value is JObject jObject ? jObject : new JObject();
            }
        }

        /// <summary>
        /// 変更したパラメーターのリストを返す
        /// </summary>
        /// <param name="key"></param>
        /// <param name="changedPrams"></param>
        /// <param name="pastParams"></param>
        /// <param name="paramDict"></param>
        private void GetChangedKeyValuePairDict(string key, object changedPrams, object pastParams, ref Dictionary<string, object> paramDict)
        {
            // Recurses into JObjects, extending the path with "/" and the property name at each
            // level; any other value, including a JArray, is recorded whole as a leaf.
            if (changedPrams is JObject jObject)
            {
                foreach (var (_key, value) in jObject)
                {
                    if(pastParams is JObject past)
                    {
                        // Unchanged subtrees are skipped; past[_key] is null when the old object
                        // lacks the property.
                        if (!JToken.DeepEquals(value, past[_key]))
                        {
                            // Example: key "A", old {"x":1,"y":{"z":2}}, new {"x":1,"y":{"z":3}}:
                            // x is equal and skipped, y recurses as "A/y", then z reaches the leaf
                            // branch and adds "A/y/z" → 3.
                            GetChangedKeyValuePairDict(key + "/" + _key, value, past[_key], ref paramDict);
                        }
                    }
                    else
                    {
                        // With no previous object, every leaf under this value is recorded.
                        GetChangedKeyValuePairDict(key + "/" + _key, value, null, ref paramDict);
                    }
                }
            }
            else if (changedPrams != pastParams)
            {
                // Add throws on a duplicate path; paths are distinct within one call because
                // property names in one JObject are distinct.
                paramDict.Add(key, changedPrams);
            }
        }

        /// <summary>
        /// 変更箇所をローカルストレージに保存する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="param"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private async Task PostChangedPramToLocalResource(string key, object param, DateTimeOffset dateTime)
        {
            // The insert and enqueue run on the thread pool, and the caller still awaits their
            // completion.
            await Task.Run(async () =>
                {
                    var date = dateTime;

                    // リクエスト用のクラスを作成
                    ParamChangeLogClass paramChangeLog = new ParamChangeLogClass()
                    {
                        Machineid = Machineid(),
                        ChangeDateTime = BrivaVo.Common.Utility.DateTime.DatetimeStrFormat(date),
                        ParamType = key ?? "",
                        ParamValue = param?.ToString() ?? string.Empty,
                        UploadState = 0
                    };

                    // ローカルストレージにリクエスト用のクラスを送り、保存する
                    if (await CreateParamChangeLogToLocalResource(paramChangeLog))
                    {
                        // ローカルストレージに登録に成功したら、アップロードキューに入れる
                        ImmedeParamChangeLogQueue.Enqueue(paramChangeLog);
                    }
                });
        }

        /// <summary>
        /// IoT使用設定がON間のパラメータ変更ログをD2Cサーバにアップロード
        /// </summary>
        /// <returns></returns>
        private async Task UploadAllData()
        {
            // Failures from both loops collect here and join RetryParamChangeLogQueue only after
            // both drains; enqueuing them directly would let the retry loop pick them up again
            // within the same pass.
            var retryQueue = new Queue<ParamChangeLogClass>();
            // Blocks ExecutePeriodicProcess from starting a concurrent drain.
            lastUpdateTime = DateTimeOffset.MinValue;
            try
            {
                while (!ImmedeParamChangeLogQueue.IsEmpty)
                {
                    if (!ImmedeParamChangeLogQueue.TryDequeue(out ParamChangeLogClass log))
                    {
                        break;
                    }
                    await UploadParamChangeLog(log);
                    await UpdateParamChangeLogToLocalResource(log);
                    if (2 == log.UploadState)
                    {
                        retryQueue.Enqueue(log);
                    }
                    log = null;
                }

                // Cleared before draining, so the retry queue is sent only on this first pass
                // after Initialize.
                if (retrySendRequest)
                {
                    retrySendRequest = false;
                    while (!RetryParamChangeLogQueue.IsEmpty)
                    {
                        if (!RetryParamChangeLogQueue.TryDequeue(out ParamChangeLogClass log))
                        {
                            break;
                        }
                        await UploadParamChangeLog(log);
                        await UpdateParamChangeLogToLocalResource(log);
                        if (2 == log.UploadState)
                        {
                            retryQueue.Enqueue(log);
                        }
                        log = null;
                    }
                }

                foreach (var log in retryQueue)
                {
                    RetryParamChangeLogQueue.Enqueue(log);
                }
            }
            finally
            {
                // Restores the timestamp even after an exception, so periodic drains resume more
                // than five seconds later.
                lastUpdateTime = DateTimeOffset.Now;
            }
        }
        #endregion

    }
}
