namespace BrivaVo
{
    namespace Library
    {
        /// <summary>
        /// 操作項目制御クラス
        /// </summary>
        public enum OperationFlatTableEnum  // OperationFlatTable_e
        {
            // 情報要求(フラットテーブル)
            /// <summary>
            /// 作業エリアの原点位置取得
            /// </summary>
            GET_WORK_POSITION_COMMAND,  // ReqWorkPositionCommand
            /// <summary>
            /// 作業エリアの原点高さ取得
            /// </summary>
            GET_ACTUAL_HEIGHT_COMMAND,  // ReqActualHeightCommand
            /// <summary>
            /// デフォルト原点位置取得
            /// </summary>
            GET_DEFAULT_WORK_POSITION_COMMAND,  // ReqDefaultWorkPositionCommand
            /// <summary>
            /// 正体位置情報の取得
            /// </summary>
            GET_MARKER_POSITION_COMMAND,  // ReqMarkerPositionCommand
            /// <summary>
            /// 作業エリア(回転テーブルモード時のみ略正方形)の取得
            /// </summary>
            GET_ACTUAL_ROTARY_WORK_LENGTH_COMMAND,  // ReqActualRotaryWorkLengthCommand
             /// <summary>
            /// テーブル最大高さ取得
            /// </summary>
            GET_MAX_TABLE_HEIGHT_COMMAND,  // ReqMaxTableHeightCommand
            /// <summary>
            /// 回転テーブルの取得
            /// </summary>
            GET_ROTARY_MODE_COMMAND,  // ReqRotaryModeCommand
            /// <summary>
            /// テーブル高さ取得
            /// </summary>
            GET_WORK_HEIGHT_COMMAND,  // ReqWorkHeightCommand
            /// <summary>
            /// テーブル自動下げ設定値取得
            /// </summary>
            GET_TABLE_AUTO_DOWN_HEIGHT_COMMAND,  // ReqTableAutoDownHeightCommand
            /// <summary>
            /// プリント分毎確認有効設定値取得
            /// </summary>
            GET_CONFIRM_PER_PRINT_COMMAND,  // ReqConfirmPerPrintCommand
            /// <summary>
            /// プリント終了(正常時)ブザー設定値取得
            /// </summary>
            GET_PRINT_END_BEEP_COMMAND,  // ReqPrintEndBeepCommand
            /// <summary>
            /// 作業範囲外検出設定値取得
            /// </summary>
            GET_CLEARANCE_COMMAND,  // ReqClearanceCommand
            /// <summary>
            /// Members take implicit values by position, so inserting or removing a member shifts
            /// all later values. The vacuum power and auto-control values are read by separate
            /// members.
            /// </summary>
            GET_VACUUM_POWER_COMMAND_VACUUM,  // ReqVacuumPowerCommand_Vacuum
            /// <summary>
            /// Each of the two vacuum power values has its own SET_ member.
            /// </summary>
            GET_VACUUM_POWER_COMMAND_AUTO_CONTROL,  // ReqVacuumPowerCommand_AutoControl
            /// <summary>
            /// The setter for this value is SET_ACTION_PRE_PRINTING_COMMAND.
            /// </summary>
            GET_ACTION_PRE_PRINTING_COMMAND,  // ReqActionPrePrintingCommand

            // 画面入力(フラットテーブル)
            /// <summary>
            /// 右下原点位置設定開始
            /// </summary>
            REQ_CURSOR_WORK_AREA_COMMAND_RIGHT_DOWN_POINT_SETUP_START,  // ReqCursorWorkAreaCommand_RightDownPoint_SetupStart
            /// <summary>
            /// 左上原点位置設定開始
            /// </summary>
            REQ_CURSOR_WORK_AREA_COMMAND_LEFT_UP_POINT_SETUP_START,  // ReqCursorWorkAreaCommand_LeftUpPoint_SetupStart
            /// <summary>
            /// 作業エリア 原点位置設定終了
            /// </summary>
            REQ_CURSOR_WORK_AREA_COMMAND_POINT_SETUP_END,  // ReqCursorWorkAreaCommand_PointSetupEnd
            /// <summary>
            /// 作業エリア中心に基づく 原点位置設定開始
            /// </summary>
            REQ_CURSOR_WORK_AREA_COMMAND_CENTER_POINT_SETUP_START,  // ReqCursorWorkAreaCommand_CenterPoint_SetupStart
            /// <summary>
            /// 作業エリア原中心点に基づく 左上原点位置設定開始
            /// </summary>
            REQ_CURSOR_WORK_AREA_COMMAND_CENTERBASED_LEFT_UP_POINT_SETUP_START,  // ReqCursorWorkAreaCommand_CenterbasedLeftUpPoint_SetupStart
            // テーブル制御(フラットテーブル)
            /// <summary>
            /// テーブル高さ微調整(Up/Down)
            /// </summary>
            REQ_UPDOWN_TABLE_COMMAND,  // ReqUpDownTableCommand
            /// <summary>
            /// テーブル高さ微調整(Up/Down)(押下間隔指定)
            /// </summary>
            REQ_UPDOWN_TABLE_COMMAND_PERIOD,  // ReqUpDownTableCommand_Period
            /// <summary>
            /// テーブル高さ微調整(Up/Down)(高さ指定)
            /// </summary>
            REQ_UPDOWN_TABLE_COMMAND_HEIGHT,  // ReqUpDownTableCommand_Height
            /// <summary>
            /// テーブル高さ自動調整
            /// </summary>
            REQ_TABLE_AUTO_SETUP_COMMAND,  // ReqTableAutoSetupCommand

            // 作業エリア制御(フラットテーブル)
            /// <summary>
            /// 作業エリア設定(右下原点位置)
            /// </summary>
            REQ_DECIDE_WORK_AREA_COMMAND_RIGHT_DOWN_POINT,  // ReqDecideWorkAreaCommand_RightDownPoint
            /// <summary>
            /// 作業エリア設定(左上原点位置)
            /// </summary>
            REQ_DECIDE_WORK_AREA_COMMAND_LEFT_UP_POINT,  // ReqDecideWorkAreaCommand_LeftUpPoint
            /// <summary>
            /// 作業エリア設定(右下原点位置,巾,長さ指定)
            /// </summary>
            REQ_DECIDE_WORK_AREA_COMMAND_RIGHT_DOWN_POINT_AREA,  // ReqDecideWorkAreaCommand_RightDownPoint_Area
            /// <summary>
            /// 作業エリア設定(左上原点位置,巾,長さ指定)
            /// </summary>
            REQ_DECIDE_WORK_AREA_COMMAND_LEFT_UP_POINT_AREA,  // ReqDecideWorkAreaCommand_LeftUpPoint_Area
            /// <summary>
            /// 作業エリア設定(Minimum,Maximum左上下原点位置,巾,長さ指定)
            /// </summary>
            REQ_DECIDE_WORK_AREA_COMMAND_MIN_MAX_POINT_AREA,  // ReqDecideWorkAreaCommand_MinMaxPoint_Area

            // テーブル制御(フラットテーブル)
            /// <summary>
            /// テーブル上下動作メニュー制御(開始)
            /// </summary>
            REQ_TABLE_UPDOWN_MENU_COMMAND_START,  // ReqTableUpDownMenuCommand_Start
            /// <summary>
            /// テーブル上下動作メニュー制御(終了)
            /// </summary>
            REQ_TABLE_UPDOWN_MENU_COMMAND_END,  // ReqTableUpDownMenuCommand_End

            // 回転テーブル制御(フラットテーブル)
            /// <summary>
            /// 回転テーブル回転指令
            /// </summary>
            REQ_ROTATE_ROTARY_COMMAND,  // ReqRotateRotaryCommand
            /// <summary>
            /// 回転テーブル回転指令(押下感覚指定)
            /// </summary>
            REQ_ROTATE_ROTARY_COMMAND_PERIOD,  // ReqRotateRotaryCommand_Period
            /// <summary>
            /// 回転テーブル回転指令(角度指定)
            /// </summary>
            REQ_MOVE_TABLE_TO_COMMAND,  // ReqMoveTableToCommand

            // テストパターン要求(フラットテーブル)
            /// <summary>
            /// テストプリント要求(回転テーブル時ノズルチェック)
            /// </summary>
            REQ_ROTARY_TEST_PATTERN_COMMAND_NOZZLE_CHECK,  // ReqRotaryTestPatternCommand_NozzleCheck
            // その他
            /// <summary>
            /// プリント範囲表示画面へ表示
            /// </summary>
            REQ_PREVIEW_PRINT_AREA,  // ReqPreviewPrintArea

            // 装置制御設定要求(フラットテーブル)
            /// <summary>
            /// テーブル高さ設定(移動時の高さ)
            /// </summary>
            SET_WORK_HEIGHT_COMMAND,  // SetWorkHeightCommand
            /// <summary>
            /// テーブル高さ設定(自動で下げる高さ)
            /// </summary>
            SET_TABLE_AUTO_DOWN_HEIGHT_COMMAND,  // SetTableAutoDownHeightCommand
            /// <summary>
            /// プリント分毎確認有効設定(Enable/Disable)
            /// </summary>
            SET_CONFIRM_PER_PRINT_COMMAND,  // SetConfirmPerPrintCommand
            /// <summary>
            /// プリント終了(正常時)ブザー設定(Enable/Disable)
            /// </summary>
            SET_PRINT_END_BEEP_COMMAND,  // SetPrintEndBeepCommand
            /// <summary>
            /// 作業範囲外検出設定(2mm/50mm/Disable)
            /// </summary>
            SET_CLEARANCE_COMMAND,  // SetClearanceCommand
            /// <summary>
            /// The GET_ partner of this setter is GET_VACUUM_POWER_COMMAND_VACUUM.
            /// </summary>
            SET_VACUUM_POWER_COMMAND_VACUUM,  // SetVacuumPowerCommand_Vacuum
            /// <summary>
            /// The GET_ partner of this setter is GET_VACUUM_POWER_COMMAND_AUTO_CONTROL.
            /// </summary>
            SET_VACUUM_POWER_COMMAND_AUTO_CONTROL,  // SetVacuumPowerCommand_AutoControl
            /// <summary>
            /// The GET_ partner of this setter is GET_ACTION_PRE_PRINTING_COMMAND.
            /// </summary>
            SET_ACTION_PRE_PRINTING_COMMAND,  // SetActionPrePrintingCommand

            // プリセット(フラットテーブル)
            /// <summary>
            /// プリセット用作業原点位置設定(フラットテーブル)
            /// </summary>
            GET_PRESET_SETTING_WORK_POSITION_ID,  // ReqPresetSettingCommand_WorkPosition_ID
            /// <summary>
            /// プリセット用作業エリア設定(フラットテーブル)
            /// </summary>
            GET_PRESET_SETTING_WORK_SIZE_ID,  // ReqPresetSettingCommand_WorkSize_ID
            /// <summary>
            /// プリセット用テーブル作業高さ設定
            /// </summary>
            GET_PRESET_SETTING_TABLE_HEIGHT_ID,  // ReqPresetSettingCommand_TableHeight_ID
            /// <summary>
            /// プリセット用テーブル自動移動設定高さ設定
            /// </summary>
            GET_PRESET_SETTING_TABLE_AUTO_DOWN_HEIGHT_ID,  // ReqPresetSettingCommand_TableAutoDownHeight_ID
            /// <summary>
            /// プリセット用回転テーブルモード設定(回転テーブル)
            /// </summary>
            GET_PRESET_SETTING_ROTARY_MODE_ID,  // ReqPresetSettingCommand_RotaryMode_ID
        }
    }
}
