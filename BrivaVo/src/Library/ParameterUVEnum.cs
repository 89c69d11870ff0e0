/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Parameter enum for UV.
    /// </summary>
    public enum ParameterUVEnum {
        /// <summary>
        /// This pairs with CMD_UVLAMP_LIGHTINGTIME, 0x500.
        /// </summary>
        UVLAMP_LIGHTINGTIME
    }

}
