/*
 * Extends the base ParamChangeLog key list with 23 BD, print-only and flat-table parameter names,
 * so these parameters are handled alongside the base ones. The constructor only passes its
 * arguments on; the ParamKeyList override does the work.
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

namespace BrivaVo.BD.D2C.Functions
{
    internal class BDParamChangeLog : ParamChangeLog
    {
        /// <summary>
        /// Each entry is an enum member's name produced by string interpolation, so the list holds
        /// strings such as "SLEEP_ENABLE" and has to stay in step with the enum member names.
        /// </summary>
        private readonly string[] BDParamChangeLogD2CKeys = new string[]{
                $"{ParameterPrintOnlyEnum.OPAQUE_SHEET}",
                $"{ParameterPrintOnlyEnum.SHEET_POSITION}",
                $"{ParameterPrintOnlyEnum.SHEET_WIDTH}",
                $"{ParameterPrintOnlyEnum.SHEET_SIDE_SPACE}",
                $"{ParameterFlatTableEnum.WORK_HEIGHT}",
                $"{ParameterFlatTableEnum.TABLE_AUTO_DOWN_HEIGHT}",
                $"{ParameterFlatTableEnum.CONFIRM_PER_PRINT}",
                $"{ParameterFlatTableEnum.PRINT_END_BEEP}",
                $"{ParameterFlatTableEnum.CLEARANCE_RESET}",
                $"{ParameterFlatTableEnum.CLEARANCE_THRESHOLD}",
                $"{ParameterFlatTableEnum.CLEARANCE_ENABLE}",
                $"{ParameterFlatTableEnum.CLEARANCE_KEEP_READJUST_HEIGHT}",
                $"{ParameterFlatTableEnum.VACUUM_POWER}",
                $"{ParameterBDEnum.SLEEP_ENABLE}",
                $"{ParameterBDEnum.REFLECTION_INTENSITY}",
                $"{ParameterBDEnum.NOZZLE_CHECK_PRINT_DIRECTION}",
                $"{ParameterBDEnum.HEAD_RANK}",
                $"{ParameterBDEnum.INITIAL_ADJUSTED}",
                $"{ParameterBDEnum.DEODORIZER_MODE}",
                $"{ParameterBDEnum.DEODORIZER_DUTY}",
                $"{ParameterBDEnum.DEODORIZER_SUSPEND_ENABLE}",
                $"{ParameterBDEnum.DEODORIZER_SUSPEND_STARTTIME}",
                $"{ParameterBDEnum.DEODORIZER_SUSPEND_PERIOD}"
        };

        public BDParamChangeLog(Func<string> machineid, Func<JObject, Task<JObject>> request, PrinterParameter parameter, Log log) : base(machineid, request, parameter, log)
        {
        }

        /// <summary>
        /// Returns the base keys first and then these 23 in array order. AddRange does not remove
        /// duplicates, so a name the base already returns would appear twice.
        /// </summary>
        protected override List<string> ParamKeyList()
        {
            var ret = base.ParamKeyList();
            ret.AddRange(BDParamChangeLogD2CKeys.ToList());
            return ret;
        }
    }
}
