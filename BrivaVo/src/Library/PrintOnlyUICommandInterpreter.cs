/*
 * Extends the shared UI packet interpreter for the print-only feature: it lets the base class
 * build the result JObject, trims the raw argument to its payload, and for function code 0x02 adds
 * an operation name and parameters. Request bits in `type` pick the operation: 0x10 for a get,
 * 0x08 for a set, and 0x80 with the sheet-position cursor role for a start or end request. A
 * `type` of 0 or the 0x40 bit marks a packet that carries values, which are decoded and added to
 * the same JObject.
 */
using Newtonsoft.Json.Linq;
using System;

namespace BrivaVo.Library
{
    /// <summary>
    /// UI通信パケット解析クラス
    /// </summary>
    public class PrintOnlyUICommandInterpreter : UICommandInterpreter
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PrintOnlyUICommandInterpreter() : base() { }

        /// <summary>
        /// UI通信パケットを解析する
        /// </summary>
        /// <param name="type">通信種別</param>
        /// <param name="func">機能種別</param>
        /// <param name="role">コマンド</param>
        /// <param name="argument">パラメータ</param>
        /// <param name="arrivalTime">到達時間</param>
        /// <returns>解析結果</returns>
        protected override JObject? InterpreterUICommand(byte type, byte func, ushort role, byte[] argument, DateTimeOffset arrivalTime)
        {
            // The base class does the common parsing; a null result stops here, so only packets
            // the base accepted get print-only keys.
            var value = base.InterpreterUICommand(type, func, role, argument, arrivalTime);
            if (null == value) { return value; }

            // 通信パケット内のデータサイズ、CRC / STXを除く
            int packetSize = argument.Length;
            // Trailing bytes are dropped to leave only the payload: 4 when type is 0, or 2 when
            // bit 0x20 is set. For example, a 6-byte argument with type 0 gives a 2-byte payload.
            if (type == 0) { packetSize -= 4; }
            else if ((type & 32) != 0) { packetSize -= 2; }

            // Copies only the payload, so the helpers below never see the trailing bytes, and
            // `size` always equals `packet.Length`.
            var packet = new byte[packetSize];
            Array.Copy(argument, 0, packet, 0, packetSize);

            // 感知清拭／アタッチメント種類取得リクエストコマンド
            if (func == 0x01) { InterpreterCommonUICommand(ref value, type, role, packet, arrivalTime, packetSize); }
            // 印刷専用機能
            else if (func == 0x02) { InterpreterPrintOnlyUICommand(ref value, type, role, packet, arrivalTime, packetSize); }

            // The same JObject is returned; for func values other than 0x01 and 0x02 it is exactly
            // what the base produced.
            return value;
        }

        /// <summary>
        /// UI通信パケットを解析する（共通エラー情報取得）
        /// </summary>
        /// <param name="value">解析結果</param>
        /// <param name="type">通信種別</param>
        /// <param name="role">コマンド</param>
        /// <param name="argument">パラメータ</param>
        /// <param name="arrivalTime">到達時間</param>
        /// <param name="size">パケットサイズ</param>
        private static void InterpreterCommonUICommand(ref JObject value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
        {
            //印刷専用機能は未定義
        }

        /// <summary>
        /// UI通信パケットを解析する（印刷専用機能）
        /// </summary>
        /// <param name="value">解析結果</param>
        /// <param name="type">通信種別</param>
        /// <param name="role">コマンド</param>
        /// <param name="argument">パラメータ</param>
        /// <param name="arrivalTime">到達時間</param>
        /// <param name="size">パケットサイズ</param>
        private static void InterpreterPrintOnlyUICommand(ref JObject? value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
        {
            // Guards the nullable ref, since the helpers below need a result object to write into.
            if (null == value) { return; }

            // 取得リクエスト
            if (0 != (type & 0x10))
            {
                // Get requests map the role straight to a GET_* operation without checking the
                // payload length. Because of the else-if, the cursor request below is only checked
                // when bit 0x10 is clear.
                switch (role)
                {
                    case (ushort)CommandPrintOnlyEnum.OPAQUE_SHEET:
                        SetOperation(ref value, OperationPrintOnlyEnum.GET_OPAQUE_SHEET_COMMAND.ToString());
                        break;
                    case (ushort)CommandPrintOnlyEnum.SHEET_POSITION:
                        SetOperation(ref value, OperationPrintOnlyEnum.GET_SHEET_POSITION_COMMAND.ToString());
                        break;
                    case (ushort)CommandPrintOnlyEnum.SHEET_SIDE_SPACE:
                        SetOperation(ref value, OperationPrintOnlyEnum.GET_SHEET_SIDE_SPACE_COMMAND.ToString());
                        break;
                    case (ushort)CommandPrintOnlyEnum.SHEET_WIDTH:
                        SetOperation(ref value, OperationPrintOnlyEnum.GET_SHEET_WIDTH_COMMAND.ToString());
                        break;

                    default:
                        // 定義外のｺﾏﾝﾄﾞは無視
                        break;
                }
            }
            //現在位置要求ｺﾏﾝﾄﾞ
            else if ((0x80 == (type & 0x80)) && ((ushort)CommandMaintenanceEnum.CURSOR_SHEETPOS == role))
            {
                // A cursor request needs exactly one payload byte: 0x00 gives START, 0x01 gives
                // END, and any other value or length sets no operation.
                if (0x01 == size)
                {
                    switch (GetByteParam(argument, 0))
                    {
                        case 0x00:
                            SetOperation(ref value, OperationPrintOnlyEnum.REQ_CURSOR_SHEETPOS_COMMAND_START.ToString());
                            break;
                        case 0x01:
                            SetOperation(ref value, OperationPrintOnlyEnum.REQ_CURSOR_SHEETPOS_COMMAND_END.ToString());
                            break;
                        default:
                            // 定義外のｺﾏﾝﾄﾞは無視
                            break;
                    }
                }
            }
            // 設定要求
            if (0 != (type & 0x08))
            {
                // The set check is a separate `if`, not an else-if, so a type with both 0x10 and
                // 0x08 set calls SetOperation once for each branch.
                switch (role)
                {
                    case (ushort)CommandPrintOnlyEnum.OPAQUE_SHEET:
                        SetOperation(ref value, OperationPrintOnlyEnum.SET_OPAQUE_SHEET_COMMAND.ToString());
                        break;
                    case (ushort)CommandPrintOnlyEnum.SHEET_POSITION:
                        // Sheet position has two set forms chosen by payload length: 0 bytes gives
                        // the ACTUAL operation, 4 or more gives SPECIFID, and 1 to 3 bytes sets
                        // nothing.
                        if (0 == size)
                        {
                            SetOperation(ref value, OperationPrintOnlyEnum.SET_SHEET_POSITION_COMMAND_ACTUAL.ToString());
                        }
                        if (size >= 4)
                        {
                            SetOperation(ref value, OperationPrintOnlyEnum.SET_SHEET_POSITION_COMMAND_SPECIFID.ToString());
                        }
                        break;
                    case (ushort)CommandPrintOnlyEnum.SHEET_SIDE_SPACE:
                        SetOperation(ref value, OperationPrintOnlyEnum.SET_SHEET_SIDE_SPACE_COMMAND.ToString());
                        break;
                    case (ushort)CommandPrintOnlyEnum.SHEET_WIDTH:
                        SetOperation(ref value, OperationPrintOnlyEnum.SET_SHEET_WIDTH_COMMAND.ToString());
                        break;

                    default:
                        // 定義外のｺﾏﾝﾄﾞは無視
                        break;
                }
            }

            // パラメータ
            if ((type == 0x00) || ((type & 0x40) == 0x40))
            {
                // Parameter decoding can run on the same packet as a get or set branch. For
                // example, type 0x48 sets a SET_* operation and also adds the decoded value.
                switch (role)
                {
                    case (ushort)CommandPrintOnlyEnum.OPAQUE_SHEET:
                        if (size == 1)
                        {
                            // The opaque-sheet flag is read only when the payload is exactly one
                            // byte long.
                            AddParams(ref value, ParameterPrintOnlyEnum.OPAQUE_SHEET.ToString(), GetBoolParam(argument, 0));
                        }
                        break;
                    case (ushort)CommandPrintOnlyEnum.SHEET_POSITION:
                        if (size == 4)
                        {
                            // Each 4-byte value is read as a dword at offset 0 and cast to Int32,
                            // so the JSON value is signed. Any other length adds no parameter.
                            AddParams(ref value, ParameterPrintOnlyEnum.SHEET_POSITION.ToString(), (Int32)GetDwordParam(argument, 0));
                        }
                        break;
                    case (ushort)CommandPrintOnlyEnum.SHEET_SIDE_SPACE:
                        if (size == 4)
                        {
                            AddParams(ref value, ParameterPrintOnlyEnum.SHEET_SIDE_SPACE.ToString(), (Int32)GetDwordParam(argument, 0));
                        }
                        break;
                    case (ushort)CommandPrintOnlyEnum.SHEET_WIDTH:
                        if (size == 4)
                        {
                            AddParams(ref value, ParameterPrintOnlyEnum.SHEET_WIDTH.ToString(), (Int32)GetDwordParam(argument, 0));
                        }
                        break;
                    default:
                        // 定義外のｺﾏﾝﾄﾞは無視
                        break;
                }
            }
        }
    }
}
