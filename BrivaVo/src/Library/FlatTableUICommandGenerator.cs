/*
 * Converts a UI operation name plus JSON arguments into a socket command for a flat table device.
 * GenerateUICommand first rewrites preset names that end in four hex digits into their _ID enum
 * name, moving the digits into argument as "id". It then lets the base class build the command. If
 * the name parses as an OperationFlatTableEnum value, it fills command.data with MakePacket and
 * appends parameters with the Add*Param helpers. IsSupportedOperationUICommand runs the same
 * rewrite, so both spellings of a preset name count as supported. The TranslateString table is the
 * only state; it is built once per instance and only read afterwards.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using BrivaVo.Common.Utility;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BrivaVo.Library
{
    /// <summary>
    /// フラットテーブル用の操作Generator
    /// </summary>
    public class FlatTableUICommandGenerator : UICommandGenerator
    {
        #region Public
        #endregion

        #region Private

        /// <summary>
        /// Override:UIコマンド生成
        /// </summary>
        /// <param name="operationString">操作用文字列</param>
        /// <param name="argument">引数</param>
        /// <returns>ソケット通信用データ</returns>
        protected override SocketCommand GenerateUICommand(string operationString, JObject argument)
        {
            // 指定された操作用文字列と実際の文字列を変換する
            TranslateOperationString(ref operationString, ref argument);

            // The base result is returned unchanged in two cases: when the name is not a flat
            // table operation, and when a case breaks early on a missing argument. On those paths
            // the caller gets whatever base.GenerateUICommand put in command.data. command.data is
            // passed by ref to every helper below, so the helpers may replace the array as well as
            // fill it.
            SocketCommand command = base.GenerateUICommand(operationString, argument);

            OperationFlatTableEnum operation;

            // Enum.TryParse is case-sensitive here and also accepts integer text. A name such as
            // "3" therefore selects the case whose enum value is 3, or the default branch if no
            // case has that value.
            if (Enum.TryParse<OperationFlatTableEnum>(operationString, out operation))
            {
                // The first MakePacket argument splits the cases into groups: GET_ cases pass
                // 0x0010, REQ_ cases pass 0x0080 and SET_ cases pass 0x0008. A get and its
                // matching set use the same third argument. For example, 0x400 appears in both
                // GET_WORK_HEIGHT_COMMAND and SET_WORK_HEIGHT_COMMAND.
                switch (operation)
                {
                    // WORK_POSITION を取得
                    case OperationFlatTableEnum.GET_WORK_POSITION_COMMAND:
                        {
                            // Plain GET cases read no argument and append no parameters, so the
                            // packet is only what MakePacket writes.
                            MakePacket(ref command.data, 0x0010, 8, 0x100);
                        }
                        break;
                    // ROTARY_MODE を取得
                    case OperationFlatTableEnum.GET_ROTARY_MODE_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x102);
                        }
                        break;
                    // ACTUAL_HEIGHT 現在の昇降テーブルの高さを取得する
                    case OperationFlatTableEnum.GET_ACTUAL_HEIGHT_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x200);
                        }
                        break;
                    // DEFAULT_WORK_POSITION を取得
                    case OperationFlatTableEnum.GET_DEFAULT_WORK_POSITION_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x0201);
                        }
                        break;
                    // MARKER_POSITION を取得
                    case OperationFlatTableEnum.GET_MARKER_POSITION_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x0202);
                        }
                        break;
                    // ACTUAL_ROTARY_WORK_LENGTH を取得
                    case OperationFlatTableEnum.GET_ACTUAL_ROTARY_WORK_LENGTH_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x0203);
                        }
                        break;
                    // MAX_TABLE_HEIGHT 最大の高さを取得
                    case OperationFlatTableEnum.GET_MAX_TABLE_HEIGHT_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x204);
                        }
                        break;
                    // WORK_HEIGHT を取得
                    case OperationFlatTableEnum.GET_WORK_HEIGHT_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x400);
                        }
                        break;
                    // AUTO_DOWN_HEIGHT を取得
                    case OperationFlatTableEnum.GET_TABLE_AUTO_DOWN_HEIGHT_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x0401);
                        }
                        break;
                    // CONFIRM_PER_PRINT 印刷終了ごとの確認画面表示有効無効状態値を取得
                    case OperationFlatTableEnum.GET_CONFIRM_PER_PRINT_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x0402);
                        }
                        break;
                    // PRINT_END_BEEP 印刷終了ビープ音有効無効状態値を取得
                    case OperationFlatTableEnum.GET_PRINT_END_BEEP_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x0403);
                        }
                        break;
                    // CLEARANCE 設定値を取得
                    case OperationFlatTableEnum.GET_CLEARANCE_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x0404);
                        }
                        break;
                    // 吸引力取得、吸引力
                    case OperationFlatTableEnum.GET_VACUUM_POWER_COMMAND_VACUUM:
                        {
                            // Both vacuum-power gets use 0x0405 and differ only in the byte after
                            // it: 0x00 for vacuum power, 0x01 for automatic control. The matching
                            // SET cases use the same two bytes before their bool.
                            MakePacket(ref command.data, 0x0010, 8, 0x0405); AddByteParam(ref command.data, 0x00);
                        }
                        break;
                    // 吸引力取得、自動制御
                    case OperationFlatTableEnum.GET_VACUUM_POWER_COMMAND_AUTO_CONTROL:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x0405); AddByteParam(ref command.data, 0x01);
                        }
                        break;
                    // 印刷前動作設定を取得
                    case OperationFlatTableEnum.GET_ACTION_PRE_PRINTING_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0010, 8, 0x0406);
                        }
                        break;
                    // 印刷エリア 右下の点の設定開始
                    case OperationFlatTableEnum.REQ_CURSOR_WORK_AREA_COMMAND_RIGHT_DOWN_POINT_SETUP_START:
                        {
                            // The five cursor work-area requests all use 0x300 and send one byte
                            // from 0x00 to 0x04. 0x00 is right-down, 0x01 left-up, 0x02 end, 0x03
                            // center and 0x04 center-based left-up.
                            MakePacket(ref command.data, 0x0080, 8, 0x300); AddByteParam(ref command.data, 0x00);
                        }
                        break;
                    // 印刷エリア 左上の点の設定開始
                    case OperationFlatTableEnum.REQ_CURSOR_WORK_AREA_COMMAND_LEFT_UP_POINT_SETUP_START:
                        {
                            MakePacket(ref command.data, 0x0080, 8, 0x300); AddByteParam(ref command.data, 0x01);
                        }
                        break;
                    // 印刷エリア 設定終了
                    case OperationFlatTableEnum.REQ_CURSOR_WORK_AREA_COMMAND_POINT_SETUP_END:
                        {
                            MakePacket(ref command.data, 0x0080, 8, 0x300); AddByteParam(ref command.data, 0x02);
                        }
                        break;
                    // 印刷エリア 中心の点の設定開始
                    case OperationFlatTableEnum.REQ_CURSOR_WORK_AREA_COMMAND_CENTER_POINT_SETUP_START:
                        {
                            MakePacket(ref command.data, 0x0080, 8, 0x300); AddByteParam(ref command.data, 0x03);
                        }
                        break;
                    // 印刷エリア 中心基準の左上の点の設定開始
                    case OperationFlatTableEnum.REQ_CURSOR_WORK_AREA_COMMAND_CENTERBASED_LEFT_UP_POINT_SETUP_START:
                        {
                            MakePacket(ref command.data, 0x0080, 8, 0x300); AddByteParam(ref command.data, 0x04);
                        }
                        break;
                    // 昇降テーブル制御
                    case OperationFlatTableEnum.REQ_UPDOWN_TABLE_COMMAND:
                        {
                            // argument must be non-null here, because indexing a null reference
                            // throws. If "value" is absent or is not an object, the as cast yields
                            // null. The case then breaks and leaves the base command as it was.
                            var value = argument["value"] as JObject;
                            if (value is null) break;

                            // Both fields are read as nullable bytes. The null check below treats
                            // a null result as missing input and then builds no packet at all.
                            var mode = JsonParser.ToObject<byte?>(value["mode"]);
                            var fast = JsonParser.ToObject<byte?>(value["fast"]);

                            if (mode == null || fast == null) break;

                            // The three up-down variants all use 0x301 and share the leading mode
                            // and fast bytes. They differ only in what follows: nothing, a 16-bit
                            // period, or a 32-bit height. Only the parameter length distinguishes
                            // them in command.data.
                            MakePacket(ref command.data, 0x0080, 8, 0x301);
                            // The casts unwrap the nullable values, which the null check above
                            // guarantees are set.
                            AddByteParam(ref command.data, (byte)mode);
                            AddByteParam(ref command.data, (byte)fast);
                        }
                        break;
                    // 昇降テーブル制御 待ち時間指定
                    case OperationFlatTableEnum.REQ_UPDOWN_TABLE_COMMAND_PERIOD:
                        {
                            var value = argument["value"] as JObject;
                            if (value is null) break;

                            var mode = JsonParser.ToObject<byte?>(value["mode"]);
                            var fast = JsonParser.ToObject<byte?>(value["fast"]);
                            var period = JsonParser.ToObject<ushort?>(value["period"]);

                            // All three values are required. If period is missing, the case stops
                            // before MakePacket rather than sending a 0x301 packet without it.
                            if (mode == null || fast == null || period == null) break;

                            MakePacket(ref command.data, 0x0080, 8, 0x301);
                            AddByteParam(ref command.data, (byte)mode);
                            AddByteParam(ref command.data, (byte)fast);
                            // period is written as a word here, and height as a dword in the next
                            // case, matching the ushort? and uint? types they are read as.
                            AddWordParam(ref command.data, (ushort)period);
                        }
                        break;
                    // 昇降テーブル制御 高さ制御
                    case OperationFlatTableEnum.REQ_UPDOWN_TABLE_COMMAND_HEIGHT:
                        {
                            var value = argument["value"] as JObject;
                            if (value is null) break;

                            var mode = JsonParser.ToObject<byte?>(value["mode"]);
                            var fast = JsonParser.ToObject<byte?>(value["fast"]);
                            var height = JsonParser.ToObject<uint?>(value["height"]);

                            // As in the other variants, a missing height stops the case before any
                            // packet is built.
                            if (mode == null || fast == null || height == null) break;

                            MakePacket(ref command.data, 0x0080, 8, 0x301);
                            AddByteParam(ref command.data, (byte)mode);
                            AddByteParam(ref command.data, (byte)fast);
                            AddDwordParam(ref command.data, (uint)height);
                        }
                        break;
                    // テーブル自動設定
                    case OperationFlatTableEnum.REQ_TABLE_AUTO_SETUP_COMMAND:
                        {
                            MakePacket(ref command.data, 0x0080, 8, 0x302);
                        }
                        break;
                    // 印刷エリアの指定 右下の点
                    case OperationFlatTableEnum.REQ_DECIDE_WORK_AREA_COMMAND_RIGHT_DOWN_POINT:
                        {
                            // The two plain decide-work-area requests use 0x303 with one byte:
                            // 0x00 for right-down, 0x01 for left-up. The coordinate variants below
                            // reuse the same bytes and add coordinates.
                            MakePacket(ref command.data, 0x0080, 8, 0x303); AddByteParam(ref command.data, 0x00);
                        }
                        break;
                    // 印刷エリアの指定 左上の点
                    case OperationFlatTableEnum.REQ_DECIDE_WORK_AREA_COMMAND_LEFT_UP_POINT:
                        {
                            MakePacket(ref command.data, 0x0080, 8, 0x303); AddByteParam(ref command.data, 0x01);
                        }
                        break;
                    // 印刷エリア指定 右下 座標
                    case OperationFlatTableEnum.REQ_DECIDE_WORK_AREA_COMMAND_RIGHT_DOWN_POINT_AREA:
                        {
                            var value = argument["value"] as JObject;
                            if (value is null) break;

                            var feed = JsonParser.ToObject<uint?>(value["feed"]);
                            var scan = JsonParser.ToObject<uint?>(value["scan"]);
                            // feed and scan are both required. Without either one, nothing is
                            // appended and the base command stands.
                            if (feed == null || scan == null) break;
                            // The packet is 0x303 and byte 0x00, then feed and scan as 32-bit
                            // values. For example, feed 1000 and scan 2000 append 0x00, then 1000,
                            // then 2000.
                            MakePacket(ref command.data, 0x0080, 8, 0x303);
                            AddByteParam(ref command.data, 0x00);
                            AddDwordParam(ref command.data, (uint)feed);
                            AddDwordParam(ref command.data, (uint)scan);
                        }
                        break;
                    // 印刷エリア指定 左上 座標
                    case OperationFlatTableEnum.REQ_DECIDE_WORK_AREA_COMMAND_LEFT_UP_POINT_AREA:
                        {
                            var value = argument["value"] as JObject;
                            if (value is null) break;

                            var feed = JsonParser.ToObject<uint?>(value["feed"]);
                            var scan = JsonParser.ToObject<uint?>(value["scan"]);
                            if (feed == null || scan == null) break;
                            // Same layout as the right-down form, but the leading byte is 0x01.
                            MakePacket(ref command.data, 0x0080, 8, 0x303);
                            AddByteParam(ref command.data, 0x01);
                            AddDwordParam(ref command.data, (uint)feed);
                            AddDwordParam(ref command.data, (uint)scan);
                        }
                        break;
                    // 印刷エリア指定 最小最大 座標
                    case OperationFlatTableEnum.REQ_DECIDE_WORK_AREA_COMMAND_MIN_MAX_POINT_AREA:
                        {
                            var value = argument["value"] as JObject;
                            if (value is null) break;

                            var min_feed = JsonParser.ToObject<uint?>(value["min_feed"]);
                            var min_scan = JsonParser.ToObject<uint?>(value["min_scan"]);
                            var max_feed = JsonParser.ToObject<uint?>(value["max_feed"]);
                            var max_scan = JsonParser.ToObject<uint?>(value["max_scan"]);

                            // All four bounds are required; a single missing one skips the packet.
                            if (min_feed == null || min_scan == null || max_feed == null || max_scan == null) break;
                            // The min/max form sends no leading byte. The four dwords follow
                            // MakePacket directly in the order min_feed, min_scan, max_feed,
                            // max_scan. Its parameters therefore start with min_feed, where the
                            // other 0x303 forms start with 0x00 or 0x01.
                            MakePacket(ref command.data, 0x0080, 8, 0x303);
                            AddDwordParam(ref command.data, (uint)min_feed);
                            AddDwordParam(ref command.data, (uint)min_scan);
                            AddDwordParam(ref command.data, (uint)max_feed);
                            AddDwordParam(ref command.data, (uint)max_scan);
                        }
                        break;
                    // 昇降テーブルの高さ調整メニュー起動 調整開始
                    case OperationFlatTableEnum.REQ_TABLE_UPDOWN_MENU_COMMAND_START:
                        {
                            // The height-adjust menu uses 0x304, with 0x00 to start and 0x01 to
                            // end.
                            MakePacket(ref command.data, 0x0080, 8, 0x304); AddByteParam(ref command.data, 0x00);
                        }
                        break;
                    // 昇降テーブルの高さ調整メニュー起動 調整終了
                    case OperationFlatTableEnum.REQ_TABLE_UPDOWN_MENU_COMMAND_END:
                        {
                            MakePacket(ref command.data, 0x0080, 8, 0x304); AddByteParam(ref command.data, 0x01);
                        }
                        break;
                    // ロータリ回転制御
                    case OperationFlatTableEnum.REQ_ROTATE_ROTARY_COMMAND:
                        {
                            // Rotary rotation mirrors the up-down control on 0x305: a dir byte and
                            // a fast byte, plus a word period in the variant below.
                            var value = argument["value"] as JObject;
                            if (value is null) break;

                            var dir = JsonParser.ToObject<byte?>(value["dir"]);
                            var fast = JsonParser.ToObject<byte?>(value["fast"]);
                            if (dir == null || fast == null) break;

                            MakePacket(ref command.data, 0x0080, 8, 0x305);
                            AddByteParam(ref command.data, (byte)dir);
                            AddByteParam(ref command.data, (byte)fast);
                        }
                        break;
                    // ロータリ回転制御 待ち時間指定
                    case OperationFlatTableEnum.REQ_ROTATE_ROTARY_COMMAND_PERIOD:
                        {
                            var value = argument["value"] as JObject;
                            if (value is null) break;

                            var dir = JsonParser.ToObject<byte?>(value["dir"]);
                            var fast = JsonParser.ToObject<byte?>(value["fast"]);
                            var period = JsonParser.ToObject<ushort?>(value["period"]);

                            // dir, fast and period are all required before anything is appended.
                            if (dir == null || fast == null || period == null) break;

                            MakePacket(ref command.data, 0x0080, 8, 0x305);
                            AddByteParam(ref command.data, (byte)dir);
                            AddByteParam(ref command.data, (byte)fast);
                            AddWordParam(ref command.data, (ushort)period);
                        }
                        break;
                    // 作業テーブルを指定位置へ移動
                    case OperationFlatTableEnum.REQ_MOVE_TABLE_TO_COMMAND:
                        {
                            // Here "value" is the id itself rather than an object. It is read as a
                            // nullable byte and sent as the single parameter of 0x306.
                            var id = JsonParser.ToObject<byte?>(argument["value"]);
                            if (id == null) break;
                            MakePacket(ref command.data, 0x0080, 8, 0x306);
                            AddByteParam(ref command.data, (byte)id);
                        }
                        break;
                    // ロータリ試し打ち テストパターンの印刷
                    case OperationFlatTableEnum.REQ_ROTARY_TEST_PATTERN_COMMAND_NOZZLE_CHECK:
                        {
                            // The nozzle-check test pattern reads no argument. It always appends
                            // two zero dwords after 0x0308.
                            MakePacket(ref command.data, 0x0080, 8, 0x0308); AddDwordParam(ref command.data, 0); AddDwordParam(ref command.data, 0);
                        }
                        break;
                    // 印刷範囲のプレビュー
                    case OperationFlatTableEnum.REQ_PREVIEW_PRINT_AREA:
                        {
                            // The print-area preview carries no parameters.
                            MakePacket(ref command.data, 0x0080, 8, 0x309);
                        }
                        break;
                    // WORK_HEIGHT を設定
                    case OperationFlatTableEnum.SET_WORK_HEIGHT_COMMAND:
                        {
                            // SET cases read "value" as a scalar, not an object. A null result
                            // skips the packet, and otherwise the value follows MakePacket as a
                            // dword.
                            var value = JsonParser.ToObject<uint?>(argument["value"]);
                            if (value == null) break;
                            MakePacket(ref command.data, 0x0008, 8, 0x400);
                            AddDwordParam(ref command.data, (uint)value);
                        }
                        break;
                    // AUTO_DOWN_HEIGHT を設定
                    case OperationFlatTableEnum.SET_TABLE_AUTO_DOWN_HEIGHT_COMMAND:
                        {
                            var value = JsonParser.ToObject<uint?>(argument["value"]);
                            if (value == null) break;

                            // AUTO_DOWN_HEIGHT is set the same way as WORK_HEIGHT, with one dword
                            // after 0x0401.
                            MakePacket(ref command.data, 0x0008, 8, 0x0401);
                            AddDwordParam(ref command.data, (uint)value);
                        }
                        break;
                    // CONFIRM_PER_PRINT 印刷終了ごとの確認画面表示有効無効状態値を設定
                    case OperationFlatTableEnum.SET_CONFIRM_PER_PRINT_COMMAND:
                        {
                            // On/off settings are read as nullable bools and written with
                            // AddBoolParam.
                            var value = JsonParser.ToObject<bool?>(argument["value"]);
                            if (value == null) break;

                            MakePacket(ref command.data, 0x0008, 8, 0x0402);
                            AddBoolParam(ref command.data, (bool)value);
                        }
                        break;
                    // PRINT_END_BEEP 印刷終了ビープ音有効無効状態値を設定
                    case OperationFlatTableEnum.SET_PRINT_END_BEEP_COMMAND:
                        {
                            var value = JsonParser.ToObject<bool?>(argument["value"]);
                            if (value == null) break;
                            MakePacket(ref command.data, 0x0008, 8, 0x0403);
                            AddBoolParam(ref command.data, (bool)value);
                        }
                        break;
                    // CLEARANCE 種別、閾値、有効無効状態値を設定
                    case OperationFlatTableEnum.SET_CLEARANCE_COMMAND:
                        {
                            var value = argument["value"] as JObject;
                            if (value is null) break;

                            // Four fields are read, but only type is required before the packet is
                            // started.
                            var type = JsonParser.ToObject<byte?>(value["type"]);
                            var threshold = JsonParser.ToObject<uint?>(value["threshold"]);
                            var enable = JsonParser.ToObject<bool?>(value["enable"]);
                            var kp = JsonParser.ToObject<bool?>(value["kp"]);
                            // A missing type leaves the base command untouched.
                            if (type == null) break;

                            MakePacket(ref command.data, 0x0008, 8, 0x0404);
                            AddByteParam(ref command.data, (byte)type);

                            // If threshold, enable or kp is missing, the case stops here and
                            // command.data holds the packet with only the type byte. When all are
                            // present, the order is type byte, threshold dword, enable, kp.
                            if (threshold == null || enable == null || kp == null) break;
                            AddDwordParam(ref command.data, (uint)threshold);
                            AddBoolParam(ref command.data, (bool)enable);
                            AddBoolParam(ref command.data, (bool)kp);
                        }
                        break;
                    // 吸引力設定、吸引力
                    case OperationFlatTableEnum.SET_VACUUM_POWER_COMMAND_VACUUM:
                        {
                            var value = JsonParser.ToObject<bool?>(argument["value"]);
                            if (value == null) break;
                            // The 0x00 byte selects vacuum power, the same as in the matching get,
                            // and the bool follows it.
                            MakePacket(ref command.data, 0x0008, 8, 0x0405); AddByteParam(ref command.data, 0x00);
                            AddBoolParam(ref command.data, (bool)value);
                        }
                        break;
                    // 吸引力設定、自動制御
                    case OperationFlatTableEnum.SET_VACUUM_POWER_COMMAND_AUTO_CONTROL:
                        {
                            var value = JsonParser.ToObject<bool?>(argument["value"]);
                            if (value == null) break;
                            // The 0x01 byte selects automatic control, the same as in the matching
                            // get.
                            MakePacket(ref command.data, 0x0008, 8, 0x0405); AddByteParam(ref command.data, 0x01);
                            AddBoolParam(ref command.data, (bool)value);
                        }
                        break;
                    // 印刷前動作設定
                    case OperationFlatTableEnum.SET_ACTION_PRE_PRINTING_COMMAND:
                        {
                            var value = JsonParser.ToObject<bool?>(argument["value"]);
                            if (value == null) break;
                            // Pre-printing action is a single bool after 0x0406.
                            MakePacket(ref command.data, 0x0008, 8, 0x0406);
                            AddBoolParam(ref command.data, (bool)value);
                        }
                        break;
                    // プリセット：印刷物理位置設定取得
                    case OperationFlatTableEnum.GET_PRESET_SETTING_WORK_POSITION_ID:
                        {
                            // id comes from argument["id"], which TranslateOperationString adds
                            // when the operation name ended in four hex digits. A caller that
                            // passes the _ID name directly must supply "id" itself. For example,
                            // GET_PRESET_SETTING_WORK_POSITION_00A1 gives id 0xA1 = 161, so the
                            // packet gets 161 as a word and then 0x0800.
                            var id = JsonParser.ToObject<ushort?>(argument["id"]);
                            if (id == null) break;
                            // The preset gets pass 0x01 as the second MakePacket argument, where
                            // every other case passes 8. All of them use 0x0409. The trailing word
                            // differs per case: 0x0800 work position, 0x0801 work size, 0x0802
                            // table height, 0x0803 auto down height, 0x0804 rotary mode.
                            MakePacket(ref command.data, 0x0010, 0x01, 0x0409);
                            AddWordParam(ref command.data, (ushort)id);
                            AddWordParam(ref command.data, 0x0800);
                        }
                        break;
                    // プリセット：印刷サイズ設定取得
                    case OperationFlatTableEnum.GET_PRESET_SETTING_WORK_SIZE_ID:
                        {
                            var id = JsonParser.ToObject<ushort?>(argument["id"]);
                            if (id == null) break;
                            MakePacket(ref command.data, 0x0010, 0x01, 0x0409);
                            AddWordParam(ref command.data, (ushort)id);
                            AddWordParam(ref command.data, 0x0801);
                        }
                        break;
                    // プリセット：テーブル設置部から作業テーブルまでの距離設定取得
                    case OperationFlatTableEnum.GET_PRESET_SETTING_TABLE_HEIGHT_ID:
                        {
                            var id = JsonParser.ToObject<ushort?>(argument["id"]);
                            if (id == null) break;

                            // Same layout as the other preset gets; only the trailing word 0x0802
                            // differs.
                            MakePacket(ref command.data, 0x0010, 0x01, 0x0409);
                            AddWordParam(ref command.data, (ushort)id);
                            AddWordParam(ref command.data, 0x0802);
                        }
                        break;
                    // プリセット：AUTO_DOWN_HEIGHT 設定取得
                    case OperationFlatTableEnum.GET_PRESET_SETTING_TABLE_AUTO_DOWN_HEIGHT_ID:
                        {
                            var id = JsonParser.ToObject<ushort?>(argument["id"]);
                            if (id == null) break;

                            // Trailing word 0x0803 marks the auto-down-height preset.
                            MakePacket(ref command.data, 0x0010, 0x01, 0x0409);
                            AddWordParam(ref command.data, (ushort)id);
                            AddWordParam(ref command.data, 0x0803);
                        }
                        break;
                    // プリセット：ロータリー印刷モード設定取得
                    case OperationFlatTableEnum.GET_PRESET_SETTING_ROTARY_MODE_ID:
                        {
                            var id = JsonParser.ToObject<ushort?>(argument["id"]);
                            if (id == null) break;

                            // Trailing word 0x0804 marks the rotary-mode preset.
                            MakePacket(ref command.data, 0x0010, 0x01, 0x0409);
                            AddWordParam(ref command.data, (ushort)id);
                            AddWordParam(ref command.data, 0x0804);
                        }
                        break;

                    // Enum values without a case of their own end here and keep the base command.
                    default: { } break;
                }
            }

            // Every path returns the same command object, whether or not a flat table packet was
            // written into it.
            return command;
        }

        /// <summary>
        /// UIコマンドに変換する対象とのキー有無チェック
        /// </summary>
        /// <param name="key">検索対象キー</param>
        /// <returns>
        /// 有り（変換対象のキー）：true
        /// 無し（対象外のキー）：false
        /// </returns>
        protected override bool IsSupportedOperationUICommand(string key)
        {
            // 指定された操作用文字列と実際の文字列を変換する
            var argument = new JObject();
            // A fresh JObject receives any id the rewrite adds. The check therefore never touches
            // a caller's argument and never meets an existing "id". Both
            // GET_PRESET_SETTING_WORK_POSITION_00A1 and GET_PRESET_SETTING_WORK_POSITION_ID pass
            // this step as valid names.
            TranslateOperationString(ref key, ref argument);
            OperationFlatTableEnum operation;
            // Any string that parses counts as supported, including integer text, even when no
            // case in GenerateUICommand builds a packet for it.
            if (Enum.TryParse<OperationFlatTableEnum>(key, out operation))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Private --------------------------------------------------------
        /// <summary>
        /// 文字列変換Table定義
        /// Keyは操作用文字列
        /// Valueは比較文字列
        /// 操作用文字列_IDの場合はKeyは操作用文字列_([a-fA-F0-9]{4})、Valueは操作用文字列
        /// </summary>
        private readonly List<KeyValuePair<string, string>> TranslateString =
            new List<KeyValuePair<string, string>>()
            {
                { new KeyValuePair<string, string>(Regex.Replace($"^{OperationFlatTableEnum.GET_PRESET_SETTING_WORK_POSITION_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationFlatTableEnum.GET_PRESET_SETTING_WORK_POSITION_ID}")},
                { new KeyValuePair<string, string>(Regex.Replace($"^{OperationFlatTableEnum.GET_PRESET_SETTING_WORK_SIZE_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationFlatTableEnum.GET_PRESET_SETTING_WORK_SIZE_ID}")},
                { new KeyValuePair<string, string>(Regex.Replace($"^{OperationFlatTableEnum.GET_PRESET_SETTING_TABLE_HEIGHT_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationFlatTableEnum.GET_PRESET_SETTING_TABLE_HEIGHT_ID}")},
                { new KeyValuePair<string, string>(Regex.Replace($"^{OperationFlatTableEnum.GET_PRESET_SETTING_TABLE_AUTO_DOWN_HEIGHT_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationFlatTableEnum.GET_PRESET_SETTING_TABLE_AUTO_DOWN_HEIGHT_ID}")},
                { new KeyValuePair<string, string>(Regex.Replace($"^{OperationFlatTableEnum.GET_PRESET_SETTING_ROTARY_MODE_ID}", "_ID$", "_(?<id>[a-fA-F0-9]{4})$"), $"{OperationFlatTableEnum.GET_PRESET_SETTING_ROTARY_MODE_ID}")},
            };

        /// <summary>
        /// 指定された文字列を実際の文字列に変換する
        /// </summary>
        /// <param name="key">操作用文字列</param>
        /// <param name="argument">引数</param>
        private void TranslateOperationString(ref string key, ref JObject argument)
        {
            // Each TranslateString key is the enum name with its trailing _ID replaced by a named
            // hex group and anchored at both ends. For example, GET_PRESET_SETTING_ROTARY_MODE_ID
            // becomes the pattern ^GET_PRESET_SETTING_ROTARY_MODE_(?<id>[a-fA-F0-9]{4})$. Exactly
            // four hex digits must follow. A name already ending in _ID does not match, so it
            // passes through unchanged.
            foreach (var entry in TranslateString)
            {
                var match = Regex.Match(key, entry.Key);
                if (match.Success)
                {
                    // key is a ref parameter, so the caller's variable now holds the _ID enum name
                    // that Enum.TryParse expects.
                    key = entry.Value;
                    // Group 0 is the whole match, so the loop starts at 1. Each pattern has only
                    // the named group id, so one property is added.
                    for (int i = 1; i < match.Groups.Count; i++)
                    {
                        // The hex text is parsed as a uint, for example "00A1" to 161 and "FFFF"
                        // to 65535. Four digits always fit the ushort that GenerateUICommand reads
                        // back. JObject.Add throws if argument already has an "id" property, and a
                        // null argument throws here too.
                        argument.Add(match.Groups[i].Name, uint.Parse(match.Groups[i].Value, System.Globalization.NumberStyles.HexNumber));
                    }
                    // The loop stops at the first matching entry, so at most one id is ever added
                    // per call.
                    break;
                }
            }
        }

        #endregion

    }
}
