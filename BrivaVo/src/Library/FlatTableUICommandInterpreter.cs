/*
 * Extends the base UI command interpreter so that two more UI functions are decoded into the same
 * JObject the base produces. The base result comes first; a null result stops all further work.
 * Otherwise the argument is trimmed of trailing bytes that depend on the message type, and the
 * payload goes to one of two private handlers chosen by the function byte. Each handler matches
 * the type bits, role, ID and payload size, then names an operation through SetOperation and
 * attaches decoded values through AddParams, both acting on the shared JObject.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Text.RegularExpressions;

namespace BrivaVo.Library
{
    /// <summary>
    /// フラットテーブル関連のUIコマンドのインタープリターを追加したUIコマンドのインタープリタ
    /// </summary>
    public class FlatTableUICommandInterpreter : UICommandInterpreter
    {
        /// <summary>
        /// Holds no state of its own, so the constructor has nothing to set up, and every call
        /// depends only on its arguments and the base class.
        /// </summary>
        public FlatTableUICommandInterpreter() { }

        /// <summary>
        /// UIコマンドをデコードします。必要があればオーバーライドしてください。
        /// </summary>
        /// <param name="type">UIタイプ</param>
        /// <param name="func">UIファンクション</param>
        /// <param name="role">UIロール</param>
        /// <param name="argument">UI引数</param>
        /// <param name="arrivalTime">メッセージ受信時刻</param>
        /// <returns>操作、及びパラメーター(Newtonsoft.Json.Linq.JObject)</returns>
        protected override JObject InterpreterUICommand(byte type, byte func, ushort role, byte[] argument, DateTimeOffset arrivalTime)
        {
            // The base decoding runs first, so any operation or parameters it writes are already
            // in the object before the handlers below add to it.
            JObject json = base.InterpreterUICommand(type, func, role, argument, arrivalTime);
            // A null from the base means the message was not decoded, and it is returned
            // unchanged, so neither handler runs and the argument is never trimmed.
            if (json is null)
                return json;

            // The trailing bytes are removed before decoding, so every size check in the handlers
            // compares against the payload length alone. The argument must be at least as long as
            // the amount removed, because a negative size cannot allocate the copy.
            int size = argument.Length;
            // READBACK is matched by equality and checked first, so it drops 4 bytes even if its
            // value also has the UI_NOTIFY bit. Any other type with the UI_NOTIFY bit drops 2. For
            // example, a 12-byte READBACK argument yields size 8.
            if (type == (byte)IsUIReportEnum.READBACK)
                size -= 4;
            else
            if ((type & (byte)IsUIReportEnum.UI_NOTIFY) != 0)
                size -= 2;
            // The copy holds only the first size bytes, so payload offsets start at 0 and the
            // trimmed tail can never be read by the handlers.
            byte[] exarg = new byte[size];
            Array.Copy(argument, 0, exarg, 0, size);

            // The common handler runs only for the common function value. Because func holds one
            // value, at most one of this handler and the next one runs.
            if (func == (byte)UIFunctionEnum.コモン)
                InterpreterCommonUICommand(ref json, type, role, exarg, arrivalTime, size);

            // The tape function value leads to the role-based handler, which decodes operations
            // and then response parameters from the same trimmed payload.
            if (func == (byte)UIFunctionEnum.テープ)
                InterpreterFlatTableUICommand(ref json, type, role, exarg, arrivalTime, size);

            return json;
        }

        /// <summary>
        /// Handles common-function messages whose payload starts with a 2-byte index at offset 0
        /// and a 2-byte ID at offset 2. Only the high-level role is decoded. The ID picks the
        /// preset setting, and the index names which stored preset the operation and values belong
        /// to.
        /// </summary>
        private void InterpreterCommonUICommand(ref JObject value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
        {
            // A null object cannot receive an operation or parameters, so nothing is decoded for
            // it.
            if (value is null)
                return;

            // Report messages need the UI_REPORT bit, the high-level role and at least 4 bytes,
            // enough for the index and the ID. Shorter payloads are left as the base decoded them.
            if ((type & (byte)IsUIReportEnum.UI_REPORT) != 0 &&
                role is (ushort)UIRoleEnum.高位レベル &&
                4 <= size)
            {
                // The index word is used in two forms: as four-digit uppercase hex in the
                // operation name and as a decimal key in the parameters.
                ushort index = GetWordParam(argument, 0);
                ushort id = GetWordParam(argument, 2);
                // IDs not listed here add no operation, and the object stays as the base left it.
                switch (id)
                {
                    case (ushort)UIIDEnum.データ記憶_テープ_幅処理:
                        // The trailing "_ID" of the enum name is replaced by the index as four
                        // uppercase hex digits. With index 26, GET_PRESET_SETTING_WORK_POSITION_ID
                        // becomes GET_PRESET_SETTING_WORK_POSITION_001A. The $ anchor keeps any
                        // "_ID" earlier in the name untouched.
                        SetOperation(ref value, Regex.Replace(OperationFlatTableEnum.GET_PRESET_SETTING_WORK_POSITION_ID.ToString(), "_ID$", $"_{index:X4}"));
                        break;
                    case (ushort)UIIDEnum.データ記憶_テープ_長さ処理:
                        SetOperation(ref value, Regex.Replace(OperationFlatTableEnum.GET_PRESET_SETTING_WORK_SIZE_ID.ToString(), "_ID$", $"_{index:X4}"));
                        break;
                    case (ushort)UIIDEnum.データ記憶_平面_位置処理:
                        SetOperation(ref value, Regex.Replace(OperationFlatTableEnum.GET_PRESET_SETTING_TABLE_HEIGHT_ID.ToString(), "_ID$", $"_{index:X4}"));
                        break;
                    case (ushort)UIIDEnum.データ記憶_自動下降:
                        SetOperation(ref value, Regex.Replace(OperationFlatTableEnum.GET_PRESET_SETTING_TABLE_AUTO_DOWN_HEIGHT_ID.ToString(), "_ID$", $"_{index:X4}"));
                        break;
                    case (ushort)UIIDEnum.スキュー撤去調整:
                        SetOperation(ref value, Regex.Replace(OperationFlatTableEnum.GET_PRESET_SETTING_ROTARY_MODE_ID.ToString(), "_ID$", $"_{index:X4}"));
                        break;
                }
            }

            // This block is separate from the report block, not an else, so one message can both
            // name an operation and carry values. It applies to an exact READBACK or to any type
            // with the RESPONSE bit.
            if (type is (byte)IsUIReportEnum.READBACK ||
                (type & (byte)IsUIReportEnum.RESPONSE) != 0)
            {
                // The same high-level role and 4-byte minimum as the report path apply, since the
                // index and ID sit at the same offsets.
                if (role is (ushort)UIRoleEnum.高位レベル &&
                    4 <= size)
                {
                    // The index becomes a decimal key here, so index 26 is stored under "26".
                    // Values for different presets can therefore sit side by side under one
                    // parameter name.
                    ushort index = GetWordParam(argument, 0);
                    ushort id = GetWordParam(argument, 2);
                    switch (id)
                    {
                        case (ushort)UIIDEnum.データ記憶_テープ_幅処理:
                            // Two double words follow the header: feed at offset 4 and scan at
                            // offset 8, each wrapped in an object keyed by the preset index.
                            AddParams(ref value, ParameterFlatTableEnum.PRESET_SETTING_WORK_POSITION_FEED.ToString(), new JObject { { index.ToString(), GetDwordParam(argument, 4) }, });
                            AddParams(ref value, ParameterFlatTableEnum.PRESET_SETTING_WORK_POSITION_SCAN.ToString(), new JObject { { index.ToString(), GetDwordParam(argument, 8) }, });
                            break;
                        case (ushort)UIIDEnum.データ記憶_テープ_長さ処理:
                            AddParams(ref value, ParameterFlatTableEnum.PRESET_SETTING_WORK_SIZE_FEED.ToString(), new JObject { { index.ToString(), GetDwordParam(argument, 4) }, });
                            AddParams(ref value, ParameterFlatTableEnum.PRESET_SETTING_WORK_SIZE_SCAN.ToString(), new JObject { { index.ToString(), GetDwordParam(argument, 8) }, });
                            break;
                        case (ushort)UIIDEnum.データ記憶_平面_位置処理:
                            // Only one double word, at offset 4, is read for this ID.
                            AddParams(ref value, ParameterFlatTableEnum.PRESET_SETTING_TABLE_HEIGHT.ToString(), new JObject { { index.ToString(), GetDwordParam(argument, 4) }, });
                            break;
                        case (ushort)UIIDEnum.データ記憶_自動下降:
                            AddParams(ref value, ParameterFlatTableEnum.PRESET_SETTING_TABLE_AUTO_DOWN_HEIGHT.ToString(), new JObject { { index.ToString(), GetDwordParam(argument, 4) }, });
                            break;
                        case (ushort)UIIDEnum.スキュー撤去調整:
                            // This setting is a single boolean at offset 4 rather than a double
                            // word.
                            AddParams(ref value, ParameterFlatTableEnum.PRESET_SETTING_ROTARY_MODE.ToString(), new JObject { { index.ToString(), GetBoolParam(argument, 4) }, });
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes tape-function messages by role. One operation branch is chosen by type bits in
        /// order: UI_REPORT, then REQUEST, then DIRECT. Only the first set bit counts. A separate
        /// readback or response block then adds values decoded from the payload.
        /// </summary>
        private void InterpreterFlatTableUICommand(ref JObject value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
        {
            // A null object cannot be written to, so the method returns before any branch.
            if (value is null)
                return;

            // Report messages map each getter role straight to an operation name. Apart from the
            // vacuum role, the payload is not inspected here.
            if ((type & (byte)IsUIReportEnum.UI_REPORT) != 0)
            {
                switch (role)
                {
                    case (ushort)UIRoleEnum.テープ_取得コマンド_印字エリア:
                        SetOperation(ref value, OperationFlatTableEnum.GET_WORK_POSITION_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_スキュー撤去調整:
                        SetOperation(ref value, OperationFlatTableEnum.GET_ROTARY_MODE_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_現在位置:
                        SetOperation(ref value, OperationFlatTableEnum.GET_ACTUAL_HEIGHT_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_印字原点:
                        SetOperation(ref value, OperationFlatTableEnum.GET_DEFAULT_WORK_POSITION_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_呼出印:
                        SetOperation(ref value, OperationFlatTableEnum.GET_MARKER_POSITION_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_２軸印字長さ:
                        SetOperation(ref value, OperationFlatTableEnum.GET_ACTUAL_ROTARY_WORK_LENGTH_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_最大位置:
                        SetOperation(ref value, OperationFlatTableEnum.GET_MAX_TABLE_HEIGHT_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_印字高さ:
                        SetOperation(ref value, OperationFlatTableEnum.GET_WORK_HEIGHT_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_下降開始位置:
                        SetOperation(ref value, OperationFlatTableEnum.GET_TABLE_AUTO_DOWN_HEIGHT_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_印字時確認:
                        SetOperation(ref value, OperationFlatTableEnum.GET_CONFIRM_PER_PRINT_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_完了音:
                        SetOperation(ref value, OperationFlatTableEnum.GET_PRINT_END_BEEP_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_クリアランス調整:
                        SetOperation(ref value, OperationFlatTableEnum.GET_CLEARANCE_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_テーブル吸着:
                        // At least one byte is needed, because the first byte selects which vacuum
                        // operation is reported.
                        if (1 <= size)
                        {
                            // Only selectors 0 and 1 are recognised. Any other byte, or an empty
                            // payload, sets no operation.
                            byte index = GetByteParam(argument, 0);
                            switch (index)
                            {
                                case 0:
                                    SetOperation(ref value, OperationFlatTableEnum.GET_VACUUM_POWER_COMMAND_VACUUM.ToString());
                                    break;
                                case 1:
                                    SetOperation(ref value, OperationFlatTableEnum.GET_VACUUM_POWER_COMMAND_AUTO_CONTROL.ToString());
                                    break;
                            }
                        }
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_印刷前処理:
                        SetOperation(ref value, OperationFlatTableEnum.GET_ACTION_PRE_PRINTING_COMMAND.ToString());
                        break;
                }
            }
            else
            if ((type & (byte)IsUIReportEnum.REQUEST) != 0)
            {
                switch (role)
                {
                    case (ushort)UIRoleEnum.テープ_要求コマンド_印字原点再調整_右下点セット開始:
                        // The exact one-byte payload selects among five setup steps, values 0 to
                        // 4. Any other length or value leaves the operation unset.
                        if (1 == size)
                        {
                            switch (GetByteParam(argument, 0))
                            {
                                case 0:
                                    SetOperation(ref value, OperationFlatTableEnum.REQ_CURSOR_WORK_AREA_COMMAND_RIGHT_DOWN_POINT_SETUP_START.ToString());
                                    break;
                                case 1:
                                    SetOperation(ref value, OperationFlatTableEnum.REQ_CURSOR_WORK_AREA_COMMAND_LEFT_UP_POINT_SETUP_START.ToString());
                                    break;
                                case 2:
                                    SetOperation(ref value, OperationFlatTableEnum.REQ_CURSOR_WORK_AREA_COMMAND_POINT_SETUP_END.ToString());
                                    break;
                                case 3:
                                    SetOperation(ref value, OperationFlatTableEnum.REQ_CURSOR_WORK_AREA_COMMAND_CENTER_POINT_SETUP_START.ToString());
                                    break;
                                case 4:
                                    SetOperation(ref value, OperationFlatTableEnum.REQ_CURSOR_WORK_AREA_COMMAND_CENTERBASED_LEFT_UP_POINT_SETUP_START.ToString());
                                    break;
                            }
                        }
                        break;
                    case (ushort)UIRoleEnum.テープ_要求コマンド_段差移動:
                        // The payload length alone picks the variant: 2 bytes for the plain
                        // command, 4 for the period form and 6 for the height form. Other lengths
                        // set nothing.
                        if (2 == size)
                            SetOperation(ref value, OperationFlatTableEnum.REQ_UPDOWN_TABLE_COMMAND.ToString());
                        else
                        if (4 == size)
                            SetOperation(ref value, OperationFlatTableEnum.REQ_UPDOWN_TABLE_COMMAND_PERIOD.ToString());
                        else
                        if (6 == size)
                            SetOperation(ref value, OperationFlatTableEnum.REQ_UPDOWN_TABLE_COMMAND_HEIGHT.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_要求コマンド_クリアランス調整:
                        SetOperation(ref value, OperationFlatTableEnum.REQ_TABLE_AUTO_SETUP_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_要求コマンド_印字エリア決定:
                        // A 1-byte or 9-byte payload starts with a selector, 0 or 1, for the
                        // point. A 16-byte payload has no selector and names the min/max area
                        // form.
                        if (1 == size)
                        {
                            switch (GetByteParam(argument, 0))
                            {
                                case 0:
                                    SetOperation(ref value, OperationFlatTableEnum.REQ_DECIDE_WORK_AREA_COMMAND_RIGHT_DOWN_POINT.ToString());
                                    break;
                                case 1:
                                    SetOperation(ref value, OperationFlatTableEnum.REQ_DECIDE_WORK_AREA_COMMAND_LEFT_UP_POINT.ToString());
                                    break;
                            }
                        }
                        else
                        if (9 == size)
                        {
                            switch (GetByteParam(argument, 0))
                            {
                                case 0:
                                    SetOperation(ref value, OperationFlatTableEnum.REQ_DECIDE_WORK_AREA_COMMAND_RIGHT_DOWN_POINT_AREA.ToString());
                                    break;
                                case 1:
                                    SetOperation(ref value, OperationFlatTableEnum.REQ_DECIDE_WORK_AREA_COMMAND_LEFT_UP_POINT_AREA.ToString());
                                    break;
                            }
                        }
                        else
                        if (16 == size)
                            SetOperation(ref value, OperationFlatTableEnum.REQ_DECIDE_WORK_AREA_COMMAND_MIN_MAX_POINT_AREA.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_要求コマンド_移動メニュー:
                        // Only a single-byte payload of 0 or 1 starts or ends the menu.
                        if (1 == size)
                        {
                            switch (GetByteParam(argument, 0))
                            {
                                case 0:
                                    SetOperation(ref value, OperationFlatTableEnum.REQ_TABLE_UPDOWN_MENU_COMMAND_START.ToString());
                                    break;
                                case 1:
                                    SetOperation(ref value, OperationFlatTableEnum.REQ_TABLE_UPDOWN_MENU_COMMAND_END.ToString());
                                    break;
                            }
                        }
                        break;
                    case (ushort)UIRoleEnum.テープ_要求コマンド_スキュー撤去:
                        // Like the table move above, the length decides the variant: 2 bytes for
                        // the plain rotation, 4 for the period form.
                        if (2 == size)
                            SetOperation(ref value, OperationFlatTableEnum.REQ_ROTATE_ROTARY_COMMAND.ToString());
                        else
                        if (4 == size)
                            SetOperation(ref value, OperationFlatTableEnum.REQ_ROTATE_ROTARY_COMMAND_PERIOD.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_要求コマンド_テーブル移動:
                        // This command is recognised only with a one-byte payload.
                        if (1 == size)
                            SetOperation(ref value, OperationFlatTableEnum.REQ_MOVE_TABLE_TO_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_要求コマンド_スキュー撤去テストパターン:
                        // Needs at least 8 bytes, with both double words, at offsets 0 and 4,
                        // equal to zero. Any non-zero value leaves the operation unset.
                        if (8 <= size &&
                            GetDwordParam(argument, 0) is uint asp && 0 == asp &&
                            GetDwordParam(argument, 4) is uint id && 0 == id)
                        {
                            SetOperation(ref value, OperationFlatTableEnum.REQ_ROTARY_TEST_PATTERN_COMMAND_NOZZLE_CHECK.ToString());
                        }
                        break;
                    case (ushort)UIRoleEnum.テープ_要求コマンド_印字エリアプレビュー:
                        // This role is decoded no matter how long the payload is.
                        SetOperation(ref value, OperationFlatTableEnum.REQ_PREVIEW_PRINT_AREA.ToString());
                        break;
                }
            }
            else
            if ((type & (byte)IsUIReportEnum.DIRECT) != 0)
            {
                switch (role)
                {
                    case (ushort)UIRoleEnum.テープ_設定コマンド_印字高さ:
                        SetOperation(ref value, OperationFlatTableEnum.SET_WORK_HEIGHT_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_設定コマンド_下降開始位置:
                        SetOperation(ref value, OperationFlatTableEnum.SET_TABLE_AUTO_DOWN_HEIGHT_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_設定コマンド_印字時確認:
                        SetOperation(ref value, OperationFlatTableEnum.SET_CONFIRM_PER_PRINT_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_設定コマンド_完了音:
                        SetOperation(ref value, OperationFlatTableEnum.SET_PRINT_END_BEEP_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_設定コマンド_クリアランス調整:
                        SetOperation(ref value, OperationFlatTableEnum.SET_CLEARANCE_COMMAND.ToString());
                        break;
                    case (ushort)UIRoleEnum.テープ_設定コマンド_テーブル吸着:
                        // As in the report path, the first byte selects between the two vacuum
                        // operations, and other values set nothing.
                        if (1 <= size)
                        {
                            switch (GetByteParam(argument, 0))
                            {
                                case 0:
                                    SetOperation(ref value, OperationFlatTableEnum.SET_VACUUM_POWER_COMMAND_VACUUM.ToString());
                                    break;
                                case 1:
                                    SetOperation(ref value, OperationFlatTableEnum.SET_VACUUM_POWER_COMMAND_AUTO_CONTROL.ToString());
                                    break;
                            }
                        }
                        break;
                    case (ushort)UIRoleEnum.テープ_設定コマンド_印刷前処理:
                        SetOperation(ref value, OperationFlatTableEnum.SET_ACTION_PRE_PRINTING_COMMAND.ToString());
                        break;
                }
            }

            // This runs after whichever operation branch was taken, so a response can carry both
            // an operation and values. Every case checks the exact payload length before reading,
            // and a mismatch adds nothing.
            if (type is (byte)IsUIReportEnum.READBACK ||
                (type & (byte)IsUIReportEnum.RESPONSE) != 0)
            {
                switch (role)
                {
                    // The older role value and the current one share a decoder, so both produce
                    // the same parameter names.
                    case (ushort)UIRoleEnum.テープ_取得コマンド_印字エリア_旧:
                    case (ushort)UIRoleEnum.テープ_取得コマンド_印字エリア:
                        // Eight bytes hold two double words: feed at offset 0 and scan at offset
                        // 4.
                        if (8 == size)
                        {
                            AddParams(ref value, ParameterFlatTableEnum.WORK_POSITION_FEED.ToString(), GetDwordParam(argument, 0));
                            AddParams(ref value, ParameterFlatTableEnum.WORK_POSITION_SCAN.ToString(), GetDwordParam(argument, 4));
                        }
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_スキュー撤去調整_旧:
                    case (ushort)UIRoleEnum.テープ_取得コマンド_スキュー撤去調整:
                        // A one-byte payload is read as a boolean at offset 0.
                        if (1 == size)
                            AddParams(ref value, ParameterFlatTableEnum.ROTARY_MODE.ToString(), GetBoolParam(argument, 0));
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_現在位置:
                        if (4 == size)
                            AddParams(ref value, ParameterFlatTableEnum.ACTUAL_HEIGHT.ToString(), GetDwordParam(argument, 0));
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_印字原点:
                        // Sixteen bytes hold four double words at offsets 0, 4, 8 and 12: feed and
                        // scan for the first point, then feed and scan for the second.
                        if (16 == size)
                        {
                            AddParams(ref value, ParameterFlatTableEnum.DEFAULT_WORK_POSITION_RIGHT_DOWN_POINT_FEED.ToString(), GetDwordParam(argument, 0));
                            AddParams(ref value, ParameterFlatTableEnum.DEFAULT_WORK_POSITION_RIGHT_DOWN_POINT_SCAN.ToString(), GetDwordParam(argument, 4));
                            AddParams(ref value, ParameterFlatTableEnum.DEFAULT_WORK_POSITION_LEFT_UP_POINT_FEED.ToString(), GetDwordParam(argument, 8));
                            AddParams(ref value, ParameterFlatTableEnum.DEFAULT_WORK_POSITION_LEFT_UP_POINT_SCAN.ToString(), GetDwordParam(argument, 12));
                        }
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_呼出印:
                        if (8 == size)
                        {
                            AddParams(ref value, ParameterFlatTableEnum.MARKER_POSITION_FEED.ToString(), GetDwordParam(argument, 0));
                            AddParams(ref value, ParameterFlatTableEnum.MARKER_POSITION_SCAN.ToString(), GetDwordParam(argument, 4));
                        }
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_２軸印字長さ:
                        if (4 == size)
                            AddParams(ref value, ParameterFlatTableEnum.ACTUAL_ROTARY_WORK_LENGTH.ToString(), GetDwordParam(argument, 0));
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_最大位置:
                        if (4 == size)
                            AddParams(ref value, ParameterFlatTableEnum.MAX_TABLE_HEIGHT.ToString(), GetDwordParam(argument, 0));
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_印字高さ:
                        if (4 == size)
                            AddParams(ref value, ParameterFlatTableEnum.WORK_HEIGHT.ToString(), GetDwordParam(argument, 0));
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_下降開始位置:
                        if (4 == size)
                            AddParams(ref value, ParameterFlatTableEnum.TABLE_AUTO_DOWN_HEIGHT.ToString(), GetDwordParam(argument, 0));
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_印字時確認:
                        if (1 == size)
                            AddParams(ref value, ParameterFlatTableEnum.CONFIRM_PER_PRINT.ToString(), GetBoolParam(argument, 0));
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_完了音:
                        if (1 == size)
                            AddParams(ref value, ParameterFlatTableEnum.PRINT_END_BEEP.ToString(), GetBoolParam(argument, 0));
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_クリアランス調整:
                        // A one-byte payload carries only the reset byte. A seven-byte payload
                        // adds a double word at offsets 1 to 4 and booleans at offsets 5 and 6, so
                        // reading the reset value at offset 0 gives the same result for both
                        // lengths.
                        if (1 == size)
                            AddParams(ref value, ParameterFlatTableEnum.CLEARANCE_RESET.ToString(), GetByteParam(argument, 0));
                        else
                        if (7 == size)
                        {
                            AddParams(ref value, ParameterFlatTableEnum.CLEARANCE_RESET.ToString(), GetByteParam(argument, 0));
                            AddParams(ref value, ParameterFlatTableEnum.CLEARANCE_THRESHOLD.ToString(), GetDwordParam(argument, 1));
                            AddParams(ref value, ParameterFlatTableEnum.CLEARANCE_ENABLE.ToString(), GetBoolParam(argument, 5));
                            AddParams(ref value, ParameterFlatTableEnum.CLEARANCE_KEEP_READJUST_HEIGHT.ToString(), GetBoolParam(argument, 6));
                        }
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_テーブル吸着:
                        // Two bytes are needed: an index at offset 0 and a boolean at offset 1.
                        // The value is keyed by the index in decimal, so index 1 with a true byte
                        // gives {"1": true} under the vacuum parameter.
                        if (2 == size)
                        {
                            byte index = GetByteParam(argument, 0);
                            AddParams(ref value, ParameterFlatTableEnum.VACUUM_POWER.ToString(), new JObject { { index.ToString(), GetBoolParam(argument, 1) }, });
                        }
                        break;
                    case (ushort)UIRoleEnum.テープ_取得コマンド_印刷前処理:
                        // Like the other single-flag settings, this reads a boolean at offset 0
                        // only when the payload is exactly one byte.
                        if (1 == size)
                            AddParams(ref value, ParameterFlatTableEnum.ACTION_PRE_PRINTING.ToString(), GetBoolParam(argument, 0));
                        break;
                }
            }
        }
    }
}
