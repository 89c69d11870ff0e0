/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Parameter enum for PrintOnly.
    /// </summary>
    public enum ParameterPrintOnlyEnum {
        OPAQUE_SHEET,
        SHEET_POSITION,
        SHEET_WIDTH,
        SHEET_SIDE_SPACE
    }

}
