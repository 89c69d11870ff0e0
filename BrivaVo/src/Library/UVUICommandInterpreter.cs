/*
 * Extends the base UI interpreter for UV lamp replies. After the base result is built, a trailing
 * block whose size depends on type is trimmed from the argument. Function 4 messages with role
 * 0x0500 are then decoded: some types set an operation name that encodes lamp and segment in hex,
 * matching the names UVUICommandGenerator accepts. Data-carrying types add the lamp's lighting
 * time under lamp and segment keys. Function 1 goes to a handler that adds nothing.
 */
using Newtonsoft.Json.Linq;
using BrivaVo.Common;
using System;
using System.Text.RegularExpressions;

namespace BrivaVo.Library
{
    /// <summary>
    /// UIコマンドを解析するクラスの継承クラス
    /// </summary>
    public class UVUICommandInterpreter : UICommandInterpreter
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public UVUICommandInterpreter() : base()
        {
        }

        /// <summary>
        /// UIコマンドの解析機能
        /// </summary>
        /// <param name="type">コマンド種別</param>
        /// <param name="func">実行命令</param>
        /// <param name="role">ロール番号</param>
        /// <param name="argument">各操作用の値</param>
        /// <param name="arrivalTime">命令到達時刻</param>
        /// <returns>成功：各操作用の値、失敗：null</returns>
        protected override JObject InterpreterUICommand(byte type, byte func, ushort role, byte[] argument, DateTimeOffset arrivalTime)
        {
            // A null base result is returned as is, and nothing below runs.
            JObject result = base.InterpreterUICommand(type, func, role, argument, arrivalTime);
            if (result == null)
            {
                return result;
            }

            // Type 0 drops the last 4 bytes and a type with bit 5 set drops the last 2; for
            // example, a 12-byte argument of type 0 leaves 8 parameter bytes. Other types keep
            // every byte.
            int size = argument.Length;
            if (type == 0)
            {
                size -= 4;
            }
            else if ((type & (1 << 5)) != 0)
            {
                size -= 2;
            }

            byte[] param = new byte[size];
            Array.Copy(argument, 0, param, 0, size);

            if (func == 1)
            {
                InterpreterCommonUICommand(ref result, type, role, param, arrivalTime, size);
            }

            if (func == 4)
            {
                InterpreterUVUICommand(ref result, type, role, param, arrivalTime, size);
            }

            return result;
        }

        private void InterpreterCommonUICommand(ref JObject? value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
        {
            if (value == null)
            {
                return;
            }
        }

        private void InterpreterUVUICommand(ref JObject? value, byte type, ushort role, byte[] argument, DateTimeOffset arrivalTime, int size)
        {
            if (value == null)
            {
                return;
            }

            // Bit 4 gives the GET name and bit 7 the REQ name; bit 4 is tested first, so a type
            // with both bits set takes the GET name.
            if ((type & (1 << 4)) != 0)
            {
                //名称：UV灯のあかり点灯時間要求・応答（ランプ・セグメント）
                if (role == 0x0500 && 4 <= size)
                {
                    ushort lamp = GetWordParam(argument, 0x00);
                    ushort segment = GetWordParam(argument, 0x02);
                    // Lamp 1 and segment 2 give the GET name with _0001_0002 in place of
                    // _LAMP_SEGMENT, which the generator's pattern parses back.
                    SetOperation(ref value,
                        Regex.Replace($"{OperationUVEnum.GET_UVLAMP_LIGHTINGTIME_COMMAND_LAMP_SEGMENT}", "_LAMP_SEGMENT$", $"_{lamp:X4}_{segment:X4}"));
                }
            }
            else if ((type & (1 << 7)) != 0)
            {
                //名称：UV灯のあかり点灯時間要求
                if (role == 0x0500 && 4 <= size)
                {
                    ushort lamp = GetWordParam(argument, 0x00);
                    ushort segment = GetWordParam(argument, 0x02);
                    SetOperation(ref value,
                        Regex.Replace($"{OperationUVEnum.REQ_UVLAMP_LIGHTINGTIME_COMMAND_LAMP_SEGMENT}", "_LAMP_SEGMENT$", $"_{lamp:X4}_{segment:X4}"));
                }
            }

            // Independent of the naming step above, type 0 or a type with bit 6 set and exactly 8
            // bytes carries data: two words, then a dword at offset 4.
            if (type == 0 || (type & (1 << 6)) != 0)
            {
                //名称：UV灯のあかり点灯時間要求
                if (role == 0x0500 && 8 == size)
                {
                    ushort lamp = GetWordParam(argument, 0x00);
                    ushort segment = GetWordParam(argument, 0x02);
                    uint lighting_time = GetDwordParam(argument, 0x04);
                    // Stored as UVLAMP_LIGHTINGTIME, then lamp, then segment, both as decimal
                    // keys. For example, lamp 1, segment 2 and time 3600 give {"1":{"2":3600}},
                    // whereas the operation name uses hex.
                    AddParams(ref value,
                        $"{ParameterUVEnum.UVLAMP_LIGHTINGTIME}", new JObject {
                            {$"{lamp}", new JObject{
                                {$"{segment}", lighting_time }
                            } }
                        }
                    );
                }
            }
        }
    }
}
