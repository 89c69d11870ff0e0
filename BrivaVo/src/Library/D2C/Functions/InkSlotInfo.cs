/*
 * Uploads per-slot ink supply data (remaining amount, status, capacity, expiration and material
 * and color ids) to a remote service through the injected Request delegate.
 * ExexuteParameterChangeProcess only raises bUpload when a watched parameter changed within the
 * last 15 seconds. ExecutePeriodicProcess, at most once a minute and only while ONLINE, calls
 * UploadInkSlotInfo. UploadInkSlotInfo sends only when the remaining amounts differ from those
 * recorded in pastInkRemainArray at the last send. Every per-slot parameter is a JSON object keyed
 * "0" to slotNum-1, and missing keys are read as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrivaVo.Common.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrivaVo.Library.D2C;
using BrivaVo.Library.D2C.Functions;
using BrivaVo.Library.Utility;
using BrivaVo.Common.Utility;
using BrivaVo.Common;

namespace BrivaVo.Library.D2C.Functions
{
    internal class InkSlotInfo : ID2CFunctions
    {
        private readonly Func<string> Machineid;
        private readonly Func<JObject, Task<JObject>> Request;
        private readonly PrinterParameter parameter;
        private ushort slotNum;
        private PrinterConnectSettingsEnum printerConnectionSetting;
        private readonly Log _log;

        /// <summary>
        /// Remaining amounts recorded at the last send, one entry per slot, and compared against
        /// fresh readings to decide whether to upload.
        /// </summary>
        private uint[] pastInkRemainArray = { };
        private DateTimeOffset lastUpdateTime = DateTimeOffset.Now;
        /// <summary>
        /// Set by a recent parameter change. It is cleared only after a send, so an early return
        /// leaves it set and the next periodic run tries again.
        /// </summary>
        private bool bUpload = false;

        public InkSlotInfo(Func<string> machineid, Func<JObject, Task<JObject>> request, PrinterParameter parameter, Log log)
        {
            this.Machineid = machineid;
            this.Request = request;
            this.parameter = parameter;
            this._log = log;
        }

        public Task Initialize(ILocalResourceAccessor accessor, PrinterConnectSettingsEnum connectionSetting)
        {
            this.printerConnectionSetting = connectionSetting;

            return Task.CompletedTask;

        }

        public bool Matchd2cKey(string key)
        {
            if ((new string[] { 
                $"{ParameterCommonEnum.INK_SUPPLY_UNIT_STATUS}",
                $"{ParameterCommonEnum.INK_SUPPLY_UNIT_REMAIN}"}).Contains(key))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the timestamp is used. For example, a change stamped 10 seconds ago sets the flag,
        /// while one stamped 20 seconds ago is ignored.
        /// </summary>
        public Task ExexuteParameterChangeProcess(string key, object value, DateTimeOffset dateTime)
        {
            if (DateTimeOffset.Now.Subtract(dateTime).TotalSeconds < 15)
            {
                this.bUpload = true;
            }

            return Task.CompletedTask;
        }

        public Task ExecuteConnectionSettingsChanged(PrinterConnectSettingsEnum connectionSetting)
        {
            this.printerConnectionSetting = connectionSetting;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Reads the slot count, then the remain values, and stops unless they differ from
        /// pastInkRemainArray. It then reads the four other per-slot parameters, builds one entry
        /// per slot, records the new remains and sends the list.
        /// </summary>
        public async Task UploadInkSlotInfo()
        {
            //slotNumの取得
            slotNum = Convert.ToUInt16(this.parameter.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_SLOT_NUM}"));

            //【PastInkRemainArrayの初期化：スロット数分の配列を確保するだけ】最初だけは配列の中身は0が並ぶ
            if (pastInkRemainArray.Equals(Array.Empty<uint>()) || pastInkRemainArray.Length == 0)
            {
                // Sized once, on the first call with a non-empty array. Until a send occurs its
                // entries are all 0, so any nonzero remain counts as a change.
                pastInkRemainArray = new uint[Convert.ToUInt64(slotNum)];
            }

            //【インク残量取得】
            //現在値取得
            if (!this.bUpload)
            {
                return;
            }

            //スロット数量分の配列を確保
            if (slotNum == 0)
            {
                // A missing slot-count parameter converts to 0, and with zero slots nothing is
                // read or sent.
                return;
            }
            uint[] intCntArray = new uint[Convert.ToUInt64(slotNum)];

            //スロットから取得
            var ParameterInkSupplyUnitRemainJObject = JsonParser.FromObject<JObject>(this.parameter.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_REMAIN}")) ?? new JObject();
            // An empty or unserializable remain parameter ends the run with bUpload still set.
            if (!ParameterInkSupplyUnitRemainJObject.HasValues)
            {
                return;
            }
            for (long i = 0; i < slotNum; ++i)
            {
                if (ParameterInkSupplyUnitRemainJObject.ContainsKey($"{i}"))
                {
                    // Slots absent from the object keep the remain value 0.
                    intCntArray[i] = Convert.ToUInt32(ParameterInkSupplyUnitRemainJObject[$"{i}"]);
                }
            }

            //【１．充填状態：UI画面で表示】
            //1-1、現在値と過去値「PastInkRemainArray」を比較
            //1-1-1、増減なし：メーカー通信なし
            //1-2、増減あり：メーカー通信
            if (!IsChangedInkSlotInfo(this.pastInkRemainArray, intCntArray))
            {//一致する
             //処理を抜ける
                return;
            }

            //他プロパティの取得
            ushort[] StatusidNumArray = new ushort[Convert.ToUInt64(slotNum)];
            uint[] CapacityNumArray = new uint[Convert.ToUInt64(slotNum)];
            uint[] ExpirationDateNumArray = new uint[Convert.ToUInt64(slotNum)];
            ushort[] HexArray = new ushort[Convert.ToUInt64(slotNum)];
            var ParameterInkSupplyUnitStatusJObject = JsonParser.FromObject<JObject>(this.parameter.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_STATUS}")) ?? new JObject();
            var ParameterInkSupplyUnitCapacityJObject = JsonParser.FromObject<JObject>(this.parameter.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_CAPACITY}")) ?? new JObject();
            var ParameterInkSupplyUnitExpirationDateJObject = JsonParser.FromObject<JObject>(this.parameter.GetParameter($"{ParameterCommonEnum.INK_SUPPLY_UNIT_EXPIRATION_DATE}")) ?? new JObject();
            var ParameterExpectedInkJObject = JsonParser.FromObject<JObject>(this.parameter.GetParameter($"{ParameterCommonEnum.EXPECTED_INK}")) ?? new JObject();
            // All four objects must have entries. Otherwise the run ends before pastInkRemainArray
            // is updated, so the same change is detected again next time.
            if (!ParameterInkSupplyUnitStatusJObject.HasValues || !ParameterInkSupplyUnitCapacityJObject.HasValues || !ParameterInkSupplyUnitExpirationDateJObject.HasValues || !ParameterExpectedInkJObject.HasValues)
            {
                return;
            }
            for (long i = 0; i < slotNum; ++i)
            {
                if (ParameterInkSupplyUnitStatusJObject.ContainsKey($"{i}"))
                {
                    StatusidNumArray[i] = Convert.ToUInt16(ParameterInkSupplyUnitStatusJObject[$"{i}"]);
                }
                if (ParameterInkSupplyUnitCapacityJObject.ContainsKey($"{i}"))
                {
                    CapacityNumArray[i] = Convert.ToUInt32(ParameterInkSupplyUnitCapacityJObject[$"{i}"]);
                }
                if (ParameterInkSupplyUnitExpirationDateJObject.ContainsKey($"{i}"))
                {
                    ExpirationDateNumArray[i] = Convert.ToUInt32(ParameterInkSupplyUnitExpirationDateJObject[$"{i}"]);
                }
                if (ParameterExpectedInkJObject.ContainsKey($"{i}"))
                {
                    HexArray[i] = Convert.ToUInt16(ParameterExpectedInkJObject[$"{i}"]);
                }
            }
            //2000年基準の共通秒を算出
            DateTimeOffset _Expiration = new DateTimeOffset(
                2000, // 年
                1,  // 月
                1,  // 日
                0,  // 時
                0,  // 分
                0, // 秒
                DateTimeOffset.UtcNow.Offset // タイムゾーンオフセット（UTCを基準にする）
            );

            //Class<スロット数量分やる
            var _InkSlotInfoClasslist = new InkSlotInfoClassList();
            //スロット数の回数文、Classをアサイン = スロット数分の配列になるはず。
            for (int i = 0; i < slotNum; i++)
            {
                // Slots are numbered from 1. The high byte of the expected-ink value becomes
                // materialid and the low byte becomes colorid, so 0x0203 gives material 2 and
                // color 3. Capacity is multiplied by 1000 in unchecked uint arithmetic, so 5
                // becomes 5000. Expiration is seconds after 2000-01-01 00:00 at offset zero, since
                // UtcNow.Offset is zero, so 86400 gives 2000-01-02.
                _InkSlotInfoClasslist.Items.Add(new InkSlotInfoClass()
                {
                    //slot 1開始にする
                    Slot = (uint)i + 1,
                    Materialid = (HexArray[i] & 0xFF00u) >> 8,
                    Colorid = HexArray[i] & 0x00FFu,
                    Statusid = StatusidNumArray[i],
                    Remain = intCntArray[i],
                    //1000倍しないと
                    //div-a-024: Fix the problem that all ink capacities are acquired as 0.
                    Capacity = CapacityNumArray[i] * 1000,
                    ExpirationDate = Common.Utility.DateTime.DateStrFormat(_Expiration.AddSeconds(ExpirationDateNumArray[i])),
                });
                // 今回値に更新する
                this.pastInkRemainArray[i] = intCntArray[i];
            }


            // pastInkRemainArray was already updated in the loop above, so a failed request is not
            // retried until the remain values change again.
            await this.UpdateInkSlotInfo(_InkSlotInfoClasslist);
            this.bUpload = false;
        }

        /// <summary>
        /// Returns true only when both arrays have the same length and at least one position
        /// differs. For example, {0,0} against {0,120} gives true, and arrays of different lengths
        /// give false.
        /// </summary>
        public static bool IsChangedInkSlotInfo(uint[] pastArray, uint[] currentArray)
        {
            // 両方の配列の要素数が一致しない場合
            if (pastArray.Length != currentArray.Length)
            {
                // With a length mismatch, such as a slot count different from the one used to size
                // pastInkRemainArray, no change is reported and nothing is sent.
                return false;
            }

            for (int i = 0; i < pastArray.Length; i++)
            {
                // 要素が一致しない場合
                if (pastArray[i] != currentArray[i])
                {
                    return true;
                }
            }

            // 全ての要素が一致した場合
            return false;
        }

        public async Task ExecutePeriodicProcess()
        {
            if (lastUpdateTime == DateTimeOffset.MinValue)
            {
                return;
            }

            if (printerConnectionSetting != PrinterConnectSettingsEnum.ONLINE)
            {
                return;
            }

            // Runs when more than 60 seconds have passed since the last run finished. Note that
            // exactly 60 seconds does not qualify.
            if (DateTimeOffset.Now.Subtract(this.lastUpdateTime).TotalSeconds > 60) //1分経過すれば
            {
                // Marks the run as in progress, so overlapping periodic calls return at the
                // MinValue check.
                lastUpdateTime = DateTimeOffset.MinValue;
                try
                {
                    await this.UploadInkSlotInfo();
                }
                finally
                {
                    // Restarts the minute even when the upload throws or returns early.
                    lastUpdateTime = DateTimeOffset.Now;
                }
            }
        }

        /// <summary>
        /// Serializes the slot list into the value of a D2CINVOKE envelope with the operation name
        /// and the machine id, then sends it. A null conversion falls back to an empty object.
        /// </summary>
        private async Task<JObject> UpdateInkSlotInfo(InkSlotInfoClassList inkSlotInfoList)
        {
            var sendData = new D2CDiagnosticianObjectModel()
            {
                Key = D2CDiagnosticianObjectModel.D2CDIAGNOSTICIAN.D2CINVOKE,
                Value = new JObject()
                {
                    ["key"] = D2CDiagnostician.D2CDIAGNOSTICIAN_OPERATION.UPDATE_INKSLOT_INFO.ToString(),
                    ["machineid"] = this.Machineid(),
                    ["value"] = JsonParser.DeserializeObject<JObject>(JsonConvert.SerializeObject(inkSlotInfoList), true) ?? new JObject(),
                },
            };
            var ret = await this.Request(JsonParser.DeserializeObject<JObject>(JsonConvert.SerializeObject(sendData), true) ?? new JObject());
            // Only a "result" that converts to true counts as success. Any other response is
            // logged at Info level with the request and the response.
            if (ret.ContainsKey("result") && JsonParser.ToObject<bool?>(ret["result"]) == true)
            {
                //成功したら
            }
            else
            {
                //失敗したら
                _log.GetLogger()?.Info(JsonConvert.SerializeObject(new JObject
                {
                    ["result"] = "failed",
                    ["request"] = JsonConvert.SerializeObject(sendData),
                    ["response"] = JsonConvert.SerializeObject(ret)
                }));
            }

            return ret;
        }

        [JsonObject("inkslotinfoclass")]
        class InkSlotInfoClass
        {
            [JsonProperty("slot")] public uint Slot = 0;
            [JsonProperty("materialid")] public uint Materialid = 0;
            [JsonProperty("colorid")] public uint Colorid = 0;
            [JsonProperty("statusid")] public long Statusid = 0;
            [JsonProperty("remain")] public uint Remain = 0;
            [JsonProperty("capacity")] public uint Capacity = 0;
            /// <summary>
            /// UTC変換してString型
            /// </summary>
            [JsonProperty("expiration_date")] public string ExpirationDate = Common.Utility.DateTime.DateStrFormat(DateTimeOffset.Now);
        }

        [JsonObject("inkslotinfoclasslist")]
        class InkSlotInfoClassList
        {
            /// <summary>
            /// Serialized as {"items": [...]}, in slot order from 1 up to the slot count.
            /// </summary>
            [JsonProperty("items")] public List<InkSlotInfoClass> Items = new List<InkSlotInfoClass>();
        }
    }
}
