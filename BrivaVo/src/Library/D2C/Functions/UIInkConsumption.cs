/*
 * Tracks the cumulative ink consumption of each ink slot, keeps it as time-bounded records in a
 * local table, and uploads each record's consumption difference to the D2C server through the
 * Request delegate. Initialize starts a background task that waits for the startup wizard to
 * finish and creates the table. That task then reloads open rows (UploadState 0) and failed rows
 * (UploadState 2) into the immediate and retry queues, writes fresh start rows and calls
 * UploadAllData. A second background task does a one-time bulk re-upload per machine ID, which it
 * tracks in its own table. Once more than three hours have passed since lastUpdateTime,
 * ExecutePeriodicProcess closes each open row at the current consumption, uploads it and opens a
 * new row that starts at that consumption. lastUpdateTime also serves as a busy flag:
 * UploadAllData and the periodic pass set it to DateTimeOffset.MinValue while they run and to the
 * current time when they finish.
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
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DateTime = BrivaVo.Common.Utility.DateTime;

namespace BrivaVo.Library.D2C.Functions
{
    /// <summary>
    /// UI設置のインク消費量を送信する
    /// </summary>
    internal class UIInkConsumption: ID2CFunctions
    {
        #region define
        /// <summary>
        /// Main table with one row per slot and period. Updates find a row by machine ID, slot
        /// number and start time text. UploadState is 0 while the period is open, 1 after a
        /// successful upload and 2 after a failed one.
        /// </summary>
        private const string TABLE_NAME = "UIInkConsumption";

        //----------------------------------------
        // UIInkConsumptionテーブルの列名
        //----------------------------------------

        private const string COLUMN_MACHINEID = "Machineid";
        /// <summary>
        /// Slot numbers are 1-based; a row with SlotNum n reads index n-1 of the array that
        /// GetConsumption returns.
        /// </summary>
        private const string COLUMN_SLOT_NUM = "SlotNum";
        /// <summary>
        /// Both consumption columns hold cumulative counter values, and the amount uploaded for a
        /// row is End minus Start.
        /// </summary>
        private const string COLUMN_START_CONSUMPTION = "StartConsumption";
        private const string COLUMN_END_CONSUMPTION = "EndConsumption";
        /// <summary>
        /// Date columns are written as TEXT through DateTime.DatetimeStrFormat and read back with
        /// DateTimeOffset.TryParse. The StartDateTime text is also part of the key used for
        /// updates, so it must be written with the same formatting every time.
        /// </summary>
        private const string COLUMN_START_DATETIME = "StartDateTime";
        private const string COLUMN_END_DATETIME = "EndDateTime";
        private const string UPLOAD_STATE = "UploadState";

        //----------------------------------------
        // 再アップロード結果テーブル
        //----------------------------------------

        private const string TABLE_REUPLOAD_NIKCONS = "UploadInkConsumptionResult";
        /// <summary>
        /// The re-upload table holds a row per machine ID with Result (a bool written into a TEXT
        /// column) and ChangeDateTime. A row existing for this machine ID, whatever its Result, is
        /// what stops the bulk re-upload on later starts.
        /// </summary>
        private const string COLUMN_VALUE = "Result";
        private const string COLUMN_CHANGE_DATETIME = "ChangeDateTime";
        #endregion define
        /// <summary>
        /// Called each time a machine ID is needed instead of being cached, so each row, condition
        /// and request uses the value current at that moment.
        /// </summary>
        private readonly Func<string> Machineid;
        /// <summary>
        /// Awaitable request for D2C uploads. Its JObject response is checked for "result" by the
        /// single upload and for "content" by the bulk re-upload.
        /// </summary>
        private readonly Func<JObject, Task<JObject>> Request;
        /// <summary>
        /// Parameter store that is polled for the slot count and read by GetConsumption's callbacks
        /// for the per-slot consumption values.
        /// </summary>
        private readonly PrinterParameter parameter;
        /// <summary>
        /// Callback-style request that GetConsumption uses to send UI commands; the bool passed to
        /// the callback is treated as success.
        /// </summary>
        private readonly Func<JObject, Action<bool, JObject>, bool> RequestFunc;
        /// <summary>
        /// Records whose period has been closed and that wait for their first upload; UploadAllData
        /// and ExecutePeriodicProcess both drain it.
        /// </summary>
        private readonly ConcurrentQueue<UIInkConsumptionClass> ImmedeUIInkConsumptionQueue = new ConcurrentQueue<UIInkConsumptionClass>();//. UIInkConsumption履歴情報のキュー(即時用)
        /// <summary>
        /// Records whose upload failed (UploadState 2). Only UploadAllData sends them, and only
        /// while retrySendRequest is true.
        /// </summary>
        private readonly ConcurrentQueue<UIInkConsumptionClass> RetryUIInkConsumptionQueue = new ConcurrentQueue<UIInkConsumptionClass>();//. UIInkConsumption履歴情報のキュー(再送用)
        /// <summary>
        /// Polled once a second by the Initialize task until it reports something other than
        /// StartupWizard.
        /// </summary>
        private readonly Func<PrinterDisplayStatusEnum> DisplayStatus;
        private readonly Log _log;
        private ILocalResourceAccessor? localAccessor = null;//スレッドを使う可能性があるので, staticではなくインスタンス変数を使う
        /// <summary>
        /// Result of creating the main table. When false, slotNum stays 0 and no rows are loaded or
        /// opened at start.
        /// </summary>
        private bool InitializeResult = false;//DB初期化結果
        /// <summary>
        /// Set only at the end of the Enabled branch of the Initialize task, and
        /// ExecutePeriodicProcess does nothing until then. If the setting was not Enabled at
        /// Initialize, it stays false.
        /// </summary>
        private bool IsInitialized = false;//初期化の実行がされたかを判断するフラグ
        private PrinterConnectSettingsEnum printerConnectionSetting = PrinterConnectSettingsEnum.Disabled;//接続設定
        /// <summary>
        /// One start time shared by all start rows that are written during initialization.
        /// </summary>
        private DateTimeOffset startDateTime = DateTimeOffset.MinValue;//送信開始時間
        /// <summary>
        /// Set only after Initialize has loaded the failed rows, and cleared by the first
        /// UploadAllData that sees it, so the retry queue is sent once per start. Later failures
        /// are only queued.
        /// </summary>
        private bool retrySendRequest;//リトライ送信を行うかどうか
        /// <summary>
        /// Number of ink slots, which sizes every array in GetConsumption. It stays 0 until the
        /// slot count parameter appears and the table was created.
        /// </summary>
        private int slotNum;
        /// <summary>
        /// Start of the three-hour period and busy flag, where MinValue means an upload pass is
        /// running. It starts at construction time, and each finished pass resets it, so a periodic
        /// pass needs more than three hours since the last one finished.
        /// </summary>
        private DateTimeOffset lastUpdateTime = DateTimeOffset.Now;

        /// <summary>
        /// インク消費量送信クラスの初期化を行う
        /// </summary>
        /// <param name="machineid">マシンID</param>
        /// <param name="request">送信処理を行うメソッド</param>
        /// <param name="parameter">プリンタパラメータ</param>
        /// <param name="requestFunc">D2C送信処理を行うメソッド</param>
        /// <param name="displayStatus">プリンタのステータスを取得する</param>
        /// <param name="log">ログ出力クラス</param>
        public UIInkConsumption(Func<string> machineid, Func<JObject, Task<JObject>> request, PrinterParameter parameter, Func<JObject, Action<bool, JObject>, bool> requestFunc, Func<PrinterDisplayStatusEnum> displayStatus, Log log)
        {
            // Only stores the delegates; no table or request work happens before Initialize.
            this.Machineid = machineid;
            this.Request = request;
            this.parameter = parameter;
            this.RequestFunc = requestFunc;
            this.DisplayStatus = displayStatus;
            this.DisplayStatus = displayStatus;
            this._log = log;
        }

        /// <summary>
        /// Returns a completed task at once while both pieces of work run on background tasks that
        /// are not returned. Callers cannot wait for initialization, and ExecutePeriodicProcess
        /// relies on IsInitialized instead.
        /// </summary>
        public Task Initialize(ILocalResourceAccessor accessor, PrinterConnectSettingsEnum connectionSettings)
        {
            // Set before either task starts, so both tasks and ExecutePeriodicProcess see the
            // accessor.
            this.localAccessor = accessor;//.ローカルリソースにアクセスするクラスを取得する
            this.printerConnectionSetting = connectionSettings;//.接続設定を取得する

            //.初期化
            Task.Run(async () =>
            {
                //.Root画面になるまで待機
                do
                {
                    // As a do-while, it waits at least one second even when the wizard has already
                    // finished.
                    await Task.Delay(1000);
                } while (this.DisplayStatus() == PrinterDisplayStatusEnum.StartupWizard);

                //.接続設定が有効であれば, テーブルを作成する
                if (this.printerConnectionSetting == PrinterConnectSettingsEnum.Enabled)
                {
                    //.UIInkConsumptionテーブル用カラム情報を作成する
                    ResourceList createColumn = new ResourceList();
                    // Machine ID, slot number and start time go in the first list and the
                    // remaining columns in the second; the two lists are passed separately to the
                    // accessor's Initialize.
                    createColumn.Data.Add(new ResourceList.Resource()
                    {
                        Title = COLUMN_MACHINEID,
                        DataType = "TEXT",
                        Data = string.Empty
                    });
                    createColumn.Data.Add(new ResourceList.Resource()
                    {
                        Title = COLUMN_SLOT_NUM,
                        DataType = "INTEGER",
                        Data = 0
                    });
                    createColumn.Data.Add(new ResourceList.Resource()
                    {
                        Title = COLUMN_START_DATETIME,
                        DataType = "TEXT",
                        Data = DateTime.DatetimeStrFormat(DateTimeOffset.Now)
                    });

                    ResourceList createValue = new ResourceList();
                    createValue.Data.Add(new ResourceList.Resource()
                    {
                        Title = COLUMN_START_CONSUMPTION,
                        DataType = "INTEGER",
                        Data = 0
                    });
                    createValue.Data.Add(new ResourceList.Resource()
                    {
                        Title = COLUMN_END_CONSUMPTION,
                        DataType = "INTEGER",
                        Data = 0
                    });
                    createValue.Data.Add(new ResourceList.Resource()
                    {
                        Title = COLUMN_END_DATETIME,
                        DataType = "TEXT",
                        Data = DateTime.DatetimeStrFormat(DateTimeOffset.Now)
                    });
                    createValue.Data.Add(new ResourceList.Resource()
                    {
                        Title = UPLOAD_STATE,
                        DataType = "INTEGER",
                        Data = 0
                    });

                    //. UIInkConsumptionテーブルを作成する
                    this.InitializeResult = await this.localAccessor.Initialize(TABLE_NAME, createColumn, createValue);

                    //.正常にテーブルが作成されたら
                    if (this.InitializeResult == true)
                    {

                        //.スロット数が取得できるまで待機する
                        while(this.parameter.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_SLOT_NUM}") == null)
                        {
                            // Waits with no limit until the slot count parameter exists, because
                            // GetConsumption cannot size its arrays without it.
                            await Task.Delay(1000);
                        }
                        this.slotNum = BrivaVo.Common.Utility.JsonParser.FromObject<int>(this.parameter.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_SLOT_NUM}"));
                        // Current cumulative values indexed by slot minus one, where 0 means that
                        // slot could not be read.
                        uint[] uiInkConsumptionArray = await this.GetConsumption();

                        //.未送信のレコードを取得する
                        ResourceList readCondition = new ResourceList();
                        readCondition.Data.Add(new ResourceList.Resource()
                        {
                            Title = COLUMN_MACHINEID,
                            DataType = "TEXT",
                            Data = this.Machineid()
                        });
                        readCondition.Data.Add(new ResourceList.Resource()
                        {
                            Title = UPLOAD_STATE,
                            DataType = "INTEGER",
                            Data = 0
                        });
                        // Rows of this machine still at UploadState 0 are periods that the
                        // previous run left open.
                        var storedList = await this.localAccessor.ReadData(TABLE_NAME, readCondition);
                        var immedeUiList = storedList.Select((data) =>
                        {
                            return ConvertResourceList2UIInkConsumptionClass(data);
                        }).ToList();
                        foreach (var uiInk in immedeUiList)
                        {
                            // The first two checks keep SlotNum-1 inside the array. For example,
                            // with slotNum 4 a stored SlotNum of 4 reads index 3, while 0 or 5 are
                            // skipped. A slot that currently reads 0 is skipped too, and its row
                            // stays open.
                            if (0 < uiInk.SlotNum && this.slotNum >= uiInk.SlotNum && 0 < uiInkConsumptionArray[uiInk.SlotNum - 1])
                            {
                                // Closes the period at the current value and time only in memory;
                                // the table row receives these values after UploadAllData uploads
                                // it.
                                uiInk.EndConsumption = uiInkConsumptionArray[uiInk.SlotNum - 1];
                                uiInk.EndDateTime = DateTimeOffset.Now;
                                this.ImmedeUIInkConsumptionQueue.Enqueue(uiInk);
                            }
                        }

                        //.再送信が必要なレコードをキューに登録する。

                        readCondition = new ResourceList();
                        readCondition.Data.Add(new ResourceList.Resource()
                        {
                            Title = COLUMN_MACHINEID,
                            DataType = "TEXT",
                            Data = this.Machineid()
                        });
                        readCondition.Data.Add(new ResourceList.Resource()
                        {
                            Title = UPLOAD_STATE,
                            DataType = "INTEGER",
                            Data = 2
                        });
                        // Rows at UploadState 2 failed an earlier upload and are queued for the
                        // single retry pass that retrySendRequest allows.
                        var storedList2 = await this.localAccessor.ReadData(TABLE_NAME, readCondition);
                        var retryUiList = storedList2.Select((data) =>
                        {
                            return ConvertResourceList2UIInkConsumptionClass(data);
                        }).ToList();
                        foreach (var retryUi in retryUiList)
                        {
                            this.RetryUIInkConsumptionQueue.Enqueue(retryUi);
                        }
                        this.retrySendRequest = true;

                        //.送信開始日時を設定する
                        this.startDateTime = DateTimeOffset.Now;

                        // Opens a new period for each readable slot at the current value; the
                        // returned write result is ignored here.
                        _ = await this.InitializeStartDataToLocalResource(uiInkConsumptionArray);
                    }

                    //.データのアップロードを実行する
                    if (this.printerConnectionSetting == PrinterConnectSettingsEnum.Enabled)
                    {
                        // Sends the closed periods and the loaded failed rows now instead of after
                        // three hours, and restarts the three-hour period when done.
                        await this.UploadAllData();
                    }

                    // Also reached when table creation failed. slotNum then stays 0, so later
                    // periodic passes get an empty array from GetConsumption and open no rows.
                    this.IsInitialized = true;
                }
            }
            );

            //. D2Cサーバーにアップロード漏れのあるデータを再アップロードする
            //レスポンスの待機を行わないため、awaitはつけない
            Task.Run(async () =>
            {
                // Runs alongside the first task without waiting for the startup wizard, and
                // decides from the re-upload table whether this machine ID still needs the bulk
                // upload.
                var needReUpload = await this.CheckNeedReUploadingInkCons();
                if (needReUpload)
                {
                    await this.CreateReuploadInkConsResultTable();

                    // Collects uploaded or failed rows that overlap the fixed window, so they can
                    // be sent as one list.
                    ReUploadInkConsClassList inkConsInfoList = await this.CreateInkConsInfo();

                    // The server's answer, or false on any unusable response, is written to the
                    // re-upload table.
                    await this.ReUploadUIInkConsumption(inkConsInfoList);
                }
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// ParameterChangeによる更新が必要なキーか
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>判定結果</returns>
        public bool Matchd2cKey(string key)
        {
            // True for the two parameter keys that GetConsumption's callbacks read.
            return new string[]
            {
                $"{ParameterCommonEnum.CONSUMPTION_BY_PRINT}",
                $"{ParameterCommonEnum.CONSUMPTION_BY_MAINTENANCE}",
            }.Contains(key);
        }

        /// <summary>
        /// Paramter Change受信時処理
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="value">設定値</param>
        /// <param name="dateTime">日時</param>
        /// <returns>処理Task</returns>
        public Task ExexuteParameterChangeProcess(string key, object value, DateTimeOffset dateTime)
        {
            // No work on change: the consumption values are pulled from the parameter store each
            // time GetConsumption runs.
            return Task.CompletedTask;
        }

        /// <summary>
        /// 定期的に実行する必要のある処理
        /// </summary>
        /// <returns>処理Task</returns>
        public async Task ExecutePeriodicProcess() 
        {
            //ローカルリソースのアクセサを持たない場合
            if (this.localAccessor is null)
            {
                // Guards run in order: accessor set, initialization finished, no upload pass
                // running, connection enabled.
                return;
            }
            if (this.IsInitialized is false)
            {
                return;
            }

            //送信制御
            if (this.lastUpdateTime == DateTimeOffset.MinValue) //送信中は終了
            {
                // MinValue means UploadAllData or an earlier pass is still running; this call is
                // skipped, not queued.
                return;
            }

            //.接続設定が有効でなければ処理を終了する
            if (this.printerConnectionSetting != PrinterConnectSettingsEnum.Enabled)
            {
                return;
            }

            // TotalHours must be strictly over 3. A lastUpdateTime of 10:00 with a current time of
            // 13:30 gives 3.5 and runs, while 13:00 gives 3.0 and waits for a later call.
            if (DateTimeOffset.Now.Subtract(this.lastUpdateTime).TotalHours > 3)//3時間以上経過
            {
                //送信開始
                //送信済みにして、送信中を待つために。。。 lastUpdateTimeをMINにする。。。送信完了でlastUpdateTimeを更新する
                this.lastUpdateTime = DateTimeOffset.MinValue;

                // The finally block restores lastUpdateTime to now even if a step throws, which
                // clears the busy flag and starts another three-hour period.
                try
                {
                    // One timestamp for closing and opening, so each closed row's end time equals
                    // the start time of the slot's next row.
                    DateTimeOffset nowDateTime = DateTimeOffset.Now;//使用していないインクスロットも完了時間をそろえるため、終了判定直前の現在時刻一固定

                    //.現在のインク消費量を取得する
                    uint[] uiInkConsumptionArray = await this.GetConsumption();

                    //.未送信のレコードを取得する
                    ResourceList readCondition = new ResourceList();
                    readCondition.Data.Add(new ResourceList.Resource()
                    {
                        Title = COLUMN_MACHINEID,
                        DataType = "TEXT",
                        Data = this.Machineid()
                    });
                    readCondition.Data.Add(new ResourceList.Resource()
                    {
                        Title = UPLOAD_STATE,
                        DataType = "INTEGER",
                        Data = 0
                    });
                    // Rows still at state 0 are the periods opened by the last pass or by
                    // Initialize.
                    var storedList = await this.localAccessor.ReadData(TABLE_NAME, readCondition);
                    var immedeUiList = storedList.Select((data) =>
                    {
                        return ConvertResourceList2UIInkConsumptionClass(data);
                    }).ToList();
                    var initSlots = new List<int>();
                    foreach (var immedeUi in immedeUiList)
                    {
                        // Same slot range and readability checks as in Initialize, keeping
                        // SlotNum-1 inside the array.
                        if (0 < immedeUi.SlotNum && this.slotNum >= immedeUi.SlotNum && 0 < uiInkConsumptionArray[immedeUi.SlotNum - 1])
                        {
                            initSlots.Add((int)immedeUi.SlotNum);

                            // A row is closed only if the counter has not dropped below its stored
                            // end value. For example, a stored end of 1500 with a current value of
                            // 1400 leaves the row open and unsent this pass.
                            if (immedeUi.EndConsumption <= uiInkConsumptionArray[immedeUi.SlotNum - 1])
                            {
                                // A fresh object is built from the stored row's slot, start value
                                // and start time, with the current value and nowDateTime as its
                                // end.
                                var uiInkConsInfo = new UIInkConsumptionClass()
                                {
                                    Machineid = this.Machineid(),
                                    SlotNum = immedeUi.SlotNum,
                                    StartConsumption = immedeUi.StartConsumption,
                                    EndConsumption = uiInkConsumptionArray[immedeUi.SlotNum - 1],
                                    StartDateTime = immedeUi.StartDateTime,
                                    EndDateTime = nowDateTime,
                                    UploadState = 0,
                                };

                                this.ImmedeUIInkConsumptionQueue.Enqueue(uiInkConsInfo);

                                //テーブルを更新する
                                _ = await this.UpdateUIInkConsumptionToLocalResource(uiInkConsInfo);
                            }
                        }
                    }

                    //.送信キューから3時間以上経過した情報をd2cサーバーに送信する
                    while (!this.ImmedeUIInkConsumptionQueue.IsEmpty)
                    {
                        //.対象のキュー情報取得する
                        if (this.ImmedeUIInkConsumptionQueue.TryDequeue(out UIInkConsumptionClass? uiCons))
                        {
                            //.終了時間を現在時刻で上書きする
                            uiCons.EndDateTime = nowDateTime;

                            //.情報を送信する
                            _ = await this.UploadUIInkConsumption(uiCons);

                            //.送信結果をローカルリソースに上書きする
                            _ = await this.UpdateUIInkConsumptionToLocalResource(uiCons);
                            // Failures go to the retry queue, which this method never sends; only
                            // UploadAllData sends it, and only while retrySendRequest is true.
                            if (uiCons.UploadState == 2)//再アップロードの必要あり
                            {
                                this.RetryUIInkConsumptionQueue.Enqueue(uiCons);
                            }
                            uiCons = null;
                        }
                    }

                    // 現在の消費量を開始値とする次回分のレコードを作成する。
                    for (int i = 0; i < uiInkConsumptionArray.Length; i++)
                    {
                        // Opens the next period at the current value for each readable slot; a
                        // slot that read 0 gets no new row this pass.
                        if (0 < uiInkConsumptionArray[i])
                        {
                            var uiInkConsInfo = new UIInkConsumptionClass()
                            {
                                Machineid = this.Machineid(),
                                SlotNum = (ushort)(i+1),
                                StartConsumption = uiInkConsumptionArray[i],
                                EndConsumption = uiInkConsumptionArray[i],
                                StartDateTime = nowDateTime,
                                EndDateTime = nowDateTime,
                                UploadState = 0,
                            };

                            //.テーブルを更新する
                            _ = await this.CreateUIInkConsumptionToLocalResource(uiInkConsInfo);
                        }
                    }
                }
                finally
                {
                    //送信完了するまで、lastUpdateTimeはMINのままで終了して、次のサイクルで再チャレンジ
                    this.lastUpdateTime = DateTimeOffset.Now;
                }
            }
        }

        /// <summary>
        /// ResourceListからUIInkConsumptionClassに変換する
        /// </summary>
        /// <param name="localResource">ローカルリソースが取得した値</param>
        /// <returns>UIInkConsumptionClass</returns>
        private static UIInkConsumptionClass ConvertResourceList2UIInkConsumptionClass(ResourceList localResource)
        {
            // Fills fields by column title. Unknown titles are ignored, and missing columns keep
            // their defaults: SlotNum 0, which the callers' slot checks skip, and times of now.
            UIInkConsumptionClass uiInkConsumption = new UIInkConsumptionClass();

            foreach (var res in localResource.Data)
            {
                switch (res.Title)
                {
                    case COLUMN_MACHINEID:
                        uiInkConsumption.Machineid = res.Data?.ToString() ?? string.Empty;
                        break;

                    case COLUMN_SLOT_NUM:
                        // Convert.ToUInt16 gives 0 for null and throws OverflowException for
                        // values outside 0 to 65535, which would end the calling loop.
                        uiInkConsumption.SlotNum = Convert.ToUInt16(res.Data);
                        break;

                    case COLUMN_START_CONSUMPTION:
                        uiInkConsumption.StartConsumption = Convert.ToUInt32(res.Data);
                        break;

                    case COLUMN_END_CONSUMPTION:
                        uiInkConsumption.EndConsumption = Convert.ToUInt32(res.Data);
                        break;

                    case COLUMN_START_DATETIME:
                        // Text that does not parse as a date falls back to the current time.
                        // Passing the field directly as out works because StartDateTime is a
                        // field, not a property.
                        if (!DateTimeOffset.TryParse(res.Data?.ToString(), out uiInkConsumption.StartDateTime))
                        {
                            uiInkConsumption.StartDateTime = DateTimeOffset.Now;
                        }
                        break;

                    case COLUMN_END_DATETIME:
                        if (!DateTimeOffset.TryParse(res.Data?.ToString(), out uiInkConsumption.EndDateTime))
                        {
                            uiInkConsumption.EndDateTime = DateTimeOffset.Now;
                        }
                        break;
                    case UPLOAD_STATE:
                        // The stored state keeps its 0, 1 or 2 meaning; the field is excluded from
                        // JSON, so it never reaches the server.
                        uiInkConsumption.UploadState = Convert.ToInt32(res.Data);
                        break;
                }
            }

            return uiInkConsumption;
        }

        /// <summary>
        /// UIインク消費量情報をアップロードする
        /// </summary>
        /// <param name="uiInkConsumption">UIインク消費量情報</param>
        /// <returns>アップロード結果</returns>
        private async Task<JObject> UploadUIInkConsumption(UIInkConsumptionClass uiInkConsumption)
        {
            //.インク消費量クラスを作成する
            var ink = new InkConsumptionClass()
            {
                StartDateTime = uiInkConsumption.StartDateTime,
                EndDateTime = uiInkConsumption.EndDateTime,
                Consumption = uiInkConsumption.EndConsumption - uiInkConsumption.StartConsumption,
                Ensure = true
            };

            //.送信処理を実行する
            D2CDiagnosticianObjectModel request = new D2CDiagnosticianObjectModel()
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new JObject()
                {
                    { "key", D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.CREATE_INKCONSUMPTION_INFO.ToString() },
                    { "machineid", this.Machineid() },
                    { "slot_num", uiInkConsumption.SlotNum },
                    { "value", BrivaVo.Common.Utility.JsonParser.FromObject<JObject>(ink) ?? new JObject() },
                }
            };

            // Sends the slot's consumption difference with the period's times and slot number
            // under the create operation key. For example, Start 1200 and End 1500 give a
            // Consumption of 300.
            var d2cResponse = await this.Request(BrivaVo.Common.Utility.JsonParser.FromObject<JObject>(request) ?? new JObject());

            // Only a "result" that converts to true counts as success. A missing key, false, or a
            // value that is not a bool marks the record for resend.
            if (d2cResponse.ContainsKey("result") && BrivaVo.Common.Utility.JsonParser.ToObject<bool?>(d2cResponse["result"]) == true)
            {
                // The state is set on the passed object, and callers read it afterwards to update
                // the table row and decide whether to queue a retry.
                uiInkConsumption.UploadState = 1;//..送信済み
            }
            else
            {
                uiInkConsumption.UploadState = 2;//..再送信が必要
                var responseDetail = new JObject()
                {
                    { "result", "failed" },
                    { "request", JsonConvert.SerializeObject(request) },
                    { "response", JsonConvert.SerializeObject(d2cResponse) },
                };
                // Failed uploads are logged at Info level with the full request and response,
                // serialized as strings.
                this._log.GetLogger()?.Info(
                    JsonConvert.SerializeObject(responseDetail)
                    );
            }
            // The raw response is returned, but callers in this class discard it and use
            // UploadState instead.
            return d2cResponse;
        }

        /// <summary>
        ///インク消費量の取得を行う
        /// </summary>
        /// <returns>インク消費量取得結果</returns>
        private async Task<uint[]> GetConsumption()
        {
            //.インク消費量を取得要求するメソッド
            void updateUIInkConsumption(string key, Action<bool, JObject> callback)
            {
                //.UIコマンドを送信する
                {
                    // Wraps one UI_COMMAND request for the given key. The reply arrives only
                    // through the callback, and RequestFunc's bool return value is ignored.
                    RequestJsonModel request = new RequestJsonModel(){
                        Key = RequestJsonModel.REQUEST_KEYS.UI_SERVICE,
                        Value = new JObject() {
                            {"type", "UI_COMMAND"},//String,Required
                            {"argument", new JObject() {//JSONObject
                                {"key", key},
                            }}
                        }
                    };
                    this.RequestFunc(
                        BrivaVo.Common.Utility.JsonParser.DeserializeObject<JObject>(JsonConvert.SerializeObject(request), true) ?? new JObject(),
                        callback//内部へコールバックすべき関数へのポインタの参照 
                    );
                }
            }

            // One pair of callbacks and four flags per slot, where index i stands for slot i+1.
            var requestFields = new Action<bool, JObject>[this.slotNum];
            var callbackFields = new Action<bool, JObject>[this.slotNum];
            uint[] uiInkConsumption= new uint[this.slotNum];

            var printResponse= new bool[this.slotNum];
            var mainteResponse= new bool[this.slotNum];
            var printSuccess= new bool[this.slotNum];
            var mainteSuccess = new bool[this.slotNum];
            for (int i = 0; i < this.slotNum; i++)
            {
                printResponse[i] = false;
                mainteResponse[i] = false;
                printSuccess[i] = false;
                mainteSuccess[i] = false;
            }

            //Actionのインスタンス
            for (int i = 0; i < this.slotNum; i++)
            {
                // Copying i into tmp gives each lambda its own index; capturing the for-loop
                // variable directly would make them all see its final value.
                int tmp = i;
                requestFields[i] = (results, detail) =>
                {
                    //.印刷使用量を累積
                    printResponse[tmp] = true;

                    // The response flag is set even on failure, so the wait loop can end early;
                    // only a successful call can add to the total.
                    if (results)
                    {
                        // The value comes from the CONSUMPTION_BY_PRINT parameter, keyed by the
                        // zero-based index as a string, not from the callback's detail. If that
                        // JSON or key is missing, the slot is not marked successful.
                        if (BrivaVo.Common.Utility.JsonParser.FromObject<JObject>(this.parameter.GetParameter($"{ParameterCommonEnum.CONSUMPTION_BY_PRINT}"))?.TryGetValue($"{tmp}", out JToken? token) ?? false)
                        {
                            uint value = Convert.ToUInt32(token);
                            // Adds into the shared total, so the print and maintenance parts are
                            // summed in whichever order their callbacks arrive.
                            uiInkConsumption[tmp] += value;
                            printSuccess[tmp]=true;
                        }
                    }
                };

                callbackFields[i] = (results, detail) =>
                {
                    //.メンテ使用量を累積
                    mainteResponse[tmp] = true;

                    if (results)
                    {
                        // Same lookup for the maintenance part, read from the
                        // CONSUMPTION_BY_MAINTENANCE parameter with the same index key.
                        if (BrivaVo.Common.Utility.JsonParser.FromObject<JObject>(this.parameter.GetParameter($"{ParameterCommonEnum.CONSUMPTION_BY_MAINTENANCE}"))?.TryGetValue($"{tmp}", out JToken? token) ?? false)
                        {
                            uint value = Convert.ToUInt32(token);
                            uiInkConsumption[tmp] += value;
                            mainteSuccess[tmp]=true;
                        }
                    }
                };
            }

            //.インク消費量の取得要求を送信する
            for (int i = 0; i < this.slotNum; i++)
            {
                // Builds the per-slot command name by replacing a trailing _SLOT with the
                // zero-based index as four hex digits. For example, index 10 gives a name ending
                // in _000A.
                string key = Regex.Replace(OperationCommonEnum.GET_CONSUMPTION_BY_MAINTENANCE_COMMAND_SLOT.ToString(), "_SLOT$", $"_{i:X4}");
                // Maintenance is requested before print for each slot, and all requests go out
                // before any waiting starts.
                updateUIInkConsumption(key, callbackFields[i]);
                key = Regex.Replace(OperationCommonEnum.GET_CONSUMPTION_BY_PRINT_COMMAND_SLOT.ToString(), "_SLOT$", $"_{i:X4}");
                updateUIInkConsumption(key, requestFields[i]);
            }

            //コールバックを待つ（レスポンスの時間がかかる場合も考慮して少し長めに待機する。最大10秒）
            int waitcount = 100;
            // Waits in 100 ms steps until every slot has both responses. waitcount is checked from
            // 100 down to 0, so there are at most 101 delays, about ten seconds, after which slots
            // still missing a response count as failed.
            do
            {
                var bflag = true;
                for(int i = 0; i < this.slotNum; i++)
                {
                    bflag &= printResponse[i];
                    bflag &= mainteResponse[i];
                }
                if(bflag == true)
                {
                    break;
                }
                await Task.Delay(100);
                waitcount--;
            } while (waitcount >= 0);

            var output = new uint[this.slotNum];
            for(int i=0;i< this.slotNum; i++)
            {
                // A slot reports its sum only when both parts succeeded. For example, print 1200
                // and maintenance 300 give 1500, while print 1200 with a failed maintenance read
                // gives 0, which callers skip. With slotNum 0 the arrays are empty, the wait ends
                // on the first check and an empty array is returned.
                output[i] = (printSuccess[i] && mainteSuccess[i]) ? uiInkConsumption[i] : 0;
            }

            return output;
        }

        /// <summary>
        /// ローカルリソースに開始時のUIインク消費量を書き込む
        /// </summary>
        /// <param name="inkConsumptionArray">スロットごとのインク消費量</param>
        /// <returns>ローカルリソースへの書き込み結果</returns>
        private async Task<bool> InitializeStartDataToLocalResource(uint[] inkConsumptionArray)
        {
            // Stays true only if every write for a readable slot succeeds; one failed write does
            // not stop the writes for the other slots.
            bool result = true;

            for (int i = 0; i < inkConsumptionArray.Length; i++)
            {
                //スロット情報が存在し正の値が入っていればローカルリソースに書き込む。
                if (0 < inkConsumptionArray[i])
                {
                    // Start and End are the same value, so the row's difference is 0 until a later
                    // pass closes it with a new end.
                    var uiInkConsInfo = new UIInkConsumptionClass()
                    {
                        Machineid = this.Machineid(),
                        SlotNum = (ushort)(i + 1),
                        StartConsumption = inkConsumptionArray[i],
                        EndConsumption = inkConsumptionArray[i],
                        StartDateTime = this.startDateTime,
                        EndDateTime = this.startDateTime,
                        UploadState = 0,
                    };

                    if (!(await this.CreateUIInkConsumptionToLocalResource(uiInkConsInfo)))
                    {
                        result = false;
                        continue;
                    }
                }
            }

            //. タスクを返却
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return result;
            });
        }

        /// <summary>
        /// UIインク消費量をローカルリソースに書き込む
        /// </summary>
        /// <param name="uiInkConsumption">UIインク消費量</param>
        /// <returns>ローカルリソース書き込み結果</returns>
        private async Task<bool> CreateUIInkConsumptionToLocalResource(UIInkConsumptionClass uiInkConsumption)
        {
            //. 書き込む値を作成する
            ResourceList value = new ResourceList();
            // The machine ID comes from the Machineid delegate, not from the record's own
            // Machineid field.
            value.Data.Add(
                new ResourceList.Resource()
                {
                    Title = COLUMN_MACHINEID,
                    DataType = "TEXT",
                    Data = this.Machineid()
                }
            );
            value.Data.Add(
                new ResourceList.Resource()
                {
                    Title = COLUMN_SLOT_NUM,
                    DataType = "INTEGER",
                    Data = uiInkConsumption.SlotNum,
                }
            );
            value.Data.Add(
                new ResourceList.Resource()
                {
                    Title = COLUMN_START_CONSUMPTION,
                    DataType = "INTEGER",
                    Data = uiInkConsumption.StartConsumption,
                }
            );
            value.Data.Add(
                new ResourceList.Resource()
                {
                    Title = COLUMN_END_CONSUMPTION,
                    DataType = "INTEGER",
                    Data = uiInkConsumption.EndConsumption,
                }
            );
            // Written with the same DatetimeStrFormat call that
            // UpdateUIInkConsumptionToLocalResource uses in its condition; both texts must match
            // for later updates to find this row.
            value.Data.Add(
                new ResourceList.Resource()
                {
                    Title = COLUMN_START_DATETIME,
                    DataType = "TEXT",
                    Data = DateTime.DatetimeStrFormat(uiInkConsumption.StartDateTime),
                }
            );
            value.Data.Add(
                new ResourceList.Resource()
                {
                    Title = COLUMN_END_DATETIME,
                    DataType = "TEXT",
                    Data = DateTime.DatetimeStrFormat(uiInkConsumption.EndDateTime),
                }
            );
            value.Data.Add(
                new ResourceList.Resource()
                {
                    Title = UPLOAD_STATE,
                    DataType = "INTEGER",
                    Data = uiInkConsumption.UploadState,
                }
            );

            //..ローカルリソースにデータを作成する
            return this.localAccessor is not null
                ? await this.localAccessor.CreateData(
                    TABLE_NAME,
                    value
                )
                : await System.Threading.Tasks.Task.Run(() =>
                {
                    // Without an accessor nothing is written and false is returned.
                    return false;
                });
        }

        /// <summary>
        /// ローカルリソースのデータを上書きする
        /// </summary>
        /// <param name="uiInkConsumption">UI設置状態の前回終了消費量</param>
        /// <returns>書き込み結果</returns>
        private async Task<bool> UpdateUIInkConsumptionToLocalResource(UIInkConsumptionClass uiInkConsumption)
        {
            //. 条件文を作成する
            ResourceList condition = new ResourceList();
            // The row is found by machine ID, slot and formatted start time. Only the end value,
            // end time and UploadState change, so the start fields stay as first written.
            condition.Data.Add(
                new ResourceList.Resource()
                {
                    Title = COLUMN_MACHINEID,
                    DataType = "TEXT",
                    Data = this.Machineid()
                }
            );
            condition.Data.Add(
                new ResourceList.Resource()
                {
                    Title = COLUMN_SLOT_NUM,
                    DataType = "INTEGER",
                    Data = uiInkConsumption.SlotNum,
                }
            );
            condition.Data.Add(
                new ResourceList.Resource()
                {
                    Title = COLUMN_START_DATETIME,
                    DataType = "TEXT",
                    Data = DateTime.DatetimeStrFormat(uiInkConsumption.StartDateTime),
                }
            );

            ResourceList value = new ResourceList();
            value.Data.Add(
                new ResourceList.Resource()
                {
                    Title = COLUMN_END_CONSUMPTION,
                    DataType = "INTEGER",
                    Data = uiInkConsumption.EndConsumption,
                }
            );
            value.Data.Add(
                new ResourceList.Resource()
                {
                    Title = COLUMN_END_DATETIME,
                    DataType = "TEXT",
                    Data = DateTime.DatetimeStrFormat(uiInkConsumption.EndDateTime),
                }
            );
            value.Data.Add(
                new ResourceList.Resource()
                {
                    Title = UPLOAD_STATE,
                    DataType = "INTEGER",
                    Data = uiInkConsumption.UploadState,
                }
            );

            return this.localAccessor is not null
                ? await this.localAccessor.UpdateData(
                TABLE_NAME,
                condition,
                value
            )
                : await System.Threading.Tasks.Task.Run(() =>
                {
                    return false;
                });
        }

        /// <summary>
        /// 接続設定の変更を通知する
        /// </summary>
        /// <param name="connectionSetting">接続設定</param>
        /// <returns>処理Task</returns>
        public async Task ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum connectionSetting)
        {
            //.インク消費量送信クラスの接続モードを更新する
            this.printerConnectionSetting = connectionSetting;

            //.UIインク消費量送信をONにする場合
            if (this.printerConnectionSetting == PrinterConnectSettingsEnum.Enabled)
            {
                //.UIインク消費量を送信する
                await this.UploadAllData();
            }
        }

        /// <summary>
        /// 保存されているインク消費量を送信する
        /// </summary>
        /// <returns>続ける処理Task</returns>
        private async Task UploadAllData()
        {
            //. キューに保存されている送信前のUIインク消費量を送信する。

            this.lastUpdateTime = DateTimeOffset.MinValue;

            // While lastUpdateTime is MinValue, ExecutePeriodicProcess returns early instead of
            // starting its own pass.
            try
            {
                // Failures are collected in a local queue and moved to RetryUIInkConsumptionQueue
                // only at the end. Putting them straight back would let the retry loop below
                // dequeue them again and keep resending while the server keeps failing.
                Queue<UIInkConsumptionClass> retryQueue = new Queue<UIInkConsumptionClass>();

                while (!this.ImmedeUIInkConsumptionQueue.IsEmpty)
                {
                    //.対象のキュー情報取得する
                    if (!this.ImmedeUIInkConsumptionQueue.TryDequeue(out UIInkConsumptionClass? nextCons))
                    {
                        // TryDequeue can fail if the queue was emptied after the IsEmpty check,
                        // and the loop then stops.
                        break;
                    }

                    //.情報を送信する
                    _ = await this.UploadUIInkConsumption(nextCons);

                    //.送信結果をローカルリソースに上書きする
                    _ = await this.UpdateUIInkConsumptionToLocalResource(nextCons);

                    if (nextCons.UploadState == 2)//再アップロードの必要あり
                    {
                        retryQueue.Enqueue(nextCons);
                    }
                    nextCons = null;
                }

                // The retry queue is sent only on the pass right after Initialize loaded it; the
                // flag is cleared first, so later calls skip this block.
                if (this.retrySendRequest == true)
                {
                    this.retrySendRequest = false;

                    //.キューに保存されている再送信が必要なUIインク消費量を送信する。
                    while (!this.RetryUIInkConsumptionQueue.IsEmpty)
                    {
                        //.対象のキュー情報取得する
                        if (!this.RetryUIInkConsumptionQueue.TryDequeue(out UIInkConsumptionClass? nextCons))
                        {
                            break;
                        }

                        //.情報を送信する
                        _ = await this.UploadUIInkConsumption(nextCons);

                        //.送信結果をローカルリソースに上書きする
                        _ = await this.UpdateUIInkConsumptionToLocalResource(nextCons);

                        if (nextCons.UploadState == 2)//再アップロードの必要あり
                        {
                            retryQueue.Enqueue(nextCons);
                        }
                        nextCons = null;
                    }
                }

                // Returns every failure from this pass to the retry queue, where it waits until
                // retrySendRequest is next true.
                while (retryQueue.Count != 0)
                {
                    this.RetryUIInkConsumptionQueue.Enqueue(retryQueue.Dequeue());
                }
            }
            finally
            {
                // Clears the busy flag and restarts the three-hour period, even if an upload
                // threw.
                this.lastUpdateTime = DateTimeOffset.Now;
            }
        }

        #region 再アップロード用メソッド

        /// <summary>
        /// アップロード用のインク消費情報のjsonobjectを作る
        /// </summary>
        /// <returns>送信用jsonobject</returns>
        private async Task<ReUploadInkConsClassList> CreateInkConsInfo()
        {
            // Fixed window bounds. DateTimeOffset.UtcNow.Offset is always zero, so both bounds are
            // UTC instants.
            DateTimeOffset fromDate = new DateTimeOffset(2024, 3, 13, 0, 0, 0, DateTimeOffset.UtcNow.Offset);
            DateTimeOffset toDate = new DateTimeOffset(2024, 7, 4, 2, 0, 0, TimeSpan.Zero);

            if (this.localAccessor is null)
            {
                await SaveReuploadInkConsResult(false);
            }

            ResourceList readCondition = new ResourceList();
            readCondition.Data.Add(new ResourceList.Resource()
            {
                Title = COLUMN_MACHINEID,
                DataType = "TEXT",
                Data = this.Machineid()
            });

            //  事前にUploadStateは絞れないので、取得データから該当データのみ抽出する
            var storedList = await this.localAccessor.ReadData(TABLE_NAME, readCondition);
            // All of this machine's rows are converted and then filtered in memory by time and
            // state.
            IList<UIInkConsumptionClass> List = storedList.Select((data) =>
            {
                return ConvertResourceList2UIInkConsumptionClass(data);
            }).ToList();

            // Keeps rows whose period overlaps the window and that were already uploaded or failed
            // (state 1 or 2). && binds tighter than ||, so the four time tests are alternatives.
            // For example, a row starting before fromDate and ending after it passes the first
            // test, a row wholly inside passes the third, and open state 0 rows are left out.
            var filteredUiInkCons = List.Where(item =>
                (item.StartDateTime < fromDate && item.EndDateTime >= fromDate ||
                 item.StartDateTime <= fromDate && item.EndDateTime >= toDate ||
                 item.StartDateTime > fromDate && item.EndDateTime < toDate ||
                 item.StartDateTime <= toDate && item.EndDateTime > toDate) &&
                (item.UploadState is 1 || item.UploadState is 2))
            .ToList();

            ReUploadInkConsClassList InkConsInfo = new ReUploadInkConsClassList();

            foreach (var item in filteredUiInkCons)
            {
                ReUploadInkConsClass inkCons = new ReUploadInkConsClass();
                inkCons.SlotNum = item.SlotNum;
                // Consumption is End minus Start for each row, the same difference the single
                // upload sends.
                inkCons.Consumption = item.EndConsumption - item.StartConsumption;
                inkCons.Ensure = true;
                inkCons.StartDateTime = item.StartDateTime;
                inkCons.EndDateTime = item.EndDateTime;
                InkConsInfo.Items.Add(inkCons);
            }

            return InkConsInfo;
        }

        /// <summary>
        /// D2Cサーバーにインク消費量の再アップロードが必要か
        /// </summary>
        /// <returns>再アップロードを行うか</returns>
        private async Task<bool> CheckNeedReUploadingInkCons()
        {
            // Without an accessor there is no table to check, so no re-upload happens.
            if (this.localAccessor is null)
            {
                return false;
            }
            //再アップロード済みかを確認する

            //テーブルを作成する
            ResourceList createColumn = new ResourceList();
            createColumn.Data.Add(new ResourceList.Resource()
            {
                Title = COLUMN_MACHINEID,
                DataType = "TEXT",
                Data = string.Empty
            });

            ResourceList createValue = new ResourceList();
            createValue.Data.Add(new ResourceList.Resource()
            {
                Title = COLUMN_VALUE,
                DataType = "TEXT",
                Data = string.Empty
            });
            createValue.Data.Add(new ResourceList.Resource()
            {
                Title = COLUMN_CHANGE_DATETIME,
                DataType = "TEXT",
                Data = DateTime.DatetimeStrFormat(DateTimeOffset.Now)
            });

            //.レコード未存在の場合作成する
            _ = await this.localAccessor.Initialize(TABLE_REUPLOAD_NIKCONS, createColumn, createValue);

            //読み込み条件を指定する（条件なしで全件を参照する）
            ResourceList readCondition = new ResourceList();

            //.機番別送信結果を比較して、リクエスト送信を行うか決める
            var response = await this.localAccessor.ReadData(TABLE_REUPLOAD_NIKCONS, readCondition);
            // Defaults to re-uploading. Any row whose machine ID equals this one turns it off,
            // whatever its Result; the read has no conditions, so every machine ID's row is
            // scanned.
            bool retryUpload=true;
            foreach (var ld in response)
            {
                //. 設定データを探索する
                string strMach = ld.Data.Find(x => x.Title == COLUMN_MACHINEID)?.Data?.ToString() ?? string.Empty;
                if (strMach == this.Machineid())
                {
                    retryUpload = false;
                }
            }
            if(retryUpload == false) {
                return false;
            }

            //レコードが作成されていない場合は、初期のレコード作成を行う。
            await this.CreateReuploadInkConsResultTable();

            // Returns true after a row with Result false has been created for this machine ID. A
            // later start sees that row and skips the re-upload even if this one never finishes.
            return true;
        }

        /// <summary>
        /// インク消費量再アップロード結果をローカルリソースに上書きする
        /// </summary>
        /// <param name="result">送信結果</param>
        /// <returns>送信処理Task</returns>
        private async Task SaveReuploadInkConsResult(bool result)
        {
            // Updates only the row matching this machine ID, writing the bool result and the
            // current time.
            if (this.localAccessor is null)
            {
                return;
            }
            //. 条件文を作成する
            ResourceList value = new ResourceList();
            value.Data.Add(new ResourceList.Resource() { Title = COLUMN_VALUE, DataType = "TEXT", Data = result });
            value.Data.Add(new ResourceList.Resource() { Title = COLUMN_CHANGE_DATETIME, DataType = "TEXT", Data = DateTime.DatetimeStrFormat(DateTimeOffset.Now) });

            ResourceList condition = new ResourceList();
            condition.Data.Add(new ResourceList.Resource() { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = this.Machineid() });

            await this.localAccessor.UpdateData(TABLE_REUPLOAD_NIKCONS, condition, value);
        }

        /// <summary>
        /// D2Cインク消費量再アップロード管理テーブルを作成する
        /// </summary>
        /// <returns>処理Task</returns>
        private async Task CreateReuploadInkConsResultTable()
        {
            // Adds this machine ID's row with Result false and the current time;
            // CheckNeedReUploadingInkCons treats that row's presence as done.
            if (this.localAccessor is null)
            {
                return;
            }

            //対象のレコード(machineid)を作成する
            ResourceList value = new ResourceList();
            value.Data.Add(new ResourceList.Resource() { Title = COLUMN_MACHINEID, DataType = "TEXT", Data = this.Machineid() });
            value.Data.Add(new ResourceList.Resource() { Title = COLUMN_VALUE, DataType = "TEXT", Data = false });
            value.Data.Add(new ResourceList.Resource() { Title = COLUMN_CHANGE_DATETIME, DataType = "TEXT", Data = DateTime.DatetimeStrFormat(DateTimeOffset.Now) });

            await this.localAccessor.CreateData(TABLE_REUPLOAD_NIKCONS, value);
        }

        /// <summary>
        /// D2Cインク消費量再アップロードを実行する
        /// </summary>
        /// <param name="inkConsInfoList">送信するインク消費情報</param>
        /// <returns>送信結果</returns>
        private async Task<JObject> ReUploadUIInkConsumption(ReUploadInkConsClassList inkConsInfoList)
        {
            //. 送信処理を実行する
            D2CDiagnosticianObjectModel requestModel = new D2CDiagnosticianObjectModel()
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new JObject()
                {
                    { "key", D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.REUPLOAD_INKCONSUMPTION.ToString() },
                    { "machineid", this.Machineid() },
                    { "value",  BrivaVo.Common.Utility.JsonParser.FromObject<JObject>(inkConsInfoList) ?? new JObject() },
                }
            };

            //アップロードしたd2c情報がレスポンスで送信される
            var d2cResponse = await this.Request(BrivaVo.Common.Utility.JsonParser.FromObject<JObject>(requestModel) ?? new JObject());

            //. D2Cサーバーからレスポンスがあるか
            if (d2cResponse.ContainsKey("content"))
            {
                // 送信結果が正しい場合
                JObject content = BrivaVo.Common.Utility.JsonParser.FromObject<JObject>(d2cResponse["content"]?.ToString()) ?? new JObject();
                // The server's content is a JSON string parsed into an object. Only a "result"
                // that converts to a bool is recorded, whether true or false.
                if (content is not null && content.ContainsKey("result"))
                {
                    bool? result = BrivaVo.Common.Utility.JsonParser.ToObject<bool?>(content["result"]);
                    if (result.HasValue)
                    {
                        // Stores the server's answer and returns without logging, even when that
                        // answer is false.
                        await this.SaveReuploadInkConsResult(result.GetValueOrDefault());
                        return d2cResponse;
                    }
                }
            }
            //.送信結果が正しくない場合
            await this.SaveReuploadInkConsResult(false);
            // A missing content, a missing result or a non-bool result is recorded as false and
            // logged with the full request and response.
            var responseDetail = new JObject()
            {
                { "result", "failed" },
                { "request", JsonConvert.SerializeObject(requestModel) },
                { "response", JsonConvert.SerializeObject(d2cResponse) },
            };
            this._log.GetLogger()?.Info(
                JsonConvert.SerializeObject(responseDetail)
                );

            // The response is returned unchanged; the Initialize task discards it.
            return d2cResponse;
        }

        #endregion 再アップロード用メソッド

        #region json

        /// <summary>
        /// UI設置のインク消費情報
        /// </summary>
        [JsonObject("uiInkConsumptionClass")]
        private class UIInkConsumptionClass
        {
            /// <summary>
            /// マシンID
            /// </summary>
            [JsonProperty("machineid")]
            public string Machineid = string.Empty;

            /// <summary>
            /// スロット番号
            /// </summary>
            [JsonProperty("slotnum")]
            public ushort SlotNum;

            /// <summary>
            /// 開始累積インク消費量
            /// </summary>
            [JsonProperty("startconsumption")]
            public uint StartConsumption;

            /// <summary>
            /// 終了累積インク消費量
            /// </summary>
            [JsonProperty("endconsumption")]
            public uint EndConsumption;

            /// <summary>
            /// 開始時間
            /// </summary>
            [JsonProperty("startdatetime")]
            public DateTimeOffset StartDateTime = DateTimeOffset.Now;

            /// <summary>
            /// 終了時間
            /// </summary>
            [JsonProperty("enddatetime")]
            public DateTimeOffset EndDateTime = DateTimeOffset.Now;

            /// <summary>
            /// アップロードステータス
            /// </summary>
            [JsonIgnore]
            public int UploadState;
        }

        /// <summary>
        /// サーバー送信用のインク消費情報
        /// </summary>
        [JsonObject("inkConsumptionClass")]
        private class InkConsumptionClass
        {
            /// <summary>
            /// このリクエストイベントで消費したインク量 (前回終了累積消費量との差分)
            /// </summary>
            [JsonProperty("consumption")]
            public uint Consumption;

            /// <summary>
            /// 今回取得した累積消費量で良いかどうかを判定するフラグ
            /// </summary>
            [JsonProperty("ensure")]
            public bool Ensure;

            /// <summary>
            /// 開始時間
            /// </summary>
            [JsonProperty("startdatetime")]
            public DateTimeOffset StartDateTime = DateTimeOffset.Now;

            /// <summary>
            /// 終了時間 
            /// </summary>
            [JsonProperty("enddatetime")]
            public DateTimeOffset EndDateTime = DateTimeOffset.Now;
        }

        /// <summary>
        /// D2Cサーバーアップロード用のインク消費情報
        /// </summary>
        [JsonObject("reUploadInkConsClass")]
        private class ReUploadInkConsClass
        {
            /// <summary>
            /// スロット番号
            /// </summary>
            [JsonProperty("slot_num")]
            public ushort SlotNum;

            /// <summary>
            /// 累積インク消費量
            /// </summary>
            [JsonProperty("consumption")]
            public uint Consumption;

            /// <summary>
            /// 今回取得した累積消費量で良いかどうかを判定するフラグ
            /// </summary>
            [JsonProperty("ensure")]
            public bool Ensure;

            /// <summary>
            /// 開始時間
            /// </summary>
            [JsonProperty("startdatetime")]
            public DateTimeOffset StartDateTime = DateTimeOffset.Now;

            /// <summary>
            /// 終了時間
            /// </summary>
            [JsonProperty("enddatetime")]
            public DateTimeOffset EndDateTime = DateTimeOffset.Now;
        }


        /// <summary>
        /// D2Cサーバーアップロード用のインク消費情報
        /// </summary>
        [JsonObject("reUploadInkConsClasslist")]
        private class ReUploadInkConsClassList
        {
            /// <summary>
            /// インク消費情報リスト
            /// </summary>
            [JsonProperty("items")]
            public List<ReUploadInkConsClass> Items = new List<ReUploadInkConsClass>();
        }

        #endregion json
    }
}
