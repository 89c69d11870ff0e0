/*
 * Records changes to a fixed set of printer parameters, stores each change as a row in a local
 * table and uploads the rows through a request delegate. A parameter-change call compares the
 * current parameter value with the last value seen, splits nested JSON values into slash-joined
 * leaf keys, and inserts one row per changed leaf before queuing it. Initialize must run first: it
 * creates the table, seeds the last-seen values, and reloads unsent and failed rows into the
 * immediate and retry queues. Upload passes run on initialization, on switching to Online, and
 * from the periodic call. Each pass marks every row as sent or failed in the table.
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
    /// Callers are expected to call Initialize, then feed changes through
    /// ExexuteParameterChangeProcess and drive uploads with ExecutePeriodicProcess and
    /// ExecuteConnectionSettingsChanged.
    /// </summary>
    internal class NotificationParamChangeLog : ID2CFunctions
	{
		#region 定数定義

		private const string TABLE_NAME = "NotificationParameterChangeLogTable";

		private const string COLUMN_MACHINEID = "Machineid";
		private const string COLUMN_CHANGE_DATE_TIME = "ChangeDateTime";
		private const string COLUMN_TYPE = "Type";
		private const string COLUMN_VALUE = "Value";
		private const string UPLOAD_STATE = "UploadState";

		#endregion

		#region D2Cキーと発生抑制時間

		/// <summary>
		/// Maps each tracked parameter name to its suppression interval. A key changed again within
		/// this interval after its last recorded change is parked in the pending list instead of
		/// being logged at once.
		/// </summary>
		private readonly Dictionary<string, TimeSpan> ParamChangeLogD2CKeys = new Dictionary<string, TimeSpan>() 
		{
			{ $"{ParameterCommonEnum.B_WARNING_DRAIN_BOTTLE}", new TimeSpan(0,5,0)},
			{ $"{ParameterCommonEnum.B_WARNING_HEAD_PROTECTION}", new TimeSpan(0,5,0)},
			{ $"{ParameterCommonEnum.B_WARNING_MANUAL_CLEANING}", new TimeSpan(0,5,0)},
			{ $"{ParameterCommonEnum.B_WARNING_WIPER_CHANGE}", new TimeSpan(0,5,0)},
			{ $"{ParameterCommonEnum.WORK_AREA_LENGTH}", new TimeSpan(0,5,0)},
			{ $"{ParameterCommonEnum.B_SERVICE_MODE_PROTECT}", new TimeSpan(0,10,0)},
		};

		/// <summary>
		/// Subclasses can override this to track a different key set; every lookup of tracked keys
		/// and intervals goes through this method, not the field.
		/// </summary>
		protected virtual Dictionary<string, TimeSpan> ParamList()
        {
			return ParamChangeLogD2CKeys;
        }
		#endregion

		#region フィールド
		private readonly Func<string> Machineid;
		private readonly Func<JObject, Task<JObject>> Request;
		private BrivaVo.Common.Interface.ILocalResourceAccessor localAccessor;
		private bool InitializeResult = false;
		protected PrinterParameter Parameter;
		/// <summary>
		/// Keys whose change arrived inside their suppression interval; the periodic process
		/// re-examines them. A key can be added more than once.
		/// </summary>
		protected readonly ConcurrentBag<string> ParamPendingList = new ConcurrentBag<string>();
		/// <summary>
		/// Last value seen per key, used as the baseline for change detection; it is replaced only
		/// when a change is actually logged.
		/// </summary>
		protected readonly Dictionary<string, object> PastParameterDictionary = new Dictionary<string, object>();
		/// <summary>
		/// Time of the last logged change per key, used with the ParamList interval to decide
		/// suppression.
		/// </summary>
		protected readonly Dictionary<string, DateTimeOffset> UploadDateTimeDictionary = new Dictionary<string, DateTimeOffset>();
		private readonly ConcurrentQueue<ParamChangeLogClass> ImmedeParamChangeLogQueue = new ConcurrentQueue<ParamChangeLogClass>();
		private readonly ConcurrentQueue<ParamChangeLogClass> RetryParamChangeLogQueue = new ConcurrentQueue<ParamChangeLogClass>();
		protected Dictionary<string, JObject> JsonValueParamDictforMachine = new Dictionary<string, JObject>();

		/// <summary>
		/// Latest change time accepted; changes stamped earlier than this are dropped as out of
		/// order.
		/// </summary>
		private DateTimeOffset lastParameterChangeGetTime = DateTimeOffset.MinValue;
		/// <summary>
		/// Doubles as a busy marker: it is set to MinValue while an upload pass runs, and the
		/// periodic process returns early while it holds that value.
		/// </summary>
		private DateTimeOffset lastUpdateTime = DateTimeOffset.Now;
		private PrinterConnectSettingsEnum printerConnectionSetting;

		/// <summary>
		/// Set only after Initialize reloads rows, so the retry queue is sent by the next
		/// UploadAllData call only and is then cleared.
		/// </summary>
		private bool retrySendRequest = false;
		protected bool bInitialize = false;
		protected readonly Log _log;

		#endregion
		#region パラメータ変更ログ送信クラス定義

		[JsonObject("paramchangelogclass")]
		public class ParamChangeLogClass
		{
			/// <summary>
			/// Kept out of the JSON payload; it is stored only in the local table.
			/// </summary>
			[JsonIgnore]
			public int UploadState = 0;
			[JsonProperty("machineid")]
			public string Machineid = string.Empty;

			[JsonProperty("changedatetime")]
			public string ChangeDateTime = BrivaVo.Common.Utility.DateTime.DatetimeStrFormat(DateTimeOffset.Now);

			[JsonProperty("paramtype")]
			public string ParamType = string.Empty;

			[JsonProperty("paramvalue")]
			public string ParamValue = string.Empty;
		}
		#endregion

		#region コンストラクタとイニシャライズ関連メソッド
		public NotificationParamChangeLog(Func<string> machineid, Func<JObject, Task<JObject>> request, PrinterParameter parameter, Log log)
        {
			Machineid = machineid;
			Request = request;
			Parameter = parameter;
			_log = log;
        }
		public async Task Initialize(BrivaVo.Common.Interface.ILocalResourceAccessor accessor, PrinterConnectSettingsEnum connectionSetting)
		{
			localAccessor = accessor;
			printerConnectionSetting = connectionSetting;
			// The primary columns (machine id, change time, type) are the ones
			// UpdateParamChangeLogToLocalResource later passes to locate a row; the secondary
			// columns hold the value and upload state.
			var primary = new ResourceList();
			primary.Data.Add(new ResourceList.Resource() { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = string.Empty });
			primary.Data.Add(new ResourceList.Resource() { Title = COLUMN_CHANGE_DATE_TIME, DataType = "TEXT", Data = $"{DateTimeOffset.Now:yyyy-MM-ddTHH:mm:sszzz}" }) ;
			primary.Data.Add(new ResourceList.Resource() { Title = COLUMN_TYPE, DataType = "TEXT", Data = string.Empty });
			var secondary = new ResourceList();
			secondary.Data.Add(new ResourceList.Resource() { Title = COLUMN_VALUE, DataType = "TEXT", Data = string.Empty });
			secondary.Data.Add(new ResourceList.Resource() { Title = UPLOAD_STATE, DataType = "INTEGER", Data = 0 });

			InitializeResult = await localAccessor.Initialize(TABLE_NAME, primary, secondary);

			// If table setup fails, no baseline is seeded and nothing is reloaded, but bInitialize
			// still becomes true below.
			if (InitializeResult)
            {
				InitializeJsonValueParamDict(Parameter);
				#region アップロード中断データの読み込み、キュー登録
				var searchParam = new ResourceList();
				searchParam.Data.Add(new ResourceList.Resource() { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = Machineid() });
				searchParam.Data.Add(new ResourceList.Resource() { Title = UPLOAD_STATE, DataType = "INTEGER", Data = 0 });

				// Rows in state 0 were stored but never uploaded, so they go back to the immediate
				// queue.
				var resultUpload = (await localAccessor.ReadData(TABLE_NAME, searchParam)).Select(data =>
				{
					return ConvertResourceList2ParamChangeLogClass(data);
				}).ToList();
				foreach (var data in resultUpload)
				{
					ImmedeParamChangeLogQueue.Enqueue(data);
				}

				searchParam = new ResourceList();
				searchParam.Data.Add(new ResourceList.Resource() { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = Machineid() });
				searchParam.Data.Add(new ResourceList.Resource() { Title = UPLOAD_STATE, DataType = "INTEGER", Data = 2 });

				// Rows in state 2 failed an earlier upload and are sent once more by the first
				// UploadAllData pass.
				var resultRetry = (await localAccessor.ReadData(TABLE_NAME, searchParam)).Select(data =>
				{
					return ConvertResourceList2ParamChangeLogClass(data);
				}).ToList();

				foreach (var data in resultRetry)
				{
					RetryParamChangeLogQueue.Enqueue(data);
				}
                retrySendRequest = true;
                #endregion
            }

			if (printerConnectionSetting == PrinterConnectSettingsEnum.Online)
			{
				await UploadAllData();
			}
			// Set last so that change notifications arriving during setup are ignored rather than
			// compared against an unseeded baseline.
			bInitialize = true;
		}

		/// <summary>
		/// Columns not listed in the switch are ignored, missing columns keep the defaults of
		/// ParamChangeLogClass, and an unparsable upload state falls back to 0.
		/// </summary>
		private static ParamChangeLogClass ConvertResourceList2ParamChangeLogClass(ResourceList localResource)
		{
			var paramChangeLog = new ParamChangeLogClass();

			foreach (var res in localResource.Data)
			{
				switch (res.Title)
				{
					case COLUMN_MACHINEID:
						paramChangeLog.Machineid = res.Data?.ToString() ?? string.Empty;
						break;
					case COLUMN_CHANGE_DATE_TIME:
						paramChangeLog.ChangeDateTime = res.Data?.ToString() ?? string.Empty;
						break;
					case COLUMN_TYPE:
						paramChangeLog.ParamType = res.Data?.ToString() ?? string.Empty;
						break;
					case COLUMN_VALUE:
						paramChangeLog.ParamValue = res.Data?.ToString() ?? string.Empty;
						break;
					case UPLOAD_STATE:
						if (!int.TryParse(res.Data?.ToString(), out paramChangeLog.UploadState))
						{
							paramChangeLog.UploadState = 0;
						}
						break;
				}
			}

			return paramChangeLog;
		}

        #endregion

        #region アップロード処理 + リソース登録 + Param取得など

        /// <summary>
        /// Succeeds only when the response has a "result" field that reads as true; any other
        /// response, including a missing field, sets state 2 and logs the request and response.
        /// </summary>
        private async Task<JObject> UploadParamChangeLog(ParamChangeLogClass paramChangeLog)
		{
			var request = new D2CDiagnosticianObjectModel()
            {
				Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
				Value = new JObject
                {
					["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.CREATE_PARAM_CHANGE.ToString(),
					["value"] = JsonParser.FromObject<JObject>(paramChangeLog)

                }
			};
			var result = await Request(JsonParser.FromObject<JObject>(request) ?? new JObject());

			bool flag = result.ContainsKey("result") && JsonParser.ToObject<bool?>(result["result"]) == true;

			if (flag)
			{
				paramChangeLog.UploadState = 1;
			}
			else
			{
				paramChangeLog.UploadState = 2;
				_log.GetLogger()?.Info(JsonConvert.SerializeObject(new JObject()
				{
					["result"] = "failed",
					["request"] = JsonConvert.SerializeObject(request),
                    ["response"] = JsonConvert.SerializeObject(result)
                }));
			}

			return result;
		}

		/// <summary>
		/// ローカルリソースにパラメタ変更情報を登録する。
		/// </summary>
		/// <param name="paramChangeLog"></param>
		/// <returns></returns>
		private async Task<bool> CreateParamChangeLogToLocalResource(ParamChangeLogClass paramChangeLog)
		{
			var primary = new ResourceList();
			primary.Data.Add(new ResourceList.Resource() { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = Machineid()});
			primary.Data.Add(new ResourceList.Resource() { Title = COLUMN_CHANGE_DATE_TIME, DataType = "TEXT", Data = paramChangeLog.ChangeDateTime});
			primary.Data.Add(new ResourceList.Resource() { Title = COLUMN_TYPE, DataType = "TEXT", Data = paramChangeLog.ParamType});
			primary.Data.Add(new ResourceList.Resource() { Title = COLUMN_VALUE, DataType = "TEXT", Data = paramChangeLog.ParamValue});
			primary.Data.Add(new ResourceList.Resource() { Title = UPLOAD_STATE, DataType = "INTEGER", Data = paramChangeLog.UploadState });

			// When no accessor is set, this completes with false, so the caller does not queue the
			// change.
			return await (localAccessor?.CreateData(TABLE_NAME, primary) ?? Task.Run(()=> false));
		}

		/// <summary>
		/// ローカルリソースのパラメタ変更情報を更新する。
		/// </summary>
		/// <param name="paramChangeLog"></param>
		/// <returns></returns>
		private async Task<bool> UpdateParamChangeLogToLocalResource(ParamChangeLogClass paramChangeLog)
		{
			var primary = new ResourceList();
			primary.Data.Add(new ResourceList.Resource() { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = Machineid() });
			primary.Data.Add(new ResourceList.Resource() { Title = COLUMN_CHANGE_DATE_TIME, DataType = "TEXT", Data = paramChangeLog.ChangeDateTime});
			primary.Data.Add(new ResourceList.Resource() { Title = COLUMN_TYPE, DataType = "TEXT", Data = paramChangeLog.ParamType});

			var secondry = new ResourceList();
			// Only the upload state is updated; the value column keeps what was inserted.
			secondry.Data.Add(new ResourceList.Resource() { Title = UPLOAD_STATE, DataType = "INTEGER", Data = paramChangeLog.UploadState});

			return await (localAccessor?.UpdateData(TABLE_NAME, primary, secondry) ?? Task.Run(()=> false));
		}


		/// <summary>
		/// プリンターパラメタの初期値からプロパティ名とJsonValueが含まれる辞書を作る
		/// </summary>
		/// <param name="parameter"></param>
		private void InitializeJsonValueParamDict(PrinterParameter parameter)
		{
			// Only tracked keys get a baseline; any other key has a null baseline, so its whole
			// value counts as changed.
			foreach (var key in ParamList().Keys)
			{
				PastParameterDictionary[key] = parameter.GetParameter(key);
			}
		}


		/// <summary>
		/// プロパティ名とJsonValueが含まれる辞書内のJObjectについて差分検出を行う。1次元目のキー名は検出されらたD2Cパラメタのキー
		/// </summary>
		/// <param name="key"></param>
		/// <param name="changedPrams"></param>
		/// <param name="pastParams"></param>
		/// <param name="paramDict"></param>
		private void GetChangedKeyValuePairDict(string key, object? changedPrams, object? pastParams, ref Dictionary<string, object?> paramDict)
        {
			var changedPramObj = changedPrams as JObject;

			if (changedPramObj is not null)
			{
				foreach (var changeItem in changedPramObj)
				{
					// 次階層が一つ前と異なるか確認する
					var pastParamObj = pastParams as JObject;
					if (pastParamObj is not null)
					{
						if (!JToken.DeepEquals(changeItem.Value, pastParamObj[changeItem.Key]))
						{
							GetChangedKeyValuePairDict($"{key}/{changeItem.Key}", changeItem.Value, pastParamObj[changeItem.Key], ref paramDict);
						}
					}
					else
					{
						GetChangedKeyValuePairDict($"{key}/{changeItem.Key}", changeItem.Value, null, ref paramDict);
					}

				}
			}
			else // プロパティの最後の階層に来た場合
			{
				// A leaf is recorded when the two objects are not the same reference. Nested
				// children reach this point only after DeepEquals has already found them
				// different.
				if (changedPrams != pastParams)
                {
					paramDict.Add(key, changedPrams);
                }
			}
		}

		private async Task PostChangedParamToLocalResource(string key, object? param, DateTimeOffset dateTime)
		{
			// The row is built from the passed time, not from the current time, so pending changes
			// logged later carry the time they were processed.
			await Task.Run(async () =>
			{
				var previousDate = dateTime;
				var paramChangeLog = new ParamChangeLogClass()
				{
					Machineid = Machineid(),
					ChangeDateTime = BrivaVo.Common.Utility.DateTime.DatetimeStrFormat(previousDate),
					ParamType = key,
					ParamValue = param?.ToString() ?? string.Empty,
					UploadState = 0
				};
				// ローカルリソースへ登録
				if (await CreateParamChangeLogToLocalResource(paramChangeLog))
				{
					ImmedeParamChangeLogQueue.Enqueue(paramChangeLog);
				}
			});
        }
		/// <summary>
		/// ParamChangeLogリソースのアップロード処理
		/// </summary>
		/// <returns></returns>
		private async Task UploadAllData()
		{
			var retryQueue = new Queue<ParamChangeLogClass>();

			// Marks an upload as running so that ExecutePeriodicProcess skips its own pass; the
			// finally block restores the marker even if a request throws.
			lastUpdateTime = DateTimeOffset.MinValue;

			try
			{
				// immediキューの内容送信
				while (!ImmedeParamChangeLogQueue.IsEmpty)
				{
					if (!ImmedeParamChangeLogQueue.TryDequeue(out var paramChangeLog))
					{
						break;
					}

					await UploadParamChangeLog(paramChangeLog);
					// The table is updated after every attempt, so a restart reloads the row into
					// the queue that matches its state.
					await UpdateParamChangeLogToLocalResource(paramChangeLog);

					if (paramChangeLog.UploadState == 2)
					{
						// Failures are held in a local queue and moved to the retry queue only
						// after both loops. This stops an item that fails again from being
						// dequeued again within the same retry loop.
						retryQueue.Enqueue(paramChangeLog);
					}
				}

				// retryキューの内容送信
				if (retrySendRequest)
				{
					retrySendRequest = false;
					while (!RetryParamChangeLogQueue.IsEmpty)
					{
						if (!RetryParamChangeLogQueue.TryDequeue(out var paramChangeLog))
						{
							break;
						}

						await UploadParamChangeLog(paramChangeLog);
						await UpdateParamChangeLogToLocalResource(paramChangeLog);

						if (paramChangeLog.UploadState == 2)
						{
							retryQueue.Enqueue(paramChangeLog);
						}
					}
				}

				// 送信リトライキューに登録
				foreach (var paramChangeLog in retryQueue)
				{
					RetryParamChangeLogQueue.Enqueue(paramChangeLog);
				}
			}
			finally
			{
				lastUpdateTime = DateTimeOffset.Now;
			}
		}
		#endregion

		#region D2CKeysに定義されているかどうか確認する
		public bool Matchd2cKey(string key)
		{
			// Lets callers ask whether a parameter name is one this log tracks.
			return ParamList().ContainsKey(key);
		}
		#endregion

		#region パラメタ変更時の処理実行メソッド
		public async Task ExexuteParameterChangeProcess(string key, object? value, DateTimeOffset dateTime)
        {
			if (!bInitialize)
            {
				return;
            }

			// Equal timestamps pass; only strictly older notifications are discarded.
			if (dateTime < lastParameterChangeGetTime)
			{
				return;
			}
			lastParameterChangeGetTime = dateTime;

			object? pastParam = PastParameterDictionary.ContainsKey(key) ? PastParameterDictionary[key] : null;


			var changeParam = new Dictionary<string, object?>();
			GetChangedKeyValuePairDict(key, Parameter.GetParameter(key), pastParam, ref changeParam);
			// No differing leaf means nothing is logged and the baseline stays as it was.
			if (changeParam.Count == 0)
			{
				// エラーカウントの変更フラグや内部時間などユーザー設定ではない変更の場合は処理を行わず返る
				return;
			}

			// Suppression applies only to tracked keys that already have a recorded change time.
			// Example: B_SERVICE_MODE_PROTECT logged at T and changed again at T+4 min is before
			// T+10 min, so it waits in the pending list.
			if (UploadDateTimeDictionary.ContainsKey(key) && ParamList().ContainsKey(key))
            {
				if (dateTime < UploadDateTimeDictionary[key].Add(ParamList()[key]))
                {
					// タイムラグ中なので変更を見送って返る
					ParamPendingList.Add(key);
					return;
                }
            }

			if (UploadDateTimeDictionary.ContainsKey(key))
            {
				UploadDateTimeDictionary[key] = dateTime;
            }
			else
            {
				UploadDateTimeDictionary.Add(key, dateTime);
			}
			// The baseline is refreshed before the rows are written, so the next comparison is
			// made against this value.
			PastParameterDictionary[key] = Parameter.GetParameter(key);
			foreach (var item in changeParam)
            {
				await PostChangedParamToLocalResource(item.Key, item.Value, dateTime);
			}
		}
		#endregion

		#region 定期実行処理
		public async Task ExecutePeriodicProcess()
		{
			// Returns early until Initialize has supplied an accessor.
			if (localAccessor ==null)
            {
				return;
            }

			if (lastUpdateTime == DateTimeOffset.MinValue)
			{
				return;
			}

			if (printerConnectionSetting != PrinterConnectSettingsEnum.Online)
			{
				return;
			}

			#region タイムラグ中にペンディングされている情報を確認して処理を行う
			var stillPending = new List<string>();
			// Each pending key has an entry in UploadDateTimeDictionary and in ParamList, because
			// it was added only after both lookups passed, so the indexers here find their keys. A
			// key still inside its interval is kept; an expired key is compared again and logged
			// with the current time.
			foreach (var key in ParamPendingList)
			{
				if (DateTimeOffset.Now < UploadDateTimeDictionary[key].Add(ParamList()[key]))
				{
					// タイムラグ中なのでまだ変更あったままで返る
					stillPending.Add(key);
					continue;
				}

				object? pastParam = PastParameterDictionary.ContainsKey(key) ? PastParameterDictionary[key] : null;

				var changeParam = new Dictionary<string, object?>();
				GetChangedKeyValuePairDict(key, Parameter.GetParameter(key), pastParam, ref changeParam);
				// A duplicate pending entry ends here after its first occurrence has refreshed the
				// baseline, unless the value changed again in between.
				if (changeParam.Count == 0)
				{
					// エラーカウントの変更フラグや内部時間などユーザー設定ではない変更の場合は処理を行わず返る
					continue;
				}

				if (UploadDateTimeDictionary.ContainsKey(key))
				{
					UploadDateTimeDictionary[key] = DateTimeOffset.Now;
				}
				else
				{
					UploadDateTimeDictionary.Add(key, DateTimeOffset.Now);
				}

				PastParameterDictionary[key] = Parameter.GetParameter(key);
				foreach (var item in changeParam)
				{
					await PostChangedParamToLocalResource(item.Key, item.Value, DateTimeOffset.Now);
				}
			}

			// The bag is rebuilt with only the keys whose interval has not yet passed.
			ParamPendingList.Clear();
			foreach (var key in stillPending)
			{
				ParamPendingList.Add(key);
			}
			#endregion

			// 規定時間以上送信依頼してなければ上記ループ最後の時刻のばらつき抑制の意味もあり再送を試みる
			if (5 < DateTimeOffset.Now.Subtract(lastUpdateTime).TotalSeconds)
			{
				lastUpdateTime = DateTimeOffset.MinValue;

				try
				{
					//immediキューの内容送信
					while (!ImmedeParamChangeLogQueue.IsEmpty)
					{
						if (!ImmedeParamChangeLogQueue.TryDequeue(out var paramChangeLog))
						{
							break;
						}

						await UploadParamChangeLog(paramChangeLog);
						await UpdateParamChangeLogToLocalResource(paramChangeLog);

						if (paramChangeLog.UploadState == 2)
						{
							RetryParamChangeLogQueue.Enqueue(paramChangeLog);
						}
					}
				}
				finally
				{
					lastUpdateTime = DateTimeOffset.Now;
				}
			}
		}
		#endregion

		#region コネクション状態が変わった時の処理実行メソッド
		public async Task ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum connectionSetting)
		{
			printerConnectionSetting = connectionSetting;
			// Going Online triggers a full upload pass. Other settings only change the stored
			// setting, which also stops the periodic uploads.
			if (printerConnectionSetting == PrinterConnectSettingsEnum.Online)
			{
				await UploadAllData();
			}
		}
		#endregion

	}
}
