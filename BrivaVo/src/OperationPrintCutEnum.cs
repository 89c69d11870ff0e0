namespace BrivaVo
{
    namespace Library
    {
        /// <summary>
        /// 操作項目制御クラス
        /// </summary>
        public enum OperationPrintCutEnum  // OperationPrintCut_e
        {
            // 状態要求(印刷カット)
            /// <summary>
            /// カット有無設定値取得
            /// </summary>
            GET_CUT_FLAG_COMMAND,  // ReqCutFlagCommand
            /// <summary>
            /// Members take implicit values by position, so inserting or removing a member shifts
            /// all later values. This is a read with no matching SET_ member in this enum.
            /// </summary>
            GET_MANUAL_SHEET_WIDTH_COMMAND,  // ReqManualSheetWidthCommand

            // 画面入力(印刷カット)
            /// <summary>
            /// 操作：メディアセットアップ後の先端位置入力開始
            /// </summary>
            REQ_MANUAL_SHEET_SETUP_COMMAND_START,  // ReqManualSheetSetupCommand_Start
            /// <summary>
            /// 操作：メディアセットアップ後の先端位置入力終了
            /// </summary>
            REQ_MANUAL_SHEET_SETUP_COMMAND_END,  // ReqManualSheetSetupCommand_End 
            /// <summary>
            /// 操作：メディアセットアップ後の先端位置入力(右)
            /// </summary>
            REQ_MANUAL_SHEET_SETUP_COMMAND_RIGHT,  // ReqManualSheetSetupCommand_Right
            /// <summary>
            /// 操作：メディアセットアップ後の先端位置入力(左)
            /// </summary>
            REQ_MANUAL_SHEET_SETUP_COMMAND_LEFT,  // ReqManualSheetSetupCommand_Left

            // プリセット(印刷カット)
            /// <summary>
            /// プリセットコピー要求(印刷カット)
            /// </summary>
            REQ_COPY_CUTTING_PRESET_COMMAND_FROM_TO,  // ReqCopyCuttingPresetCommand_From_To

            /// <summary>
            /// 自動カット関連情報の取得
            /// </summary>
            GET_EDGE_DETECTION_COMMAND,  // ReqEdgeDetectionCommand
            /// <summary>
            /// 印刷カット位置ズレ補正値を取得
            /// </summary>
            GET_PRINT_CUT_ADJUST_COMMAND,  // ReqPrintCutAdjustCommand
            /// <summary>
            /// 切り抜きカット位置ズレ補正値を取得
            /// </summary>
            GET_CROP_CUT_ADJUST_COMMAND,  // ReqCropCutAdjustCommand
            /// <summary>
            /// カット紙送り補正値を取得
            /// </summary>
            GET_CUT_FEED_CALIBRATION_COMMAND,  // ReqCutFeedCalibrationCommand
            /// <summary>
            /// カットスキャン方向補正値を取得
            /// </summary>
            GET_CUT_SCAN_CALIBRATION_COMMAND,  // ReqCutScanCalibrationCommandand
            /// <summary>
            /// 切り取りプリフィード設定をを取得
            /// </summary>
            GET_PRE_FEED_COMMAND,  // ReqPreFeedCommand
            /// <summary>
            /// カットプライオリティー設定値取得
            /// </summary>
            GET_PRIORITIZE_CUT_COMMAND_COMMAND,  // ReqPrioritizeComandomand
            /// <summary>
            /// Each getter from here has a SET_ member of the same base name in the settings block
            /// below.
            /// </summary>
            GET_AUTO_ENV_MATCH_COMMAND,  // ReqAutoEnvMatchCommand
            /// <summary>
            /// Names in this enum also appear in OperationCutOnlyEnum, but they belong to a
            /// different type and have unrelated values.
            /// </summary>
            GET_CUT_FORCE_COMMAND,  // ReqCutForceCommand
            /// <summary>
            /// The setter for this value is SET_CUTTER_OFFSET_COMMAND.
            /// </summary>
            GET_CUTTER_OFFSET_COMMAND,  // ReqCutterOffsetCommand
            /// <summary>
            /// The setter for this value is SET_CUT_SPEED_COMMAND.
            /// </summary>
            GET_CUT_SPEED_COMMAND,  // ReqCutSpeedCommand
            /// <summary>
            /// The setter for this value is SET_CUT_UP_SPEED_COMMAND.
            /// </summary>
            GET_CUT_UP_SPEED_COMMAND,  // ReqCutUpSpeedCommand
            /// <summary>
            /// This is spelled OVER_CUT here and OVERCUT in OperationCutOnlyEnum.
            /// </summary>
            GET_OVER_CUT_COMMAND,  // ReqOverCutCommand

            // 設定要求(印刷カット)
            /// <summary>
            /// 自動カット関連情報の設定
            /// </summary>
            SET_EDGE_DETECTION_COMMAND,  // SetEdgeDetectionCommand
            /// <summary>
            /// 印刷カット位置ズレ補正値を設定
            /// </summary>
            SET_PRINT_CUT_ADJUST_COMMAND,  // SetPrintCutAdjustCommand
            /// <summary>
            /// 切り抜きカット位置ズレ補正値を設定
            /// </summary>
            SET_CROP_CUT_ADJUST_COMMAND,  // SetCropCutAdjustCommand
            /// <summary>
            /// カット紙送り補正値を設定
            /// </summary>
            SET_CUT_FEED_CALIBRATION_COMMAND,  // SetCutFeedCalibrationCommand
            /// <summary>
            /// カットスキャン方向補正値を設定
            /// </summary>
            SET_CUT_SCAN_CALIBRATION_COMMAND,  // SetCutScanCalibrationCommand
            /// <summary>
            /// 切り取りプリフィード設定値を設定
            /// </summary>
            SET_PRE_FEED_COMMAND,  // SetPreFeedCommand
            /// <summary>
            /// カットプライオリティー設定値設定
            /// </summary>
            SET_PRIORITIZE_CUT_COMMAND_COMMAND,  // SetPrioritizeCutCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_AUTO_ENV_MATCH_COMMAND.
            /// </summary>
            SET_AUTO_ENV_MATCH_COMMAND,  // SetAutoEnvMatchCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_CUT_FORCE_COMMAND.
            /// </summary>
            SET_CUT_FORCE_COMMAND,  // SetCutForceCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_CUTTER_OFFSET_COMMAND.
            /// </summary>
            SET_CUTTER_OFFSET_COMMAND,  // SetCutterOffsetCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_CUT_SPEED_COMMAND.
            /// </summary>
            SET_CUT_SPEED_COMMAND,  // SetCutSpeedCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_CUT_UP_SPEED_COMMAND.
            /// </summary>
            SET_CUT_UP_SPEED_COMMAND,  // SetCutUpSpeedCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_OVER_CUT_COMMAND.
            /// </summary>
            SET_OVER_CUT_COMMAND,  // SetOverCutCommand

            // カウンタ(印刷カット)(プレビュー系では記録されない)
            GET_CUTTING_TIME_COMMAND,  // ReqCuttingTimeCommand
            /// <summary>
            /// This pairs with REQ_DISCONNECT_CARRIAGE_COUNT_COMMAND below.
            /// </summary>
            GET_DISCONNECT_CARRIAGE_COUNT_COMMAND,  // ReqDisconnectCarriageCommand

            // 要求(印刷カット)
            REQ_CUTTING_TIME_COMMAND,  // ReqCuttingTimeCommand
            // カット複数退避回数カウンタ取得リクエスト
            REQ_DISCONNECT_CARRIAGE_COUNT_COMMAND,  // ReqDisconnectCarriageCountCommand

            // 装置制御(印刷カット)
            // テストパターン

            /// <summary>
            /// カットテスト
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_TEST_CUT,  // ReqTestPatternCommand_TestCut
            /// <summary>
            /// 切り抜きカット位置の調整
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_CHECK_CROP_CUT,  // ReqTestPatternCommand_CheckCropCut
            /// <summary>
            /// 印刷カット位置の調整
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_CHECK_PRINT_CUT,  // ReqTestPatternCommand_CheckPrintCut
            /// <summary>
            /// 切り抜きカット位置
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_ADJUST_CROP_CUT,  // ReqTestPatternCommand_AdjustCropCut
            /// <summary>
            /// 印刷カット位置
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_ADJUST_PRINT_CUT,  // ReqTestPatternCommand_AdjustPrintCut
            /// <summary>
            /// The crop check comes as separate print-only and cut-only patterns.
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_CHECK_CROP_PRINT_ONLY,  // ReqTestPatternCommand_CheckCropPrintOnly
            /// <summary>
            /// This is the cut-only half of the crop check.
            /// </summary>
            REQ_TEST_PATTERN_COMMAND_CHECK_CROP_CUT_ONLY,  // ReqTestPatternCommand_CheckCropCutOnly

            // プリセット
            /// <summary>
            /// 自動カットモード設定をプリセットで利用時に取得する
            /// </summary>
            GET_PRESET_SETTING_COMMAND_EDGE_DETECTION_ID,  // ReqPresetSettingCommand_EdgeDetection_ID
            /// <summary>
            /// カット力情報取得(印刷カット)
            /// </summary>
            GET_PRESET_SETTING_COMMAND_CUT_FORCE_ID,  // ReqPresetSettingCommand_CutForce_ID
            /// <summary>
            /// カット速度情報取得(印刷カット)
            /// </summary>
            GET_PRESET_SETTING_COMMAND_CUT_SPEED_ID,  // ReqPresetSettingCommand_CutSpeed_ID
            /// <summary>
            /// カット角度設定(印刷カット) 取得処理
            /// </summary>
            GET_PRESET_SETTING_COMMAND_CUTTER_OFFSET_ID,  // ReqPresetSettingCommand_CutterOffset_ID
            /// <summary>
            /// カット上昇速度設定(印刷カット) 取得処理
            /// </summary>
            GET_PRESET_SETTING_COMMAND_CUT_UP_SPEED_ID,  // ReqPresetSettingCommand_CutUpSpeed_ID

            /// <summary>
            /// 印刷カット位置ズレ補正値を取得
            /// </summary>
            GET_PRESET_SETTING_COMMAND_PRINT_CUT_ADJUST_ID,  // ReqPresetSettingCommand_PrintCutAdjust_ID
            /// <summary>
            /// 切り抜きカット位置ズレ補正値を取得
            /// </summary>
            GET_PRESET_SETTING_COMMAND_CROP_CUT_ADJUST_ID,  // ReqPresetSettingCommand_CropCutAdjust_ID
            /// <summary>
            /// カット紙送り補正値を取得
            /// </summary>
            GET_PRESET_SETTING_COMMAND_CUT_FEED_CALIBRATION_ID,  // ReqPresetSettingCommand_CutFeedCalibration_ID
            /// <summary>
            /// カットスキャン方向補正値を取得
            /// </summary>
            GET_PRESET_SETTING_COMMAND_CUT_SCAN_CALIBRATION_ID,  // ReqPresetSettingCommand_CutScanCalibration_ID
            /// <summary>
            /// 印刷乾燥と連携するカット送りを取得する
            /// </summary>
            GET_PRESET_SETTING_COMMAND_PRINT_CUT_DRYING_FEED_ID,  // ReqPresetSettingCommand_PrintCutDryingFeed_ID
            /// <summary>
            /// 印刷乾燥完了までの間隔をを取得する
            /// </summary>
            GET_PRESET_SETTING_COMMAND_PRINT_CUT_DRYING_INTERVAL_ID,  // ReqPresetSettingCommand_PrintCutDryingInterval_ID
            /// <summary>
            /// 切り取りオーバー設定
            /// </summary>
            GET_PRESET_SETTING_COMMAND_OVER_CUT_ID,  // ReqPresetSettingCommand_OverCut_ID
        }
    }
}
