/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Operation item enum for Remote.
    /// </summary>
    public enum OperationRemoteEnum {
        /// <summary>
        /// Members carry implicit values starting at zero in declaration order, so inserting or
        /// reordering entries changes the numbers of every later member.
        /// </summary>
        GET_STATUS,
        GET_SYSTEM_REPORT,
        GET_CERTIFY_SERVICEMODE,
        REQ_SUB_POWER_OFF,
        REQ_SUB_POWER_ON,
        REQ_UPDATE_MODE,
        REQ_RESTART,
        SET_CERTIFY_SERVICEMODE
    }

}
