/*
 * Extends the parameter-change log by overriding ParamKeyList so that the key list from the base
 * is followed by 27 BN2 keys: 15 print-and-cut, 4 roll and 8 solvent parameter names. Each key is
 * the enum member name produced by interpolation, e.g. ParameterRollEnum.HEAD_HEIGHT becomes
 * "HEAD_HEIGHT". The constructor only forwards its arguments to ParamChangeLog.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Library;
using BrivaVo.Library.D2C.Functions;
using BrivaVo.Library.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BrivaVo.BN2.D2C.Functions
{
    /// <summary>
    /// パラメーター変更通知系ID2CFunctions実装派生クラス
    /// </summary>
    class BN2ParamChangeLog : ParamChangeLog
    {
        /// <summary>
        ///  printer_item_masterに登録するキー
        /// </summary>
        private readonly string[] BN2ParamChangeLogD2CKeys =
        {
            $"{ParameterPrintCutEnum.EDGE_DETECTION}",
            $"{ParameterPrintCutEnum.PRINT_CUT_ADJUST_FEED}",
            $"{ParameterPrintCutEnum.PRINT_CUT_ADJUST_SCAN}",
            $"{ParameterPrintCutEnum.CROP_CUT_ADJUST_FEED}",
            $"{ParameterPrintCutEnum.CROP_CUT_ADJUST_SCAN}",
            $"{ParameterPrintCutEnum.CUT_FEED_CALIBRATION}",
            $"{ParameterPrintCutEnum.CUT_SCAN_CALIBRATION}",
            $"{ParameterPrintCutEnum.PRE_FEED}",
            $"{ParameterPrintCutEnum.PRIORITIZE_CUT_COMMAND}",
            $"{ParameterPrintCutEnum.AUTO_ENV_MATCH}",
            $"{ParameterPrintCutEnum.CUT_FORCE}",
            $"{ParameterPrintCutEnum.CUTTER_OFFSET}",
            $"{ParameterPrintCutEnum.CUT_SPEED}",
            $"{ParameterPrintCutEnum.CUT_UP_SPEED}",
            $"{ParameterPrintCutEnum.OVER_CUT}",
            $"{ParameterRollEnum.HEAD_HEIGHT}",
            $"{ParameterRollEnum.HEAD_HEIGHT_SETTING}",
            $"{ParameterRollEnum.SHEET_RELEASE}",
            $"{ParameterRollEnum.PERFORATION_SHEET_CUT}",
            $"{ParameterSolventEnum.PREHEATING_TYPE}",
            $"{ParameterSolventEnum.OPTION_HEATER}",
            $"{ParameterSolventEnum.BLOWER_FAN}",
            $"{ParameterSolventEnum.DRYING_TIME}",
            $"{ParameterSolventEnum.HEATER_TARGET_TEMP}",
            $"{ParameterSolventEnum.HEATER_POWER}",
            $"{ParameterSolventEnum.DRYING_FEED}",
            $"{ParameterSolventEnum.PREHEATING_TEMPERATURE}"
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineid">機器のシリアル番号</param>
        /// <param name="request">要求実処理関数</param>
        /// <param name="parameter">入力パラメータ。依存注入</param>
        /// <param name="log">ログ出力オブジェクト</param>
        public BN2ParamChangeLog(Func<string> machineid, Func<JObject, Task<JObject>> request, PrinterParameter parameter, Log log)
            : base(machineid, request, parameter, log)
        {
        }

        /// <summary>
        /// パラメーターキー一覧の取得
        /// </summary>
        /// <returns>パラメーターキー一覧</returns>
        protected override List<string> ParamKeyList()
        {
            // The base list is taken first, so in the returned order the BN2 keys come after the
            // keys the base supplies.
            var list = base.ParamKeyList();
            // AddRange appends in array order and does not check for duplicates, so a key the base
            // already returns would appear twice. ToList first builds a new list from the array,
            // so the array field itself is never handed to the caller.
            list.AddRange(BN2ParamChangeLogD2CKeys.ToList());
            // The returned list is the same object obtained from the base call, now longer by 27
            // entries.
            return list;
        }
    }
}
