/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Operation item enum for Resin.
    /// </summary>
    public enum OperationResinEnum {
        /// <summary>
        /// Values are implicit and follow declaration order; add new members at the end so existing
        /// numbers stay unchanged wherever they are stored or compared.
        /// </summary>
        GET_HEATER_STATUS_COMMAND_HEATER,
        GET_HEATER_SET_COMMAND,
        GET_HEAD_TEMPERATURE_COMMAND,
        GET_DRYING_TIME_COMMAND_TYPE,
        GET_HEATER_SETTING_COMMAND_HEATER,
        GET_HEATER_POWER_COMMAND,
        GET_BACK_FEED_AFTER_DRY_ENABLE_COMMAND,
        GET_PREHEATING_SETTING_COMMAND_HEATER,
        SET_DRYING_TIME_COMMAND_TYPE,
        SET_HEATER_SETTING_COMMAND_HEATER,
        SET_HEATER_POWER_COMMAND,
        SET_BACK_FEED_AFTER_DRY_ENABLE_COMMAND,
        SET_PREHEATING_SETTING_COMMAND_HEATER
    }

}
