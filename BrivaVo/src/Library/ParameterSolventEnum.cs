/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Parameter enum for Solvent.
    /// </summary>
    public enum ParameterSolventEnum {
        /// <summary>
        /// Values are implicit from zero; the PRESET_SETTING_ members mirror the live settings
        /// above them.
        /// </summary>
        HEATER_STATUS,
        HEATER_CURRENT_TEMP,
        HEATER_TYPE,
        PREHEATING_TYPE,
        OPTION_HEATER,
        BLOWER_FAN,
        DRYING_TIME,
        HEATER_TARGET_TEMP,
        HEATER_POWER,
        DRYING_FEED,
        PREHEATING_TEMPERATURE,
        PRESET_SETTING_HEATER_SETTING,
        PRESET_SETTING_DRYING_FEED,
        PRESET_SETTING_PREHEATING_TYPE,
        PRESET_SETTING_DRYING_TIME,
        PRESET_SETTING_HEATER_POWER,
        PRESET_SETTING_OPTION_HEATER,
        PRESET_SETTING_BLOWER_FAN
    }

}
