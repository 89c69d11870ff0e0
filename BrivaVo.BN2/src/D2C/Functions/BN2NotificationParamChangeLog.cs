/*
 * Extends the notification parameter-change log with BN2 keys: at construction it takes the
 * parent's parameter control list and adds the service-mode flag and five warning flags, each
 * paired with a five-minute TimeSpan. Each key is an enum member name produced by string
 * interpolation, e.g. "B_WARNING_EXPIRED_INK".
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Library;
using BrivaVo.Library.D2C.Functions;
using BrivaVo.Library.Utility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrivaVo.BN2.D2C.Functions
{
    /// <summary>
    /// 通知系ID2CFunctions派生クラス
    /// </summary>
    class BN2NotificationParamChangeLog : NotificationParamChangeLog
    {
        // パラメータ制御情報リスト
        private readonly Dictionary<string, TimeSpan> BN2NotificationChangeKeys = new Dictionary<string, TimeSpan>
        {
            { $"{ParameterCommonEnum.B_SERVICE_MODE}", new TimeSpan(00, 05, 00) },
            { $"{ParameterBN2Enum.B_WARNING_TIME_FOR_REPLACE_FELT}", new TimeSpan(00, 05, 00) },
            { $"{ParameterBN2Enum.B_WARNING_TIME_FOR_REPLACE_CAPTOP}", new TimeSpan(00, 05, 00) },
            { $"{ParameterBN2Enum.B_WARNING_EXPIRED_INK}", new TimeSpan(00, 05, 00) },
            { $"{ParameterBN2Enum.B_WARNING_TIME_FOR_REPLACE_WIPERPAD}", new TimeSpan(00, 05, 00) },
            { $"{ParameterBN2Enum.B_WARNING_INK_SHAKE}", new TimeSpan(00, 05, 00) }
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineid">機器のシリアル番号</param>
        /// <param name="request">要求実処理関数</param>
        /// <param name="parameter">入力パラメータ。依存注入</param>
        /// <param name="log">ログ出力オブジェクト</param>
        public BN2NotificationParamChangeLog(Func<string> machineid, Func<JObject, Task<JObject>> request, PrinterParameter parameter, Log log)
            : base(machineid, request, parameter, log)
        {
            // 親のパラメータ制御リストを取得し、自身で宣言したデータを追加する
            var paramList = base.ParamList();

            // Instance field initializers run before the base constructor, so
            // BN2NotificationChangeKeys is already filled when this loop runs.
            foreach (var item in BN2NotificationChangeKeys)
            {
                // new TimeSpan(00, 05, 00) means 0 hours, 5 minutes, 0 seconds, i.e. 300 seconds,
                // for every entry added here.
                paramList.Add(item.Key, item.Value);
            }
        }
    }
}
