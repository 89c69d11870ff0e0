namespace BrivaVo
{
    namespace Library
    {
        /// <summary>
        /// 操作項目制御クラス
        /// </summary>
        public enum OperationCommonEnum  // OperationCommon_e
        {
            // ジョブ制御
            GET_UI_STATE_COMMAND,  // ReqUIStateCommand
            /// <summary>
            /// 警告情報の取得
            /// </summary>
            GET_WARNING_COMMAND,  // ReqWarningCommand
            /// <summary>
            /// 外部デバイスの状態を取得
            /// </summary>
            GET_EXTERNAL_DEVICE_COMMAND,  // ReqExternalDeviceCommand
            /// <summary>
            /// インクサプライユニットの状態取得
            /// </summary>
            GET_INK_SUPPLY_UNIT_STATUS_COMMAND_SLOT,  // ReqInkSupplyUnitStatusCommand_SLOT
            /// <summary>
            /// センサの状態を取得
            /// </summary>
            GET_SENSOR_STATUS_COMMAND,  // ReqSensorStatusCommand
            /// <summary>
            /// 進捗率の取得
            /// </summary>
            GET_PROGRESS_COMMAND,  // ReqProgressCommand
            /// <summary>
            /// 作業エリアの取得
            /// </summary>
            GET_WORK_AREA_COMMAND,  // ReqWorkAreaCommand
            /// <summary>
            /// ドレンボトル状態の取得
            /// </summary>
            GET_DRAIN_BOTTLE_STATUS_COMMAND,  // ReqDrainBottleStatusCommand
            /// <summary>
            /// 実行中ジョブ名の取得
            /// </summary>
            GET_JOB_NAME_COMMAND,  // ReqJobNameCommand
            /// <summary>
            /// 実行中ジョブ番号の取得
            /// </summary>
            GET_JOB_SHEET_COMMAND,  // ReqJobSheetCommand
            /// <summary>
            /// 実行中ジョブサイズの取得
            /// </summary>
            GET_JOB_SIZE_COMMAND,  // ReqJobSizeCommand
            /// <summary>
            /// 内部フラグ取得
            /// </summary>
            GET_INTERNAL_FLAG_COMMAND,  // ReqInternalFlagCommand
            /// <summary>
            /// インクサプライユニットの情報取得
            /// </summary>
            GET_INK_SUPPLY_UNIT_INFO_COMMAND_SLOT,  // ReqInkSupplyUnitInfoCommand_SLOT
            /// <summary>
            /// メディアの取得(フィードのみ)を行う
            /// </summary>
            GET_CURRENT_MEDIA_COMMAND,  // ReqCurrentMediaCommand
            /// <summary>
            /// MultiSensorAdjust調整結果(Service)を取得
            /// </summary>
            GET_MULTI_SENSOR_ADJUST_RESULT_COMMAND_SERVICE,  // ReqMultiSensorAdjustResultCommand_Service
            /// <summary>
            /// MultiSensorAdjust調整結果(User)を取得
            /// </summary>
            GET_MULTI_SENSOR_ADJUST_RESULT_COMMAND_USER,  // ReqMultiSensorAdjustResultCommand_User
            /// <summary>
            /// Members take implicit values by position. Adding, removing or moving a member here
            /// shifts the number of every later member in this enum. Newtonsoft.Json writes enums
            /// as numbers unless a string converter is set, so any stored or exchanged numbers
            /// would then point at different operations. Add new members at the end instead.
            /// </summary>
            GET_JOB_ID_COMMAND,  // ReqJobIdCommand

            // 自動検出
            /// <summary>
            /// ssC警告機能取得(Media Gap)
            /// </summary>
            GET_AUTO_DETECT_RESULT_COMMAND_MEDIA_GAP,  // ReqAutoDetectResultCommand_MediaGap
            /// <summary>
            /// ssC警告機能取得(Calibration)
            /// </summary>
            GET_AUTO_DETECT_RESULT_COMMAND_CALIBRATION,  // ReqAutoDetectResultCommand_Calibration
            /// <summary>
            /// ssC警告機能取得(NozzleCheck)
            /// </summary>
            GET_AUTO_DETECT_RESULT_COMMAND_NOZZLE_CHECK,  // ReqAutoDetectResultCommand_NozzleCheck
            /// <summary>
            /// The ALL variant asks for every auto-detect result at once. Its request counterpart
            /// is REQ_AUTO_DETECT_COMMAND_ALL further down, and the two should stay paired.
            /// </summary>
            GET_AUTO_DETECT_RESULT_COMMAND_ALL,  // ReqAutoDetectResultCommand_All

            // 情報要求
            /// <summary>
            /// 製品名の取得
            /// </summary>
            GET_PRODUCT_NAME_COMMAND,  // ReqProductNameCommand
            /// <summary>
            /// ファームウエアバージョンの取得
            /// </summary>
            GET_FIRMWARE_VERSION_COMMAND,  // ReqFirmwareVersionCommand
            /// <summary>
            /// デバイス解像度の取得
            /// </summary>
            GET_DEVICE_DPI_COMMAND,  // ReqDeviceDPICommand
            /// <summary>
            /// プリントヘッド番号の取得
            /// </summary>
            GET_PRINTER_HEADS_COMMAND,  // ReqPrinterHeadsCommand
            /// <summary>
            /// インクサプライユニットのスロット数の取得
            /// </summary>
            GET_INK_SUPPLY_UNIT_SLOTS_COMMAND,  // ReqInkSupplyUnitSlotsCommand
            /// <summary>
            /// フルにした時のインク量取得
            /// </summary>
            GET_EXPECTED_INK_COMMAND_SLOT,  // ReqExpectedInkCommand_SLOT

            // プリセット
            /// <summary>
            /// 使用中のプリセットIDを取得
            /// </summary>
            GET_CURRENT_PRESET_COMMAND,  // ReqCurrentPresetCommand

            // 情報要求
            /// <summary>
            /// ツールの移動位置情報を取得
            /// </summary>
            GET_TOOL_POSITION_COMMAND,  // ReqToolPositionCommand
            /// <summary>
            /// 設置メディアタイプの取得
            /// </summary>
            GET_SETUP_SHEET_TYPE_COMMAND,  // ReqSetupSheetTypeCommand
            /// <summary>
            /// 最終放送受信時刻を要求
            /// </summary>
            GET_LAST_BROADCAST_INDEX_COMMAND,  // ReqLastBroadcastIndexCommand
            /// <summary>
            /// 最終放送信号Index要求
            /// </summary>
            GET_BROADCAST_COMMAND_INDEX,  // ReqBroadcastCommandIndex
            /// <summary>
            /// インクサプライユニットのIC情報取得
            /// </summary>
            GET_INK_IC_INFO_COMMAND_SLOT,  // ReqInkIcInfoCommand_SLOT
            /// <summary>
            /// 設定されている作業エリアを取得
            /// </summary>
            GET_ACTUAL_WORK_AREA_COMMAND,  // ReqActualWorkAreaCommand
            /// <summary>
            /// バッテリ状態を取得
            /// </summary>
            GET_BATTERY_STATUS_COMMAND,  // ReqBatteryStatusCommand
            /// <summary>
            /// A GET member and its matching SET member do not have to sit next to each other. Find
            /// the SET entry by name, not by position.
            /// </summary>
            GET_LIMIT_POSITION_COMMAND,  // ReqLimitPositionCommand
            /// <summary>
            /// This is a plain query with no REQ or SET counterpart in this enum.
            /// </summary>
            GET_ENVIRONMENTAL_TEMPERATURE_COMMAND,  // ReqEnvironmentalTemperatureCommand

            // チケット(プレビュー系では記録されない)
            /// <summary>
            /// Media Gap 補正値を取得
            /// </summary>
            GET_MEDIA_GAP_ADJUST_COMMAND,  // ReqMediaGapAdjustCommand
            /// <summary>
            /// The _NO suffix marks an operation that takes a number selecting which detail entry
            /// is read. SET_MEDIA_GAP_ADJUST_DETAIL_COMMAND_NO is its setter.
            /// </summary>
            GET_MEDIA_GAP_ADJUST_DETAIL_COMMAND_NO,  // ReqMediaGapAdjustDetailCommand_No
            /// <summary>
            /// 紙送り補正値を取得
            /// </summary>
            GET_FEED_CALIBRATION_COMMAND,  // ReqFeedCalibrationCommand
            /// <summary>
            /// スキャン方向の印字間隔補正値を取得
            /// </summary>
            GET_SCAN_INTERVAL_COMMAND,  // ReqScanIntervalCommand
            /// <summary>
            /// The GET entries in this block each have a SET_ entry of the same base name in the
            /// settings section at the end of this enum.
            /// </summary>
            GET_SHEET_VACUUM_COMMAND,  // ReqSheetVacuumCommand
            /// <summary>
            /// The setter for this value is SET_SCAN_MOTION_TYPE_COMMAND.
            /// </summary>
            GET_SCAN_MOTION_TYPE_COMMAND,  // ReqScanMotionTypeCommand
            /// <summary>
            /// The setter for this value is SET_SLEEP_INTERVAL_COMMAND.
            /// </summary>
            GET_SLEEP_INTERVAL_COMMAND,  // ReqSleepIntervalCommand
            /// <summary>
            /// データポート MacAddress取得
            /// </summary>
            GET_DATA_PORT_COMMAND_MAC_ADDRESS,  // ReqDataPortCommand_MacAddress

            // IP制御(プレビュー系では記録されない)
            /// <summary>
            /// データポート IpAddress取得
            /// </summary>
            GET_DATA_PORT_COMMAND_IP_ADDRESS,  // ReqDataPortCommand_IpAddress
            /// <summary>
            /// Each address field has its own getter. On the setting side,
            /// SET_DATA_PORT_COMMAND_ALL writes all fields together as well as one by one.
            /// </summary>
            GET_DATA_PORT_COMMAND_SUBNET_MASK,  // ReqDataPortCommand_SubnetMask
            /// <summary>
            /// The setter for this field is SET_DATA_PORT_COMMAND_DEFAULT_GATEWAY.
            /// </summary>
            GET_DATA_PORT_COMMAND_DEFAULT_GATEWAY,  // ReqDataPortCommand_DefaultGateway
            /// <summary>
            /// The setter for this value is SET_PERIODIC_CLEANING_TERM_COMMAND.
            /// </summary>
            GET_PERIODIC_CLEANING_TERM_COMMAND,  // ReqPeriodicCleaningTermCommand
            /// <summary>
            /// The _ID suffix marks an operation that names the preset it reads. Only the name and
            /// bookmark flag have setters here (SET_PRESET_SETTING_COMMAND_NAME_ID and
            /// _BOOKMARK_FLAG_ID).
            /// </summary>
            GET_PRESET_SETTING_COMMAND_NAME_ID,  // ReqPresetSettingCommand_Name_ID
            /// <summary>
            /// This reads the stored media gap value of one preset, not the value currently in
            /// effect. The current value comes from GET_MEDIA_GAP_ADJUST_COMMAND.
            /// </summary>
            GET_PRESET_SETTING_COMMAND_MEDIA_GAP_ADJUST_ID,  // ReqPresetSettingCommand_MediaGapAdjust_ID
            /// <summary>
            /// This combines the detail number of _NO with the preset id of _ID, so it takes both.
            /// </summary>
            GET_PRESET_SETTING_COMMAND_MEDIA_GAP_ADJUST_DETAIL_NO_ID,  // ReqPresetSettingCommand_MediaGapAdjustDetail_No_ID
            /// <summary>
            /// This is the preset copy of the value returned by GET_FEED_CALIBRATION_COMMAND.
            /// </summary>
            GET_PRESET_SETTING_COMMAND_FEED_CALIBRATION_ID,  // ReqPresetSettingCommand_FeedCalibration_ID
            /// <summary>
            /// This is the preset copy of the value returned by GET_SCAN_INTERVAL_COMMAND.
            /// </summary>
            GET_PRESET_SETTING_COMMAND_SCAN_INTERVAL_ID,  // ReqPresetSettingCommand_ScanInterval_ID
            /// <summary>
            /// This is the preset copy of the value returned by GET_SHEET_VACUUM_COMMAND.
            /// </summary>
            GET_PRESET_SETTING_COMMAND_SHEET_VACUUM_ID,  // ReqPresetSettingCommand_SheetVacuum_ID
            /// <summary>
            /// This is the preset copy of the value returned by GET_SCAN_MOTION_TYPE_COMMAND.
            /// </summary>
            GET_PRESET_SETTING_COMMAND_SCAN_MOTION_TYPE_ID,  // ReqPresetSettingCommand_ScanMotionType_ID
            /// <summary>
            /// This is the preset copy of a multi-sensor adjust result, kept apart from the service
            /// and user results above.
            /// </summary>
            GET_PRESET_SETTING_COMMAND_MULTI_SENSOR_ADJUST_RESULT_ID,  // ReqPresetSettingCommand_MultiSensorAdjustResult_ID
            /// <summary>
            /// The setter for this value is SET_PRESET_SETTING_COMMAND_BOOKMARK_FLAG_ID.
            /// </summary>
            GET_PRESET_SETTING_COMMAND_BOOKMARK_FLAG_ID,  // ReqPresetSettingCommand_BookmarkFlag_ID

            // ジョブ制御設定要求
            GET_PAUSE_JOB_BY_INK_EMPTY_COMMAND,  // ReqPauseJobByInkEmptyCommand

            // 製造管理(プレビュー系では記録されない)
            /// <summary>
            /// 製品シリアルナンバー取得
            /// </summary>
            GET_PRODUCT_SERIAL_NUMBER_COMMAND,  // ReqProductSerialNumberCommand

            // 装着インク要求
            GET_INSTALLED_INK_COMMAND,  // ReqInstalledInkCommand
            /// <summary>
            /// The setters for the values in this group sit in the same order near the end of the
            /// enum, from SET_USER_TIME_COMMAND onward.
            /// </summary>
            GET_USER_TIME_COMMAND,  // ReqUserTimeCommand
            /// <summary>
            /// The setter for this value is SET_CIRCULATION_INTERVAL_COMMAND.
            /// </summary>
            GET_CIRCULATION_INTERVAL_COMMAND,  // ReqCirculationIntervalCommand
            /// <summary>
            /// The setter for this value is SET_DHCP_COMMAND.
            /// </summary>
            GET_DHCP_COMMAND,  // ReqDhcpCommand
            /// <summary>
            /// The _NO suffix marks an operation that takes the number of the switch being read.
            /// </summary>
            GET_PEOS_SYSTEM_SWITCH_COMMAND_NO,  // ReqPeosSystemSwitchCommand_No

            // 検出制御
            GET_MULTI_SENSOR_MANUAL_LED_COMMAND,  // ReqMultiSensorManualLedCommand

            // テストプリント制御
            GET_REQUEST_TEST_PRINT_COMMAND,  // ReqRequestTestPrintCommand

            // オンライン印刷
            /// <summary>
            /// ブロードキャスト通知情報取得
            /// </summary>
            GET_BROADCAST_INDEX_COMMAND,  // ReqBroadcastIndexCommand
            /// <summary>
            /// 状態通知情報取得
            /// </summary>
            GET_UI_STATE_INDEX_COMMAND,  // ReqUIStateIndexCommand

            // カウンタ(プレビュー系では記録されない)
            GET_SCAN_MOTOR_DISTANCE_COMMAND,  // ReqScanMotorDistanceCommand
            /// <summary>
            /// Each counter in this block has a REQ_ member of the same base name, in the same
            /// order, in the block that starts at REQ_SCAN_MOTOR_DISTANCE_COMMAND. Change both
            /// blocks together so the pairs keep matching.
            /// </summary>
            GET_FEED_MOTOR_DISTANCE_COMMAND,  // ReqFeedMotorDistanceCommand
            /// <summary>
            /// The counter getters from here on follow the same order as their REQ_ members.
            /// </summary>
            GET_SUB_POWER_ON_COUNT_COMMAND,  // ReqSubPowerOnCountCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_SUB_POWER_ON_TIME_COMMAND.
            /// </summary>
            GET_SUB_POWER_ON_TIME_COMMAND,  // ReqSubPowerOnTimeCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_SLEEP_TIME_COMMAND.
            /// </summary>
            GET_SLEEP_TIME_COMMAND,  // ReqSleepTimeCommand
            /// <summary>
            /// The highest and lowest temperature counters are separate operations, each with its
            /// own REQ_ partner.
            /// </summary>
            GET_HIGHEST_TEMPERATURE_COMMAND,  // ReqHighestTemperatureCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_LOWEST_TEMPERATURE_COMMAND.
            /// </summary>
            GET_LOWEST_TEMPERATURE_COMMAND,  // ReqLowestTemperatureCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_PUT_NVRAM_COUNT_COMMAND.
            /// </summary>
            GET_PUT_NVRAM_COUNT_COMMAND,  // ReqPutNvramCountCommand
            /// <summary>
            /// The count and the log of service calls are two different operations.
            /// </summary>
            GET_SERVICECALL_COUNT_COMMAND,  // ReqServicecallCountCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_SERVICECALL_LOG_COMMAND.
            /// </summary>
            GET_SERVICECALL_LOG_COMMAND,  // ReqServicecallLogCommand
            /// <summary>
            /// Motor error counts are split by scan and feed motor.
            /// </summary>
            GET_SCAN_MOTOR_ERROR_COUNT_COMMAND,  // ReqScanMotorErrorCountCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_FEED_MOTOR_ERROR_COUNT_COMMAND.
            /// </summary>
            GET_FEED_MOTOR_ERROR_COUNT_COMMAND,  // ReqFeedMotorErrorCountCommand
            /// <summary>
            /// Temperature error counts are split into high and low.
            /// </summary>
            GET_HIGH_TEMPERATURE_ERROR_COUNT_COMMAND,  // ReqHighTemperatureErrorCountCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_LOW_TEMPERATURE_ERROR_COUNT_COMMAND.
            /// </summary>
            GET_LOW_TEMPERATURE_ERROR_COUNT_COMMAND,  // ReqLowTemperatureErrorCountCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_PRINT_HEAD_DRYUP_ERROR_COUNT_COMMAND.
            /// </summary>
            GET_PRINT_HEAD_DRYUP_ERROR_COUNT_COMMAND,  // ReqPrintHeadDryupErrorCountCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_CAP_OPEN_START_COUNT_COMMAND.
            /// </summary>
            GET_CAP_OPEN_START_COUNT_COMMAND,  // ReqCapOpenStartCountCommand
            /// <summary>
            /// The first ink fill date and version are separate operations.
            /// </summary>
            GET_FIRST_FILLINK_DATE_COMMAND,  // ReqFirstFillinkDateCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_FIRST_FILLINK_VERSION_COMMAND.
            /// </summary>
            GET_FIRST_FILLINK_VERSION_COMMAND,  // ReqFirstFillinkVersionCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_PRINTING_TIME_COMMAND.
            /// </summary>
            GET_PRINTING_TIME_COMMAND,  // ReqPrintingTimeCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_PRINTED_PAGES_COMMAND.
            /// </summary>
            GET_PRINTED_PAGES_COMMAND,  // ReqPrintedPagesCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_PRINTED_AREA_COMMAND.
            /// </summary>
            GET_PRINTED_AREA_COMMAND,  // ReqPrintedAreaCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_ENHANCED_MAINTENANCE_COUNT_COMMAND.
            /// </summary>
            GET_ENHANCED_MAINTENANCE_COUNT_COMMAND,  // ReqEnhancedMaintenanceCountCommand
            /// <summary>
            /// The manual cleaning counters have no per-head suffix, unlike the cleaning counters
            /// below.
            /// </summary>
            GET_MANUAL_CLEANING_COUNT_COMMAND,  // ReqManualCleaningCountCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_LAST_MANUAL_CLEANING_DATE_COMMAND.
            /// </summary>
            GET_LAST_MANUAL_CLEANING_DATE_COMMAND,  // ReqLastManualCleaningDateCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_PRINTING_TIME_FROM_MANUAL_CLEANING_COMMAND.
            /// </summary>
            GET_PRINTING_TIME_FROM_MANUAL_CLEANING_COMMAND,  // ReqPrintingTimeFromManualCleaningCommand
            /// <summary>
            /// The _HEAD suffix marks an operation that takes the print head it reads.
            /// </summary>
            GET_LAST_CLEANING_DATE_COMMAND_HEAD,  // ReqLastCleaningDateCommand_Head
            /// <summary>
            /// This one has no _HEAD suffix, so it takes no head.
            /// </summary>
            GET_LAST_CIRCULATION_DATE_COMMAND,  // ReqLastCirculationDateCommand
            /// <summary>
            /// This takes a head, like the other _HEAD operations.
            /// </summary>
            GET_PRINTING_TIME_FROM_CLEANING_COMMAND_HEAD,  // ReqPrintingTimeFromCleaningCommand_Head
            /// <summary>
            /// This takes a head, like the other _HEAD operations.
            /// </summary>
            GET_LAST_USUAL_CLEANING_DATE_COMMAND_HEAD,  // ReqLastUsualCleaningDateCommand_Head
            /// <summary>
            /// This takes a head, like the other _HEAD operations.
            /// </summary>
            GET_HEAD_WIPING_COUNT_COMMAND_HEAD,  // ReqHeadWipingCountCommand_Head
            /// <summary>
            /// Cleaning counts come as one operation per cleaning level, each taking a head. The
            /// levels are NORMAL, MEDIUM, POWERFUL, SUPER and LIGHT.
            /// </summary>
            GET_CLEANING_COUNT_COMMAND_NORMAL_HEAD,  // ReqCleaningCountCommand_Normal_Head
            /// <summary>
            /// This is the MEDIUM level of the per-level cleaning counts.
            /// </summary>
            GET_CLEANING_COUNT_COMMAND_MEDIUM_HEAD,  // ReqCleaningCountCommand_Medium_Head
            /// <summary>
            /// This is the POWERFUL level of the per-level cleaning counts.
            /// </summary>
            GET_CLEANING_COUNT_COMMAND_POWERFUL_HEAD,  // ReqCleaningCountCommand_Powerful_Head
            /// <summary>
            /// This is the SUPER level of the per-level cleaning counts.
            /// </summary>
            GET_CLEANING_COUNT_COMMAND_SUPER_HEAD,  // ReqCleaningCountCommand_Super_Head
            /// <summary>
            /// LIGHT has a cleaning counter, but no REQ_MAINTENANCE_SEQUENCE member runs a light
            /// cleaning.
            /// </summary>
            GET_CLEANING_COUNT_COMMAND_LIGHT_HEAD,  // ReqCleaningCountCommand_Light_Head
            /// <summary>
            /// This takes a head, like the other _HEAD operations.
            /// </summary>
            GET_REPLACE_HEAD_COUNT_COMMAND_HEAD,  // ReqReplaceHeadCountCommand_Head
            /// <summary>
            /// This takes a head, like the other _HEAD operations.
            /// </summary>
            GET_HEAD_RANK_SETTING_COUNT_COMMAND_HEAD,  // ReqHeadRankSettingCountCommand_Head
            /// <summary>
            /// The _ARRAY suffix marks a read that returns values for several heads together.
            /// </summary>
            GET_SHOT_COUNT_COMMAND_HEAD_ARRAY,  // ReqShotCountCommand_Head_Array
            /// <summary>
            /// The _SLOT suffix marks an operation that takes the ink supply slot it reads.
            /// </summary>
            GET_CONSUMPTION_BY_PRINT_COMMAND_SLOT,  // ReqConsumptionByPrintCommand_SLOT
            /// <summary>
            /// This takes a slot, like the other _SLOT operations.
            /// </summary>
            GET_CONSUMPTION_BY_MAINTENANCE_COMMAND_SLOT,  // ReqConsumptionByMaintenanceCommand_SLOT
            /// <summary>
            /// This takes a slot, like the other _SLOT operations.
            /// </summary>
            GET_EMPTY_COUNT_COMMAND_SLOT,  // ReqEmptyCountCommand_SLOT
            /// <summary>
            /// This member name has no _COMMAND part, but it still pairs with
            /// REQ_CARTRIDGE_INSERT_COUNT_SLOT.
            /// </summary>
            GET_CARTRIDGE_INSERT_COUNT_SLOT,  // ReqCartridgeInsertCountCommand_SLOT
            /// <summary>
            /// The REQ_ partner of this counter is REQ_CARTRIDGE_INKMODE_SETTING_COUNT_COMMAND.
            /// </summary>
            GET_CARTRIDGE_INKMODE_SETTING_COUNT_COMMAND,  // ReqCartridgeInkmodeSettingCountCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_CIRCULATION_COUNT_COMMAND.
            /// </summary>
            GET_CIRCULATION_COUNT_COMMAND,  // ReqCirculationCountCommand
            /// <summary>
            /// Discharge counts come as three separate operations, numbered 1 to 3.
            /// </summary>
            GET_DISCHARGE_COUNT_COMMAND_DISCHARGE_1,  // ReqDischargeCountCommand_Discharge_1
            /// <summary>
            /// This is the second of the three numbered discharge counters.
            /// </summary>
            GET_DISCHARGE_COUNT_COMMAND_DISCHARGE_2,  // ReqDischargeCountCommand_Discharge_2
            /// <summary>
            /// This is the third of the three numbered discharge counters.
            /// </summary>
            GET_DISCHARGE_COUNT_COMMAND_DISCHARGE_3,  // ReqDischargeCountCommand_Discharge_3
            /// <summary>
            /// This wiping count has no _HEAD suffix, unlike GET_HEAD_WIPING_COUNT_COMMAND_HEAD.
            /// </summary>
            GET_WIPING_COUNT_COMMAND,  // ReqWipingCountCommand
            /// <summary>
            /// The REQ_ partner of this counter is REQ_REPLACE_WIPER_COUNT_COMMAND.
            /// </summary>
            GET_REPLACE_WIPER_COUNT_COMMAND,  // ReqReplaceWiperCountCommand
            /// <summary>
            /// The _CAP suffix marks an operation that takes the cap it reads.
            /// </summary>
            GET_REPLACE_CAPTOP_COUNT_COMMAND_CAP,  // ReqReplaceCaptopCountCommand_Cap
            /// <summary>
            /// This takes a cap, like the other _CAP operations.
            /// </summary>
            GET_LAST_REPLACE_CAPTOP_DATE_COMMAND_CAP,  // ReqLastReplaceCaptopDateCommand_Cap
            /// <summary>
            /// This is the last counter in the getter block. Its REQ_ partner is likewise the last
            /// member of the REQ_ counter block.
            /// </summary>
            GET_UNPRINTABLE_TEMPERATURE_ALERT_COUNT_COMMAND,  // ReqUnprintableTemperatureAlertCountCommand

            // 要求
            // ソフトパワーオン要求
            REQ_SUB_POWER_ON_COMMAND,  // ReqSubPowerOnCommand
            // ソフトパワーオフ要求
            REQ_SUB_POWER_OFF_COMMAND,  // ReqSubPowerOffCommand
            /// <summary>
            /// 動作：セットアップ要求(通常)
            /// </summary>
            REQ_SETUP_SHEET_COMMAND_NORMAL,  // ReqSetupSheetCommand_Normal
            /// <summary>
            /// 動作：アンセット要求
            /// </summary>
            REQ_UN_SETUP_SHEET_COMMAND,  // ReqUnSetupSheetCommand

            // メンテナンス制御
            /// <summary>
            /// 動作：メンテナンス動作要求 (手動クリーニング)
            /// </summary>
            REQ_MAINTENANCE_SEQUENCE_COMMAND_MANUAL_CLEANING,  // ReqMaintenanceSequenceCommand_ManualCleaning
            /// <summary>
            /// Each cleaning level is its own member and takes the head to clean.
            /// </summary>
            REQ_MAINTENANCE_SEQUENCE_COMMAND_NORMAL_CLEANING_HEAD,  // ReqMaintenanceSequenceCommand_NormalCleaning_Head
            /// <summary>
            /// This is the medium cleaning of the per-level sequences, and it takes a head.
            /// </summary>
            REQ_MAINTENANCE_SEQUENCE_COMMAND_MEDIUM_CLEANING_HEAD,  // ReqMaintenanceSequenceCommand_MediumCleaning_Head
            /// <summary>
            /// This is the powerful cleaning of the per-level sequences, and it takes a head.
            /// </summary>
            REQ_MAINTENANCE_SEQUENCE_COMMAND_POWERFUL_CLEANING_HEAD,  // ReqMaintenanceSequenceCommand_PowerfulCleaning_Head
            /// <summary>
            /// This is the super cleaning of the per-level sequences, and it takes a head.
            /// </summary>
            REQ_MAINTENANCE_SEQUENCE_COMMAND_SUPER_CLEANING_HEAD,  // ReqMaintenanceSequenceCommand_SuperCleaning_Head
            /// <summary>
            /// 動作：メンテナンス動作要求(インク循環)
            /// </summary>
            REQ_MAINTENANCE_SEQUENCE_COMMAND_CIRCULATE_INK,  // ReqMaintenanceSequenceCommand_CirculateInk
            /// <summary>
            /// This is a maintenance sequence for replacing a part, not a counter read.
            /// </summary>
            REQ_MAINTENANCE_SEQUENCE_COMMAND_REPLACE_WIPER,  // ReqMaintenanceSequenceCommand_ReplaceWiper
            /// <summary>
            /// This is a maintenance sequence for replacing a part.
            /// </summary>
            REQ_MAINTENANCE_SEQUENCE_COMMAND_REPLACE_KNIFE,  // ReqMaintenanceSequenceCommand_ReplaceKnife
            /// <summary>
            /// This is a maintenance sequence for the drain bottle. Its state is read with
            /// GET_DRAIN_BOTTLE_STATUS_COMMAND.
            /// </summary>
            REQ_MAINTENANCE_SEQUENCE_COMMAND_DRAIN_BOTTLE,  // ReqMaintenanceSequenceCommand_DrainBottle
            /// <summary>
            /// 動作：メンテナンス動作要求(インク排出)
            /// </summary>
            REQ_MAINTENANCE_SEQUENCE_COMMAND_DISCHARGE_INK,  // ReqMaintenanceSequenceCommand_DischargeInk

            // テストパターン要求
            /// <summary>
            /// 動作：テストプリント要求(ノズルチェック)
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_NOZZLE_CHECK,  // ReqTestPatternCommand_NozzleCheck
            /// <summary>
            /// 動作：テストプリント要求(メディアギャップ補正)
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_MEDIA_GAP,  // ReqTestPatternCommand_MediaGap
            /// <summary>
            /// 動作：テストプリント要求(メディアギャップ検査用)
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_MEDIA_GAP_DETAIL,  // ReqTestPatternCommand_MediaGapDetail
            /// <summary>
            /// 動作：テストプリント要求(キャリブレーション)
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_CALIBRATION,  // ReqTestPatternCommand_Calibration
            /// <summary>
            /// 動作：テストプリント要求(システムレポート)
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_SYSTEM_REPORT,  // ReqTestPatternCommand_SystemReport
            /// <summary>
            /// 動作：テストプリント要求(余白メモ：mm)
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_SHEET_LENGTH_MEMO_MM,  // ReqTestPatternCommand_SheetLengthMemo_mm
            /// <summary>
            /// 動作：テストプリント要求(余白メモ：inch)
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_SHEET_LENGTH_MEMO_INCH,  // ReqTestPatternCommand_SheetLengthMemo_inch
            /// <summary>
            /// 動作：テストプリント要求(ノズルマスク)
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_NOZZLE_MASK,  // ReqTestPatternCommand_NozzleMask
            /// <summary>
            /// This is a separate test pattern from REQ_TEST_PATTERN_COMMAND_NOZZLE_CHECK, not an
            /// option of it.
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_NOZZLE_CHECK_ON_BLACK,  // ReqTestPatternCommand_NozzleCheckOnBlack

            // ジョブ制御
            /// <summary>
            /// 動作：印刷一時停止命令
            /// </summary>
            REQ_PAUSE_JOB_COMMAND,  // ReqPauseJobCommand
            /// <summary>
            /// 動作：印刷再開命令
            /// </summary>
            REQ_RESUME_JOB_COMMAND,  // ReqResumeJobCommand
            /// <summary>
            /// 動作：ジョブキャンセル命令
            /// </summary>
            REQ_CANCEL_JOB_COMMAND,  // ReqCancelJobCommand

            // その他要求
            /// <summary>
            /// 動作：スリープタイマー再起動要求
            /// </summary>
            REQ_RESET_SLEEP_TIMER_COMMAND,  // ReqResetSleepTimerCommand
            /// <summary>
            /// 動作：プリセット呼び出し要求
            /// </summary>
            REQ_LOAD_PRESET_COMMAND_ID,  // ReqLoadPresetCommand_ID
            /// <summary>
            /// 動作：プリセット保存要求
            /// </summary>
            REQ_SAVE_PRESET_COMMAND_ID,  // ReqSavePresetCommand_ID
            /// <summary>
            /// 動作：位置指定押し出し印刷要求（印刷開始）
            /// </summary>
            REQ_MOVE_CURSOR_COMMAND_START,  // ReqMoveCursorCommand_Start
            /// <summary>
            /// 動作：位置指定押し出し印刷要求（印刷終了）
            /// </summary>
            REQ_MOVE_CURSOR_COMMAND_END,  // ReqMoveCursorCommand_End
            /// <summary>
            /// 動作：位置指定押し出し印刷要求（印刷中）
            /// </summary>
            REQ_MOVE_CURSOR_COMMAND_MOVE,  // ReqMoveCursorCommand_Move
            /// <summary>
            /// 動作：基点設定要求
            /// </summary>
            REQ_BASE_POINT_COMMAND,  // ReqBasePointCommand
            /// <summary>
            /// 動作：ダイレクト基点設定要求
            /// </summary>
            REQ_BASE_POINT_COMMAND_DIRECT,  // ReqBasePointCommand_Direct
            /// <summary>
            /// 動作：シーケンス再開命令
            /// </summary>
            REQ_RESUME_SEQUENCE_COMMAND,  // ReqResumeSequenceCommand
            /// <summary>
            /// 動作：シーケンスキャンセル命令
            /// </summary>
            REQ_CANCEL_SEQUENCE_COMMAND,  // ReqCancelSequenceCommand

            // 装置制御(プレビュー系では記録されない)
            /// <summary>
            /// 動作：ファクトリーデフォルト化要求
            /// </summary>
            REQ_FACTORY_DEFAULT_COMMAND,  // ReqFactoryDefaultCommand

            // メニュー要求
            REQ_MENU_COMMAND_ENTER,  // ReqMenuCommand_Enter
            /// <summary>
            /// Menu entry and exit are separate members and are sent as a pair.
            /// </summary>
            REQ_MENU_COMMAND_EXIT,  // ReqMenuCommand_Exit

            // アップデート
            /// <summary>
            /// アップデートモードへの遷移要求
            /// </summary>
            REQ_UPDATE_MODE_COMMAND,  // ReqUpdateModeCommand
            /// <summary>
            /// dcs終了要求
            /// </summary>
            REQ_EXIT_REQUEST_COMMAND,  // ReqExitRequestCommand

            // 装置制御(プレビュー系では記録されない)
            /// <summary>
            /// ssC警告機能検査開始(Media Gap)
            /// </summary>
            REQ_AUTO_DETECT_COMMAND_MEDIA_GAP,  // ReqAutoDetectCommand_MediaGap
            /// <summary>
            /// ssC警告機能検査開始(Calibration)
            /// </summary>
            REQ_AUTO_DETECT_COMMAND_CALIBRATION,  // ReqAutoDetectCommand_Calibration
            /// <summary>
            /// ssC警告機能検査開始(NozzleCheck)
            /// </summary>
            REQ_AUTO_DETECT_COMMAND_NOZZLE_CHECK,  // ReqAutoDetectCommand_NozzleCheck
            /// <summary>
            /// This starts all checks at once. Its results come from
            /// GET_AUTO_DETECT_RESULT_COMMAND_ALL.
            /// </summary>
            REQ_AUTO_DETECT_COMMAND_ALL,  // ReqAutoDetectCommand_All
            /// <summary>
            /// SnSC警告機能検出(Disable Service)
            /// </summary>
            REQ_MULTI_SENSOR_ADJUST_COMMAND_SERVICE,  // ReqMultiSensorAdjustCommand_Service
            /// <summary>
            /// SnSC警告機能検出(Disable User)
            /// </summary>
            REQ_MULTI_SENSOR_ADJUST_COMMAND_USER,  // ReqMultiSensorAdjustCommand_User
            /// <summary>
            /// プリセットコピー要求
            /// </summary>
            REQ_COPY_PRESET_COMMAND_FROM_TO,  // ReqCopyPresetCommand_From_To
            /// <summary>
            /// プリセット削除要求
            /// </summary>
            REQ_DELETE_PRESET_COMMAND_ID,  // ReqDeletePresetCommand_ID

            // カウンタ(プレビュー系では記録されない)
            REQ_SCAN_MOTOR_DISTANCE_COMMAND,  // ReqScanMotorDistanceCommand
            /// <summary>
            /// Each REQ_ member in this block matches the GET_ member of the same base name in the
            /// counter getter block, in the same order. Change both blocks together.
            /// </summary>
            REQ_FEED_MOTOR_DISTANCE_COMMAND,  // ReqFeedMotorDistanceCommand
            /// <summary>
            /// The GET_ partner of this member is GET_SUB_POWER_ON_COUNT_COMMAND.
            /// </summary>
            REQ_SUB_POWER_ON_COUNT_COMMAND,  // ReqSubPowerOnCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_SUB_POWER_ON_TIME_COMMAND.
            /// </summary>
            REQ_SUB_POWER_ON_TIME_COMMAND,  // ReqSubPowerOnTimeCommand
            /// <summary>
            /// The GET_ partner of this member is GET_SLEEP_TIME_COMMAND.
            /// </summary>
            REQ_SLEEP_TIME_COMMAND,  // ReqSleepTimeCommand
            /// <summary>
            /// The GET_ partner of this member is GET_HIGHEST_TEMPERATURE_COMMAND.
            /// </summary>
            REQ_HIGHEST_TEMPERATURE_COMMAND,  // ReqHighestTemperatureCommand
            /// <summary>
            /// The GET_ partner of this member is GET_LOWEST_TEMPERATURE_COMMAND.
            /// </summary>
            REQ_LOWEST_TEMPERATURE_COMMAND,  // ReqLowestTemperatureCommand
            /// <summary>
            /// The GET_ partner of this member is GET_PUT_NVRAM_COUNT_COMMAND.
            /// </summary>
            REQ_PUT_NVRAM_COUNT_COMMAND,  // ReqPutNvramCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_SERVICECALL_COUNT_COMMAND.
            /// </summary>
            REQ_SERVICECALL_COUNT_COMMAND,  // ReqServicecallCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_SERVICECALL_LOG_COMMAND.
            /// </summary>
            REQ_SERVICECALL_LOG_COMMAND,  // ReqServicecallLogCommand
            /// <summary>
            /// The GET_ partner of this member is GET_SCAN_MOTOR_ERROR_COUNT_COMMAND.
            /// </summary>
            REQ_SCAN_MOTOR_ERROR_COUNT_COMMAND,  // ReqScanMotorErrorCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_FEED_MOTOR_ERROR_COUNT_COMMAND.
            /// </summary>
            REQ_FEED_MOTOR_ERROR_COUNT_COMMAND,  // ReqFeedMotorErrorCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_HIGH_TEMPERATURE_ERROR_COUNT_COMMAND.
            /// </summary>
            REQ_HIGH_TEMPERATURE_ERROR_COUNT_COMMAND,  // ReqHighTemperatureErrorCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_LOW_TEMPERATURE_ERROR_COUNT_COMMAND.
            /// </summary>
            REQ_LOW_TEMPERATURE_ERROR_COUNT_COMMAND,  // ReqLowTemperatureErrorCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_PRINT_HEAD_DRYUP_ERROR_COUNT_COMMAND.
            /// </summary>
            REQ_PRINT_HEAD_DRYUP_ERROR_COUNT_COMMAND,  // ReqPrintHeadDryupErrorCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_CAP_OPEN_START_COUNT_COMMAND.
            /// </summary>
            REQ_CAP_OPEN_START_COUNT_COMMAND,  // ReqCapOpenStartCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_FIRST_FILLINK_DATE_COMMAND.
            /// </summary>
            REQ_FIRST_FILLINK_DATE_COMMAND,  // ReqFirstFillinkDateCommand
            /// <summary>
            /// The GET_ partner of this member is GET_FIRST_FILLINK_VERSION_COMMAND.
            /// </summary>
            REQ_FIRST_FILLINK_VERSION_COMMAND,  // ReqFirstFillinkVersionCommand
            /// <summary>
            /// The GET_ partner of this member is GET_PRINTING_TIME_COMMAND.
            /// </summary>
            REQ_PRINTING_TIME_COMMAND,  // ReqPrintingTimeCommand
            /// <summary>
            /// The GET_ partner of this member is GET_PRINTED_PAGES_COMMAND.
            /// </summary>
            REQ_PRINTED_PAGES_COMMAND,  // ReqPrintedPagesCommand
            /// <summary>
            /// The GET_ partner of this member is GET_PRINTED_AREA_COMMAND.
            /// </summary>
            REQ_PRINTED_AREA_COMMAND,  // ReqPrintedAreaCommand
            /// <summary>
            /// The GET_ partner of this member is GET_ENHANCED_MAINTENANCE_COUNT_COMMAND.
            /// </summary>
            REQ_ENHANCED_MAINTENANCE_COUNT_COMMAND,  // ReqEnhancedMaintenanceCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_MANUAL_CLEANING_COUNT_COMMAND.
            /// </summary>
            REQ_MANUAL_CLEANING_COUNT_COMMAND,  // ReqManualCleaningCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_LAST_MANUAL_CLEANING_DATE_COMMAND.
            /// </summary>
            REQ_LAST_MANUAL_CLEANING_DATE_COMMAND,  // ReqLastManualCleaningDateCommand
            /// <summary>
            /// The GET_ partner of this member is GET_PRINTING_TIME_FROM_MANUAL_CLEANING_COMMAND.
            /// </summary>
            REQ_PRINTING_TIME_FROM_MANUAL_CLEANING_COMMAND,  // ReqPrintingTimeFromManualCleaningCommand
            /// <summary>
            /// _HEAD members here take a head, as their GET_ partners do.
            /// </summary>
            REQ_LAST_CLEANING_DATE_COMMAND_HEAD,  // ReqLastCleaningDateCommand_Head
            /// <summary>
            /// The GET_ partner of this member is GET_LAST_CIRCULATION_DATE_COMMAND.
            /// </summary>
            REQ_LAST_CIRCULATION_DATE_COMMAND,  // ReqLastCirculationDateCommand
            /// <summary>
            /// This takes a head, like its GET_ partner.
            /// </summary>
            REQ_PRINTING_TIME_FROM_CLEANING_COMMAND_HEAD,  // ReqPrintingTimeFromCleaningCommand_Head
            /// <summary>
            /// This takes a head, like its GET_ partner.
            /// </summary>
            REQ_LAST_USUAL_CLEANING_DATE_COMMAND_HEAD,  // ReqLastUsualCleaningDateCommand_Head
            /// <summary>
            /// This takes a head, like its GET_ partner.
            /// </summary>
            REQ_HEAD_WIPING_COUNT_COMMAND_HEAD,  // ReqHeadWipingCountCommand_Head
            /// <summary>
            /// The per-level cleaning counters follow the same level order as the getters.
            /// </summary>
            REQ_CLEANING_COUNT_COMMAND_NORMAL_HEAD,  // ReqCleaningCountCommand_Normal_Head
            /// <summary>
            /// This is the MEDIUM level, in the same order as the getters.
            /// </summary>
            REQ_CLEANING_COUNT_COMMAND_MEDIUM_HEAD,  // ReqCleaningCountCommand_Medium_Head
            /// <summary>
            /// This is the POWERFUL level, in the same order as the getters.
            /// </summary>
            REQ_CLEANING_COUNT_COMMAND_POWERFUL_HEAD,  // ReqCleaningCountCommand_Powerful_Head
            /// <summary>
            /// This is the SUPER level, in the same order as the getters.
            /// </summary>
            REQ_CLEANING_COUNT_COMMAND_SUPER_HEAD,  // ReqCleaningCountCommand_Super_Head
            /// <summary>
            /// This is the LIGHT level, in the same order as the getters.
            /// </summary>
            REQ_CLEANING_COUNT_COMMAND_LIGHT_HEAD,  // ReqCleaningCountCommand_Light_Head
            /// <summary>
            /// This takes a head, like its GET_ partner.
            /// </summary>
            REQ_REPLACE_HEAD_COUNT_COMMAND_HEAD,  // ReqReplaceHeadCountCommand_Head
            /// <summary>
            /// This takes a head, like its GET_ partner.
            /// </summary>
            REQ_HEAD_RANK_SETTING_COUNT_COMMAND_HEAD,  // ReqHeadRankSettingCountCommand_Head
            /// <summary>
            /// This covers several heads, like its GET_ partner.
            /// </summary>
            REQ_SHOT_COUNT_COMMAND_HEAD_ARRAY,  // ReqShotCountCommand_Head_Array
            /// <summary>
            /// _SLOT members here take an ink slot.
            /// </summary>
            REQ_CONSUMPTION_BY_PRINT_COMMAND_SLOT,  // ReqConsumptionByPrintCommand_SLOT
            /// <summary>
            /// This takes a slot, like its GET_ partner.
            /// </summary>
            REQ_CONSUMPTION_BY_MAINTENANCE_COMMAND_SLOT,  // ReqConsumptionByMaintenanceCommand_SLOT
            /// <summary>
            /// This takes a slot, like its GET_ partner.
            /// </summary>
            REQ_EMPTY_COUNT_COMMAND_SLOT,  // ReqEmptyCountCommand_SLOT
            /// <summary>
            /// This name has no _COMMAND part, matching GET_CARTRIDGE_INSERT_COUNT_SLOT.
            /// </summary>
            REQ_CARTRIDGE_INSERT_COUNT_SLOT,  // ReqCartridgeInsertCountCommand_SLOT
            /// <summary>
            /// The GET_ partner of this member is GET_CARTRIDGE_INKMODE_SETTING_COUNT_COMMAND.
            /// </summary>
            REQ_CARTRIDGE_INKMODE_SETTING_COUNT_COMMAND,  // ReqCartridgeInkmodeSettingCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_CIRCULATION_COUNT_COMMAND.
            /// </summary>
            REQ_CIRCULATION_COUNT_COMMAND,  // ReqCirculationCountCommand
            /// <summary>
            /// The discharge counters are numbered 1 to 3, as their getters are.
            /// </summary>
            REQ_DISCHARGE_COUNT_COMMAND_DISCHARGE_1,  // ReqDischargeCountCommand_Discharge_1
            /// <summary>
            /// This is the second numbered discharge counter.
            /// </summary>
            REQ_DISCHARGE_COUNT_COMMAND_DISCHARGE_2,  // ReqDischargeCountCommand_Discharge_2
            /// <summary>
            /// This is the third numbered discharge counter.
            /// </summary>
            REQ_DISCHARGE_COUNT_COMMAND_DISCHARGE_3,  // ReqDischargeCountCommand_Discharge_3
            /// <summary>
            /// The GET_ partner of this member is GET_WIPING_COUNT_COMMAND.
            /// </summary>
            REQ_WIPING_COUNT_COMMAND,  // ReqWipingCountCommand
            /// <summary>
            /// The GET_ partner of this member is GET_REPLACE_WIPER_COUNT_COMMAND.
            /// </summary>
            REQ_REPLACE_WIPER_COUNT_COMMAND,  // ReqReplaceWiperCountCommand
            /// <summary>
            /// This takes a cap, like its GET_ partner.
            /// </summary>
            REQ_REPLACE_CAPTOP_COUNT_COMMAND_CAP,  // ReqReplaceCaptopCountCommand_Cap
            /// <summary>
            /// This takes a cap, like its GET_ partner.
            /// </summary>
            REQ_LAST_REPLACE_CAPTOP_DATE_COMMAND_CAP,  // ReqLastReplaceCaptopDateCommand_Cap
            /// <summary>
            /// This is the last member of the REQ_ counter block. It pairs with the last counter
            /// getter.
            /// </summary>
            REQ_UNPRINTABLE_TEMPERATURE_ALERT_COUNT_COMMAND,  // ReqUnprintableTemperatureAlertCountCommand

            // カットデータ作成 プレビュー向け要求
            SET_MEDIA_GAP_ADJUST_COMMAND,  // SetMediaGapAdjustCommand
            /// <summary>
            /// Each SET_ member here writes the value read by the GET_ member of the same base
            /// name.
            /// </summary>
            SET_MEDIA_GAP_ADJUST_DETAIL_COMMAND_NO,  // SetMediaGapAdjustDetailCommand_No
            /// <summary>
            /// The GET_ partner of this setter is GET_FEED_CALIBRATION_COMMAND.
            /// </summary>
            SET_FEED_CALIBRATION_COMMAND,  // SetFeedCalibrationCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_SCAN_INTERVAL_COMMAND.
            /// </summary>
            SET_SCAN_INTERVAL_COMMAND,  // SetScanIntervalCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_SHEET_VACUUM_COMMAND.
            /// </summary>
            SET_SHEET_VACUUM_COMMAND,  // SetSheetVacuumCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_SCAN_MOTION_TYPE_COMMAND.
            /// </summary>
            SET_SCAN_MOTION_TYPE_COMMAND,  // SetScanMotionTypeCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_SLEEP_INTERVAL_COMMAND.
            /// </summary>
            SET_SLEEP_INTERVAL_COMMAND,  // SetSleepIntervalCommand
            /// <summary>
            /// This writes all address fields in one operation. The three members below write the
            /// fields one at a time.
            /// </summary>
            SET_DATA_PORT_COMMAND_ALL,  // SetDataPortCommand_ALL
            // IP制御(プレビュー系では記録されない)
            SET_DATA_PORT_COMMAND_IP_ADDRESS,  // SetDataPortCommand_IpAddress
            /// <summary>
            /// The GET_ partner of this setter is GET_DATA_PORT_COMMAND_SUBNET_MASK.
            /// </summary>
            SET_DATA_PORT_COMMAND_SUBNET_MASK,  // SetDataPortCommand_SubnetMask
            /// <summary>
            /// The GET_ partner of this setter is GET_DATA_PORT_COMMAND_DEFAULT_GATEWAY.
            /// </summary>
            SET_DATA_PORT_COMMAND_DEFAULT_GATEWAY,  // SetDataPortCommand_DefaultGateway
            /// <summary>
            /// The GET_ partner of this setter is GET_PERIODIC_CLEANING_TERM_COMMAND.
            /// </summary>
            SET_PERIODIC_CLEANING_TERM_COMMAND,  // SetPeriodicCleaningTermCommand
            /// <summary>
            /// プリセット名設定
            /// </summary>
            SET_PRESET_SETTING_COMMAND_NAME_ID,  // SetPresetSettingCommand_Name_ID
            /// <summary>
            /// プリセットブックマーク設定
            /// </summary>
            SET_PRESET_SETTING_COMMAND_BOOKMARK_FLAG_ID,  // SetPresetSettingCommand_BookmarkFlag_ID

            // ジョブ制御設定要求
            SET_PAUSE_JOB_BY_INK_EMPTY_COMMAND,  // SetPauseJobByInkEmptyCommand

            // 製造管理(プレビュー系では記録されない)
            /// <summary>
            /// 製品シリアルナンバー設定
            /// </summary>
            SET_PRODUCT_SERIAL_NUMBER_COMMAND,  // SetProductSerialNumberCommand

            // 装着インク設定要求
            SET_INSTALLED_INK_COMMAND,  // SetInstalledInkCommand
            /// <summary>
            /// The setters in this group follow the order of their getters, starting at
            /// GET_USER_TIME_COMMAND.
            /// </summary>
            SET_USER_TIME_COMMAND,  // SetUserTimeCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_CIRCULATION_INTERVAL_COMMAND.
            /// </summary>
            SET_CIRCULATION_INTERVAL_COMMAND,  // SetCirculationIntervalCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_DHCP_COMMAND.
            /// </summary>
            SET_DHCP_COMMAND,  // SetDhcpCommand
            /// <summary>
            /// This takes the switch number, as GET_PEOS_SYSTEM_SWITCH_COMMAND_NO does.
            /// </summary>
            SET_PEOS_SYSTEM_SWITCH_COMMAND_NO,  // SetPeosSystemSwitchCommand_No

            // 検出制御
            SET_MULTI_SENSOR_MANUAL_LED_COMMAND,  // SetMultiSensorManualLedCommand

            // テストプリント制御
            SET_REQUEST_TEST_PRINT_COMMAND,  // SetRequestTestPrintCommand

            // オンライン印刷
            SET_BROADCAST_INDEX_COMMAND,  // SetBroadcastIndexCommand
            /// <summary>
            /// This is the last member of the enum, so a new member can be added after it without
            /// shifting existing values.
            /// </summary>
            SET_UI_STATE_INDEX_COMMAND,  // SetUIStateIndexCommand
        }
    }
}
