/// <summary>
/// This namespace is a namespace that means Library.
/// </summary>
namespace BrivaVo.Library {

    /// <summary>
    /// Parameter enum for Common.
    /// </summary>
    public enum ParameterCommonEnum {
        /// <summary>
        /// Values are implicit: UI_STATE is 0 and each following member is one higher, giving 167
        /// members numbered 0 to 166. Inserting, removing or reordering any line shifts every value
        /// after it.
        /// </summary>
        UI_STATE,
        UI_DETAIL,
        UI_SEQUENCE,
        UI_STATE_INDEX,
        /// <summary>
        /// The B_WARNING_ members take values 4 to 7, right after the four UI members.
        /// </summary>
        B_WARNING_DRAIN_BOTTLE,
        B_WARNING_MANUAL_CLEANING,
        B_WARNING_WIPER_CHANGE,
        B_WARNING_HEAD_PROTECTION,
        B_OPTION_TU,
        B_OPTION_OPTION_DRYER,
        /// <summary>
        /// The INK_SUPPLY_UNIT members are 10 to 13, and the B_SENSOR members that follow are 14 to
        /// 21.
        /// </summary>
        INK_SUPPLY_UNIT_STATUS,
        INK_SUPPLY_UNIT_REMAIN,
        INK_SUPPLY_UNIT_CAPACITY,
        INK_SUPPLY_UNIT_EXPIRATION_DATE,
        B_SENSOR_PINCH_LEVER_UP,
        B_SENSOR_OPEN_COVER,
        B_SENSOR_REAR_PAPER,
        B_SENSOR_FRONT_PAPER,
        B_SENSOR_PAPER_SIDE,
        B_SENSOR_ORIGIN,
        B_SENSOR_HEAD_LOW,
        B_SENSOR_HEAD_HIGH,
        /// <summary>
        /// PROGRESS_NOW and PROGRESS_MAX are 22 and 23, and the WORK_AREA pair after them is 24 and
        /// 25. ACTUAL_WORK_AREA_WIDTH and ACTUAL_WORK_AREA_LENGTH sit much later, at 76 and 77.
        /// </summary>
        PROGRESS_NOW,
        PROGRESS_MAX,
        WORK_AREA_WIDTH,
        WORK_AREA_LENGTH,
        B_BASE_POINT,
        DRAIN_BOTTLE_STATUS,
        DRAIN_BOTTLE_REMAIN,
        DRAIN_BOTTLE_CAPACITY,
        JOB_NAME,
        JOB_SHEET,
        JOB_SIZE_FEED,
        JOB_SIZE_SCAN,
        B_IN_MENU,
        B_SUB_POWER_OFF_REQUEST,
        B_BUSY,
        B_SERVICE_MODE_PROTECT,
        B_SETUP,
        B_SERVICE_MODE,
        CURRENT_MEDIA,
        MULTI_SENSOR_ADJUST_RESULT_USER,
        MULTI_SENSOR_ADJUST_RESULT_SERVICE,
        JOB_ID,
        AUTO_DETECT_MEDIA_GAP_RESULT,
        AUTO_DETECT_CALIBRATION_RESULT,
        AUTO_DETECT_NOZZLE_CHECK_RESULT,
        AUTO_DETECT_ALL_RESULT,
        /// <summary>
        /// PRODUCT_NAME (48) and FIRMWARE_VERSION (49) are here, while PRODUCT_SERIAL_NUMBER comes
        /// much later at 104.
        /// </summary>
        PRODUCT_NAME,
        FIRMWARE_VERSION,
        DEVICE_DPI_FEED,
        DEVICE_DPI_SCAN,
        PRINTER_HEAD_NUM,
        INK_SUPPLY_UNIT_SLOT_NUM,
        EXPECTED_INK,
        CURRENT_PRESET,
        TOOL_POSITION_FEED,
        TOOL_POSITION_SCAN,
        SETUP_SHEET_TYPE,
        LAST_BROADCAST_INDEX,
        BROADCAST_COMMAND,
        /// <summary>
        /// The INK_IC members run in one block from 61 (INK_IC_UID) to 75 (INK_IC_EMPTY_COUNT).
        /// </summary>
        INK_IC_UID,
        INK_IC_AUTHENTICATION,
        INK_IC_PRODUCTION_DATE,
        INK_IC_CONSUMPTION,
        INK_IC_START_DATE,
        INK_IC_CAPACITY,
        INK_IC_PRODUCT_NUMBER,
        INK_IC_VERSION,
        INK_IC_KIND,
        INK_IC_COLOR,
        INK_IC_MAKER,
        INK_IC_REGION,
        INK_IC_EXPIRATION_TERM,
        INK_IC_INSERT_COUNT,
        INK_IC_EMPTY_COUNT,
        ACTUAL_WORK_AREA_WIDTH,
        ACTUAL_WORK_AREA_LENGTH,
        BATTERY_STATUS,
        LIMIT_POSITION,
        ENVIRONMENTAL_TEMPERATURE,
        MEDIA_GAP_ADJUST,
        MEDIA_GAP_ADJUST_DETAIL,
        FEED_CALIBRATION,
        SCAN_INTERVAL,
        SHEET_VACUUM,
        SCAN_MOTION_TYPE,
        SLEEP_INTERVAL,
        MAC_ADDRESS,
        IP_ADDRESS,
        SUBNET_MASK,
        DEFAULT_GATE_WAY,
        PERIODIC_CLEANING_TERM_MODE,
        PERIODIC_CLEANING_TERM_TIME,
        /// <summary>
        /// The PRESET_SETTING members form a block from 94 (PRESET_SETTING_NAME) to 102
        /// (PRESET_SETTING_BOOKMARK_FLAG).
        /// </summary>
        PRESET_SETTING_NAME,
        PRESET_SETTING_MEDIA_GAP_ADJUST,
        PRESET_SETTING_MEDIA_GAP_ADJUST_DETAIL,
        PRESET_SETTING_FEED_CALIBRATION,
        PRESET_SETTING_SCAN_INTERVAL,
        PRESET_SETTING_SHEET_VACUUM,
        PRESET_SETTING_SCAN_MOTION_TYPE,
        PRESET_SETTING_MULTI_SENSOR_ADJUST_RESULT,
        PRESET_SETTING_BOOKMARK_FLAG,
        PAUSE_JOB_BY_INK_EMPTY,
        PRODUCT_SERIAL_NUMBER,
        INSTALLED_INK,
        USER_TIME,
        CIRCULATION_INTERVAL,
        DHCP,
        PEOS_SYSTEM_SWITCH,
        MULTI_SENSOR_MANUAL_LED,
        REQUEST_TEST_PRINT,
        /// <summary>
        /// BROADCAST_INDEX is 112 and LAST_BROADCAST_INDEX is 59, so the two are not adjacent and
        /// one cannot be reached from the other by adding one.
        /// </summary>
        BROADCAST_INDEX,
        /// <summary>
        /// UI_STATE_INDEX_SUB is 113, not next to UI_STATE_INDEX (3); related names are not grouped
        /// by value.
        /// </summary>
        UI_STATE_INDEX_SUB,
        /// <summary>
        /// The counters and dates from SCAN_MOTOR_DISTANCE (114) onward keep their numbers only as
        /// long as nothing is inserted above them.
        /// </summary>
        SCAN_MOTOR_DISTANCE,
        FEED_MOTOR_DISTANCE,
        SUB_POWER_ON_COUNT,
        SUB_POWER_ON_TIME,
        SLEEP_TIME,
        HIGHEST_TEMPERATURE,
        LOWEST_TEMPERATURE,
        PUT_NVRAM_COUNT,
        SERVICECALL_COUNT,
        SERVICECALL_LOG,
        SCAN_MOTOR_ERROR_COUNT,
        FEED_MOTOR_ERROR_COUNT,
        HIGH_TEMPERATURE_ERROR_COUNT,
        LOW_TEMPERATURE_ERROR_COUNT,
        PRINT_HEAD_DRYUP_ERROR_COUNT,
        CAP_OPEN_START_COUNT,
        FIRST_FILLINK_DATE,
        FIRST_FILLINK_VERSION,
        PRINTING_TIME,
        PRINTED_PAGES,
        PRINTED_AREA,
        ENHANCED_MAINTENANCE_COUNT,
        MANUAL_CLEANING_COUNT,
        LAST_MANUAL_CLEANING_DATE,
        PRINTING_TIME_FROM_MANUAL_CLEANING,
        LAST_CLEANING_DATE,
        LAST_CIRCULATION_DATE,
        PRINTING_TIME_FROM_CLEANING,
        LAST_USUAL_CLEANING_DATE,
        HEAD_WIPING_COUNT,
        /// <summary>
        /// The five HEAD_CLEANING_COUNT members are 144 to 148.
        /// </summary>
        HEAD_CLEANING_COUNT_NORMAL,
        HEAD_CLEANING_COUNT_MEDIUM,
        HEAD_CLEANING_COUNT_POWERFUL,
        HEAD_CLEANING_COUNT_SUPER,
        HEAD_CLEANING_COUNT_LIGHT,
        REPLACE_HEAD_COUNT,
        HEAD_RANK_SETTING_COUNT,
        SHOT_COUNT,
        CONSUMPTION_BY_PRINT,
        CONSUMPTION_BY_MAINTENANCE,
        EMPTY_COUNT,
        CARTRIDGE_INSERT_COUNT,
        CARTRIDGE_INKMODE_SETTING_COUNT,
        CIRCULATION_COUNT,
        DISCHARGE_COUNT_DISCHARGE_1,
        DISCHARGE_COUNT_DISCHARGE_2,
        DISCHARGE_COUNT_DISCHARGE_3,
        WIPING_COUNT,
        REPLACE_WIPER_COUNT,
        REPLACE_CAPTOP_COUNT,
        LAST_REPLACE_CAPTOP_DATE,
        UNPRINTABLE_TEMPERATURE_ALERT_COUNT_CONTINUE,
        /// <summary>
        /// UNPRINTABLE_TEMPERATURE_ALERT_COUNT_DISPLAY has the highest value, 166, so members added
        /// after it keep every existing number.
        /// </summary>
        UNPRINTABLE_TEMPERATURE_ALERT_COUNT_DISPLAY
    }

}
