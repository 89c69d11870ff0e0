/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Operation item enum for Solvent.
    /// </summary>
    public enum OperationSolventEnum {
        /// <summary>
        /// Values are implicit: they start at 0 here and rise by one per line, so
        /// GET_HEATER_SET_COMMAND is 1. Inserting or reordering members renumbers every later one.
        /// </summary>
        GET_HEATER_STATUS_COMMAND_HEATER,
        GET_HEATER_SET_COMMAND,
        GET_PREHEATING_TYPE_COMMAND,
        GET_OPTION_HEATER_COMMAND,
        GET_BLOWER_FAN_COMMAND,
        GET_DRYING_TIME_COMMAND_TYPE,
        GET_HEATER_SETTING_COMMAND_HEATER,
        GET_HEATER_POWER_COMMAND,
        GET_DRYING_FEED_COMMAND_TYPE,
        GET_PREHEATING_TEMPERATURE_COMMAND,
        SET_PREHEATING_TYPE_COMMAND,
        SET_OPTION_HEATER_COMMAND,
        SET_BLOWER_FAN_COMMAND,
        SET_DRYING_TIME_COMMAND_TYPE,
        SET_HEATER_SETTING_COMMAND_HEATER,
        SET_HEATER_POWER_COMMAND,
        SET_DRYING_FEED_COMMAND_TYPE,
        SET_PREHEATING_TEMPERATURE_COMMAND,
        /// <summary>
        /// The seven preset-setting reads come last, with values 18 through 24, so members appended
        /// after them leave every existing number unchanged.
        /// </summary>
        GET_PRESET_SETTING_COMMAND_HEATER_SETTING_NO_ID,
        GET_PRESET_SETTING_COMMAND_DRYING_FEED_ID,
        GET_PRESET_SETTING_COMMAND_PREHEATING_TYPE_ID,
        GET_PRESET_SETTING_COMMAND_DRYING_TIME_ID,
        GET_PRESET_SETTING_COMMAND_HEATER_POWER_ID,
        GET_PRESET_SETTING_COMMAND_OPTION_HEATER_ID,
        GET_PRESET_SETTING_COMMAND_BLOWER_FAN_ID
    }
}
