/*
 * Routes requests from the rest of the program to a cloud API and drives a set of ID2CFunctions
 * handlers. Request reads a Key/Value envelope and maps the payload's "key" entry to an operation.
 * RequestD2CInvoke then turns the payload into an object with endpoint, method and param and hands
 * it to the injected D2CInvoker, returning that task as is; input that does not convert, or an
 * unknown key, yields a task with {"result": false}. InitializeD2CClass initializes every handler
 * and starts one background loop that calls each handler's periodic step about once a second until
 * FinalizeD2CClass clears the flag. ParameterChange and PrinterConnectSettingChanged pass
 * notifications on to the handlers, and GetAllParamAndHistoryParam sends a printer request through
 * ModelRequest and polls until its callback reports back.
 */
namespace BrivaVo.Library
{
    using D2C;
    using Newtonsoft.Json.Linq;
    using BrivaVo.Common;
    using BrivaVo.Common.Interface;
    using BrivaVo.Common.Utility;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// D2Cを実施するクラス
    /// 各機能からはこのクラスを経由する
    /// </summary>
    public class D2CDiagnostician
    {
        /// <summary>
        /// Sends a built request object to the cloud and yields its response. Every real operation
        /// in RequestD2CInvoke ends in one call to it, and its task is returned without being
        /// awaited here.
        /// </summary>
        private readonly Func<JObject, Task<JObject>> D2CInvoker;
        /// <summary>
        /// Passed to each handler in InitializeD2CClass; this class does not read it otherwise.
        /// </summary>
        private readonly ILocalResourceAccessor accessor;
        /// <summary>
        /// Sends a request to the printer side. The bool it returns tells whether the request was
        /// taken, and the callback later gets a success flag and a detail object.
        /// GetAllParamAndHistoryParam ends its wait only once that callback has been called.
        /// </summary>
        protected readonly Func<JObject, Action<bool, JObject>, bool> ModelRequest;
        /// <summary>
        /// Dcクラスの動作でクラウドとのIOを伴うクラスの配列
        /// </summary>
        protected ID2CFunctions[] d2cFunctions;
        /// <summary>
        /// 定期タスク有効
        /// </summary>
        private bool enablePeriodicTask;
        /// <summary>
        /// 定期タスク
        /// </summary>
        private Task periodicTask;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="d2cInvokeFunction">クラウドへのAPIのInvokerを指定する</param>
        /// <param name="accessor">リソースアクセッサを指定する</param>
        /// <param name="requestFunc">プリンタから情報を伸ばすときのFunc</param>
        public D2CDiagnostician(Func<JObject, Task<JObject>> d2cInvokeFunction, ILocalResourceAccessor accessor, Func<JObject, Action<bool, JObject>, bool> requestFunc)
        {
            this.D2CInvoker = d2cInvokeFunction;
            this.accessor = accessor;
            this.ModelRequest = requestFunc;
        }

        /// <summary>
        /// D2Cクラスの初期化
        /// 機能ごとに定期的なタスクが存在する
        /// </summary>
        /// <param name="connectionSetting">ベースシステムで認識しているコネクション情報</param>
        public virtual void InitializeD2CClass(PrinterConnectSettingsEnum connectionSetting)
        {
            // d2cFunctions is read but not assigned in this class, so it must be set before this
            // call; if it is null, the foreach throws NullReferenceException. Handlers are
            // initialized before the periodic loop starts, so the loop's first round finds them
            // ready.
            foreach (var funcs in d2cFunctions)
            {
                funcs.Initialize(this.accessor, connectionSetting);
            }
            // On a repeated initialization, clear the flag and spin on the calling thread until
            // the running loop sees it and its task completes. The old loop has then ended before
            // a new one is started, and the caller blocks for up to one delay plus one round of
            // periodic steps.
            if (this.enablePeriodicTask)
            {
                this.enablePeriodicTask = false;
                while (this.periodicTask != null && !this.periodicTask.IsCompleted) ;
            }
            // The flag is set before the task starts so that the new loop's first check passes.
            this.enablePeriodicTask = true;
            // If FinalizeD2CClass cleared the flag but the old loop has not yet reached its next
            // check, setting the flag above lets that old loop keep running, and this guard skips
            // starting a second one.
            if (this.periodicTask == null || this.periodicTask.IsCompleted)
            {
                // Task.Run puts the loop on the thread pool. The task is stored so that a later
                // initialization can wait for it to finish.
                this.periodicTask = Task.Run(async () =>
                {
                    // The flag is checked only between rounds, so clearing it takes effect after
                    // the current delay and any handler calls already under way.
                    while (this.enablePeriodicTask)
                    {
                        // Each round starts with the wait, so the first periodic step runs about
                        // one second after initialization.
                        await Task.Delay(1000); // Delay用のTaskを利用しないとスレッドが詰まってしまう
                        // Handlers run one after another on the loop's thread. An exception from
                        // any of them ends the loop and faults periodicTask; a faulted task counts
                        // as completed, so the next initialization starts a fresh loop.
                        foreach (var funcs in d2cFunctions)
                        {
                            funcs.ExecutePeriodicProcess();
                        }
                    }
                });
            }
        }
        /// <summary>
        /// D2Cクラスの後処理
        /// </summary>
        public virtual void FinalizeD2CClass()
        {
            // Only clears the flag and does not wait. The loop ends at its next check, after any
            // round already in progress, so periodic steps can still run briefly after this
            // returns.
            this.enablePeriodicTask = false;
        }

        /// <summary>
        /// D2CDiagnosticianクラスへのリクエスト（情報に意味を持たせるためkeyとvalueを持っている）
        /// </summary>
        /// <param name="json">リクエスト情報(Key, Value)</param>
        /// <returns>リクエスト結果を返す</returns>
        public virtual Task<JObject> Request(JObject json)
        {
            // If the envelope converts to null, the caller gets the failure response instead of an
            // exception.
            var obj = JsonParser.ToObject<D2CDiagnosticianObjectModel>(json);
            if (obj == null)
            {
                // 入力情報が不正なので、NGを返す
                return InvalidResponse();
            }
            var data = obj.Value;
            // The operation comes from the payload's own "key" entry. A value that converts to
            // null falls back to INVALID, which RequestD2CInvoke answers with the failure
            // response. For example, a payload whose "key" is CREATE_JOBLOG posts its inner
            // "value" to printers/joblogs.
            var operation = JsonParser.ToObject<D2CDIAGNOSTICIAN_OPERATION?>(data["key"]) ?? D2CDIAGNOSTICIAN_OPERATION.INVALID;
            Task<JObject> res;
            // Only the D2CINVOKE envelope key is handled. Any other key gets {"result": false},
            // even when the operation is valid.
            if (obj.Key == D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE)
            {
                res = this.RequestD2CInvoke(operation, data);
            }
            else
            {
                res = InvalidResponse();
            }
            return res;
        }

        /// <summary>
        /// パラメータの変更をD2Cクラスへ通知する
        /// 通知は溜めずにすぐ送信する前提
        /// </summary>
        /// <param name="obj">Json変換で保てるデータの格納を想定</param>
        public void ParameterChange(JObject obj)
        {
            // A notification that does not convert is replaced by an empty model, and a null value
            // by an empty string, so the handlers are still asked to match the key instead of the
            // call failing.
            var changedparams = JsonParser.ToObject<ChangedParameterModel>(obj) ?? new ChangedParameterModel();
            this.ParameterChangeInvoke(changedparams.Key, changedparams.Value ?? "", changedparams.ChangeDatetime);
        }

        /// <summary>
        /// パラメータ変更時の通知時のディスパッチ
        /// </summary>
        /// <param name="key">設定キー名（ResourceAccessor参照）</param>
        /// <param name="value">値</param>
        /// <param name="datetime">保持開始日時</param>
        protected virtual void ParameterChangeInvoke(string key, object value, DateTimeOffset datetime)
        {
            // Every handler whose Matchd2cKey accepts the key is notified, in array order, so one
            // change can reach several handlers. If none matches, the change goes nowhere.
            foreach (var funcs in d2cFunctions)
            {
                if (funcs.Matchd2cKey(key))
                {
                    funcs.ExexuteParameterChangeProcess(key, value, datetime);
                }
            }
        }

        /// <summary>
        /// プリンタ接続情報が最後に変更されたときに通知する
        /// </summary>
        /// <param name="connectionSettings">通知内容</param>
        public void PrinterConnectSettingChanged(PrinterConnectSettingsEnum connectionSettings)
        {
            // Every handler is told of the new connection setting in array order. Unlike
            // InitializeD2CClass, this leaves the periodic loop untouched and does not
            // re-initialize the handlers.
            foreach (var funcs in d2cFunctions)
            {
                funcs.ExecuteConnectionSettingsChanged(connectionSettings);
            }
        }

        /// <summary>
        /// オペレーションキーに応じてD2Cの各処理を呼び出す機能
        /// </summary>
        /// <param name="key">処理を実行するためのOperationKeys</param>
        /// <param name="value">引数として必要なデータ</param>
        /// <returns>処理結果</returns>
        protected virtual Task<JObject> RequestD2CInvoke(D2CDIAGNOSTICIAN_OPERATION key, JObject value)
        {
            Task<JObject> res;
            // Each case builds an endpoint/method/param object from the payload and passes it to
            // D2CInvoker. The task is returned unawaited, so any error from the invoker reaches
            // whoever awaits it.
            switch (key)
            {
                case D2CDIAGNOSTICIAN_OPERATION.CREATE_EVENTLOG:
                    res = this.D2CInvoker(CreateEventlogsParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.CREATE_LEGACY_EVENTLOG:
                    res = this.D2CInvoker(CreateLegacyEventlogsParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.CREATE_JOBLOG:
                    res = this.D2CInvoker(CreateJoblogParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.CREATE_JOB_THUMBNAIL:
                    res = this.D2CInvoker(CreateJobThumbnailParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.UPDATE_LATEST_STATUS:
                    res = this.D2CInvoker(CreateLatestStatusParam(value));
                    break;
                // When the payload has no "filetype", CreateParamFileParam returns an empty
                // object, and the invoker is still called with that object.
                case D2CDIAGNOSTICIAN_OPERATION.CREATE_PARAM_FILE:
                    res = this.D2CInvoker(CreateParamFileParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.CREATE_PARAM_CHANGE:
                    res = this.D2CInvoker(CreateParamChangeParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.CREATE_INKCONSUMPTION_INFO:
                    res = this.D2CInvoker(CreateInkConsumptionParam(value));
                    break;
                // Like the other builders that need a machine id, UpdateInkSlotParam yields an
                // empty object when the id is missing, and the invoker is still called with it.
                case D2CDIAGNOSTICIAN_OPERATION.UPDATE_INKSLOT_INFO:
                    res = this.D2CInvoker(UpdateInkSlotParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.UPDATE_PRINTING_JOB:
                    res = this.D2CInvoker(UpdatePrintingJobParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.UPDATE_MEDIA_INFO:
                    res = this.D2CInvoker(UpdateMediaParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.READ_FIRMWARE:
                    res = this.D2CInvoker(ReadFirmwaresParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.READ_FIRMWARE_METADATA:
                    res = this.D2CInvoker(ReadFirmwareMetadataParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.UPDATE_FIRMWARE_VERSION:
                    res = this.D2CInvoker(UpdateFirmwareVersionParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.READ_PANEL:
                    res = this.D2CInvoker(ReadPanelParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.READ_PANEL_METADATA:
                    res = this.D2CInvoker(ReadPaneleMetadataParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.UPDATE_PANEL_VERSION:
                    res = this.D2CInvoker(UpdatePanelVersionParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.CREATE_UPDATELOG:
                    res = this.D2CInvoker(CreateUpdatelogParam(value));
                    break;
                case D2CDIAGNOSTICIAN_OPERATION.REUPLOAD_INKCONSUMPTION:
                    res = this.D2CInvoker(CreateReUploadInkConsParam(value));
                    break;
                // INVALID, LAST and any value outside the enum end up here.
                default:
                    // KEYが定義外なので、NG
                    res = InvalidResponse();
                    break;
            }
            return res;
        }

        #region D2CInvokerの引数のためのJson生成

        /// <summary>
        /// イベントログの作成に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject CreateEventlogsParam(JObject value)
        {
            // The builders in this region follow one pattern. Endpoint and method are fixed or
            // built from ids, the payload's inner "value" goes into param unchanged, and the rest
            // of the payload is ignored.
            var param = new JObject
            {
                { "endpoint", "printers/eventlogs" },
                { "method", "Post" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// レガシィイベントログの作成に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject CreateLegacyEventlogsParam(JObject value)
        {
            var param = new JObject
            {
                { "endpoint", "printers/legacyeventlogs" },
                { "method", "Post" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// ジョブログの作成に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject CreateJoblogParam(JObject value)
        {
            var param = new JObject
            {
                { "endpoint", "printers/joblogs" },
                { "method", "Post" },
                { "param", value["value"] },
            };
            return param;
        }
        /// <summary>
        /// ジョブ内容（サムネイル）の作成に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject CreateJobThumbnailParam(JObject value)
        {
            var param = new JObject
            {
                { "endpoint", "storage/job-thumbnails" },
                { "method", "Post" },
                { "param", value["value"] },
            };
            return param;
        }


        /// <summary>
        /// 現在ステータスの送信に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject CreateLatestStatusParam(JObject value)
        {
            // machineid is not checked. A missing one concatenates as an empty string, giving
            // "/heartbeat", while "M1" gives "M1/heartbeat", with no prefix in front of the id.
            var machineid = value["machineid"]?.ToString();
            var param = new JObject
            {
                { "endpoint", machineid + "/heartbeat" },
                { "method", "Post" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// 各設定ファイルの送信に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject CreateParamFileParam(JObject value)
        {
            // A missing or empty filetype returns an empty object with no endpoint; with filetype
            // "abc" the endpoint becomes "storage/printer-parameters/abc".
            var filetype = value["filetype"]?.ToString();
            if (string.IsNullOrEmpty(filetype))
            {
                return new JObject();
            }
            var param = new JObject
            {
                { "endpoint", "storage/printer-parameters/" + filetype },
                { "method", "Post" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// インク消費情報の更新に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject CreateInkConsumptionParam(JObject value)
        {
            // Neither id is checked. machineid "M1" and slot_num "3" give
            // "parameter/inkconsumption/M1/slot3", and a missing id leaves its place in the path
            // empty.
            var machineid = value["machineid"]?.ToString();
            var slot_num = value["slot_num"]?.ToString();
            var param = new JObject
            {
                { "endpoint", "parameter/inkconsumption/" + machineid + "/slot" + slot_num },
                { "method", "Put" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// インクスロット情報の更新に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject UpdateInkSlotParam(JObject value)
        {
            var machineid = value["machineid"]?.ToString();
            // A missing or empty machineid returns an empty object; "M1" gives
            // "printers/inkslots/M1".
            if (string.IsNullOrEmpty(machineid))
            {
                return new JObject();
            }
            var param = new JObject
            {
                { "endpoint", "printers/inkslots/" + machineid },
                { "method", "Put" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// パラメータ変更記録作成に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject CreateParamChangeParam(JObject value)
        {
            var param = new JObject
            {
                { "endpoint", "printers/paramchanges" },
                { "method", "Post" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// 出力ジョブの更新に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject UpdatePrintingJobParam(JObject value)
        {
            var machineid = value["machineid"]?.ToString();
            // The same id check applies here; "M1" gives "printers/jobs/M1".
            if (string.IsNullOrEmpty(machineid))
            {
                return new JObject();
            }
            var param = new JObject
            {
                { "endpoint", "printers/jobs/" + machineid },
                { "method", "Put" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// メディア情報の更新に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject UpdateMediaParam(JObject value)
        {
            var param = new JObject
            {
                { "endpoint", "printers/medias" },
                { "method", "Put" },
                { "param", value["value"] },
            };
            return param;
        }


        /// <summary>
        /// ファームウェア読み込みに必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject ReadFirmwaresParam(JObject value)
        {
            // Get requests still carry the inner "value" as param; how param is sent for a Get is
            // up to D2CInvoker.
            var param = new JObject
            {
                { "endpoint", "printers/firmwares" },
                { "method", "Get" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// ファームウェアメタデータ読み込みに必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject ReadFirmwareMetadataParam(JObject value)
        {
            var param = new JObject
            {
                { "endpoint", "printers/firmwares/metadata" },
                { "method", "Get" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// ファームウェアバージョンの取得に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject UpdateFirmwareVersionParam(JObject value)
        {
            var machineid = value["machineid"]?.ToString();
            // A missing or empty machineid returns an empty object; "M1" gives
            // "printers/firmwares/version/M1".
            if (string.IsNullOrEmpty(machineid))
            {
                return new JObject();
            }
            var param = new JObject
            {
                { "endpoint", "printers/firmwares/version/" + machineid },
                { "method", "Put" },
                { "param", value["value"] },
            };
            return param;
        }



        /// <summary>
        /// パネル読み込みに必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject ReadPanelParam(JObject value)
        {
            var param = new JObject
            {
                { "endpoint", "printers/panels/apks" },
                { "method", "Get" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// パネルメタデータ読み込みに必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject ReadPaneleMetadataParam(JObject value)
        {
            var param = new JObject
            {
                { "endpoint", "printers/panels/apks/metadata" },
                { "method", "Get" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// パネルバージョンの取得に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject UpdatePanelVersionParam(JObject value)
        {
            var machineid = value["machineid"]?.ToString();
            // A missing or empty machineid returns an empty object; "M1" gives
            // "printers/panels/version/M1".
            if (string.IsNullOrEmpty(machineid))
            {
                return new JObject();
            }
            var param = new JObject
            {
                { "endpoint", "printers/panels/version/" + machineid },
                { "method", "Put" },
                { "param", value["value"] },
            };
            return param;
        }


        /// <summary>
        /// アップデートログの作成に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject CreateUpdatelogParam(JObject value)
        {
            var param = new JObject
            {
                { "endpoint", "printers/updatelogs" },
                { "method", "Post" },
                { "param", value["value"] },
            };
            return param;
        }

        /// <summary>
        /// インク消費情報の再送に必要な入力情報を取得する
        /// </summary>
        /// <param name="value">処理に必要な情報</param>
        /// <returns></returns>
        private static JObject CreateReUploadInkConsParam(JObject value)
        {
            var machineid = value["machineid"]?.ToString();
            // A missing or empty machineid returns an empty object; "M1" gives
            // "printers/inkslots/retry/M1".
            if (string.IsNullOrEmpty(machineid))
            {
                return new JObject();
            }
            var param = new JObject
            {
                { "endpoint", "printers/inkslots/retry/" + machineid },
                { "method", "Put" },
                { "param", value["value"] },
            };
            return param;
        }

        #endregion

        /// <summary>
        /// Requestで処理が不可能な時のResponse
        /// </summary>
        /// <returns></returns>
        protected static Task<JObject> InvalidResponse()
        {
            // Runs on the thread pool and completes with a new {"result": false} object on each
            // call, so one caller's changes to it do not reach another caller.
            return Task.Run(() =>
            {
                return new JObject
                {
                    {"result", false} // エラー情報等は適宜設定する運用とする
                };
            });
        }

        #region 状態想定
        /// <summary>
        /// Member values follow declaration order: INVALID is 0, the default of the type, and each
        /// later member counts up from it, so inserting or moving a member changes the number of
        /// every member after it. INVALID and LAST have no case in RequestD2CInvoke and get the
        /// failure response.
        /// </summary>
        public enum D2CDIAGNOSTICIAN_OPERATION
        {
            INVALID,

            CREATE_EVENTLOG,         //イベントログ作成
            CREATE_JOBLOG,           //ジョブログ作成
            CREATE_JOB_THUMBNAIL,    //ジョブ内容（サムネイル）を作成
            CREATE_PARAM_FILE,       //各設定ファイルを作成
            CREATE_PARAM_CHANGE,     //パラメータ変更記録作成
            UPDATE_INKSLOT_INFO,     //インクスロット情報の更新
            UPDATE_PRINTING_JOB,     //出力ジョブの更新
            UPDATE_MEDIA_INFO,       //メディア情報の更新
            CREATE_INKCONSUMPTION_INFO,  //インク消費情報の更新

            READ_FIRMWARE,           //ファームウェア読み込み
            READ_FIRMWARE_METADATA,  //ファームウェアメタデータ読み込み
            UPDATE_FIRMWARE_VERSION, //ファームウェアバージョンの更新

            READ_PANEL,            //パネル読み込み
            READ_PANEL_METADATA,   //パネルメタデータ読み込み
            UPDATE_PANEL_VERSION,  //パネルバージョンの更新

            CREATE_UPDATELOG,      // アップデートログの作成
            CREATE_LEGACY_EVENTLOG, // レガシィイベントログ作成

            UPDATE_LATEST_STATUS,   // 現在ステータスの送信

            REUPLOAD_INKCONSUMPTION,  //インク消費情報の再送

            /// <summary>
            /// Declared after every real operation, so its value is one more than the highest real
            /// member.
            /// </summary>
            LAST,
        }

        /// <summary>
        /// プリンタからの応答を示す値
        /// </summary>
        public enum PRINTER_UPDATE_RESULT
        {
            /// <summary>
            /// アップデート対象プリンタなし
            /// </summary>
            NO_PRINTER = -3,

            /// <summary>
            /// 別のプリンタがアップデート中
            /// </summary>
            OTHER_PRINTER_UPDATING = -2,

            /// <summary>
            /// 不明なレスポンス
            /// </summary>
            UNKNOWN = -1,

            /// <summary>
            /// ファームウェアのアップデート成功
            /// </summary>
            FIRM_UPDATE_SUCCEED = 0,

            /// <summary>
            /// ファームウェアは最新のためアップデート不要
            /// </summary>
            FIRM_NO_NEED_UPDATE = 1,

            /// <summary>
            /// プリンタがアップデート可能なステータスでない
            /// </summary>
            FIRM_PRINTER_STATUS_ERROR = 2,

            /// <summary>
            /// ファームウェアファイルの取得失敗
            /// </summary>
            FIRM_FAILED_GET = 3,

            /// <summary>
            /// プリンタへの転送に失敗した or アップデート中のエラー
            /// </summary>
            FIRM_FAILED_UPDATE = 4,

            /// <summary>
            /// アップデートのタイムアウト
            /// </summary>
            FIRM_UPDATE_TIMEOUT = 5,

            /// <summary>
            /// 操作パネルアプリの更新成功
            /// </summary>
            ZPANEL_UPDATE_SUCCEED = 256,

            /// <summary>
            /// 最新のため更新無し
            /// </summary>
            ZPANEL_NO_NEED_UPDATE = 257,

            /// <summary>
            /// ステータスエラー
            /// </summary>
            ZPANEL_PRINTER_STATUS_ERROR = 258,

            /// <summary>
            /// ファイルの取得失敗
            /// </summary>
            ZPANEL_FAILED_GET = 259,

            /// <summary>
            /// 更新失敗
            /// </summary>
            ZPANEL_FAILED_UPDATE = 260,

            /// <summary>
            /// アップデートのタイムアウト
            /// </summary>
            ZPANEL_UPDATE_TIMEOUT = 261
        }

        #endregion

        /// <summary>
        /// Asks the printer side for its device ID through ModelRequest, waits for the answer and
        /// returns the success flag from the callback. The callback's detail object is discarded.
        /// </summary>
        protected virtual async Task<bool> GetAllParamAndHistoryParam()
        {
            var actionComplete = false;
            var actionResult = false;

            // The request is a UI_COMMAND envelope whose value has type DEVICE_ID. If the
            // conversion gives null, the method returns false before anything is sent.
            var device_id_request = JsonParser.FromObject<JObject>(new RequestJsonModel
            {
                Key = RequestJsonModel.REQUEST_KEYS.UI_COMMAND,
                Value = new JObject { ["type"] = "DEVICE_ID" },
            });

            if (device_id_request == null)
            {
                return false;
            }
            // A false return means the request was not taken, so the method returns false without
            // waiting for the callback.
            if (!this.ModelRequest(device_id_request, (result, _) => { actionComplete = true; actionResult = result; }))
            {
                return false;
            }

            // Polls once a second on a timer instead of blocking a thread. The wait ends only once
            // the callback has set actionComplete, and the result is then read from the captured
            // local.
            while (!actionComplete)
            {
                await Task.Delay(1000); // Delay用のTaskを利用しないとスレッドが詰まってしまう
            }

            return actionResult;
        }

    }
}
