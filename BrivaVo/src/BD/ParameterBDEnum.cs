/*
 * Names the BD-specific printer parameters, whose member names other classes use as string keys
 * through ToString() or interpolation.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Library;
using BrivaVo.Library.Utility;

namespace BrivaVo.BD
{
    /// <summary>
    /// No values are written, so the members are numbered from 0 in declaration order up to 31 for
    /// PRESET_SETTING_REFLECTION_INTENSITY. Inserting or reordering members shifts the numbers of
    /// the members that follow, and renaming a member changes the string key used in BDWarning,
    /// BDParamChangeLog and BDNotificationParamChangeLog.
    /// </summary>
    public enum ParameterBDEnum
    {
        REMAININGTIME_FOR_PERIODIC_CL_PROGRESS,
        REMAININGTIME_FOR_PERIODIC_CL_MAX,
        FLUSHING_POSITION_ADJUST,
        INKMODE_IN_TUBE,
        SLEEP_ENABLE,
        REFLECTION_INTENSITY,
        NOZZLE_CHECK_PRINT_DIRECTION,
        HEAD_RANK,
        INITIAL_ADJUSTED,
        DEODORIZER_MODE,
        DEODORIZER_DUTY,
        DEODORIZER_SUSPEND_ENABLE,
        DEODORIZER_SUSPEND_STARTTIME,
        DEODORIZER_SUSPEND_PERIOD,
        USE_CLEANING_UNIT,
        PUMP_TURN_COUNT_SUCTION,
        PUMP_TURN_COUNT_CIRCULATION,
        FELT_WIPING_COUNT,
        REPLACE_FELT_COUNT,
        CLEANING_COUNT_FROM_MANUAL_CLEANING,
        UV_LAMP_MANUAL_CLEANING_COUNT,
        UV_LAMP_TURN_ON_COUNT,
        B_WARNING_TIME_FOR_REPLACE_FELT,
        B_WARNING_TIME_FOR_REPLACE_CAPTOP,
        B_WARNING_EXPIRED_INK,
        B_WARNING_INK_SHAKE,
        B_WARNING_TIME_FOR_FORCE_MANUAL_CL,
        B_WARNING_TIME_FOR_UVLAMP_MANUAL_CL,
        B_SENSOR_OPEN_FRONT_COVER,
        B_SENSOR_HEAD_REFRESHER_EXIST,
        B_SENSOR_DRAIN_BOTTLE_EXIST,
        PRESET_SETTING_REFLECTION_INTENSITY,
    }
}
