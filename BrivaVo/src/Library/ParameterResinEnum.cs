/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Parameter enum for Resin.
    /// </summary>
    public enum ParameterResinEnum {
        /// <summary>
        /// Values are implicit in declaration order; append new members so stored numbers stay
        /// valid.
        /// </summary>
        HEATER_STATUS,
        HEATER_TEMPERATURE,
        HEATER_SET,
        HEAD_TEMPERATURE,
        DRYING_TIME,
        HEATER_SETTING,
        HEATER_POWER,
        BACK_FEED_AFTER_DRY_ENABLE,
        PREHEATING_SETTING
    }

}
