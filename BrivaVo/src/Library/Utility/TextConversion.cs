/*
 * Splits a machine ID into printer model and serial number with a single regex.
 */
using System;
using System.Text.RegularExpressions;

namespace BrivaVo.Library.Utility
{
    public static class TextConversion
    {
        /// <summary>
        /// The model is two alphanumeric runs joined by one - or _ at the start of the string. The
        /// serial follows another - or _ and is three alphanumerics then four digits; for example,
        /// AB12-CD_XY91234 gives model AB12-CD and serial XY91234. The end is not anchored, so
        /// trailing text is allowed.
        /// </summary>
        private static readonly string machineidPattern = "(?<model>^[a-zA-Z0-9]+[-_]{1}[a-zA-Z0-9]+)[-_]{1}(?<serial>[a-zA-Z0-9]{3}[0-9]{4})";

        /// <summary>
        /// マシンIDをプリンタ機種とシリアル番号に変換する
        /// </summary>
        /// <param name="machineid">マシンID</param>
        /// <param name="model">プリンタ機種</param>
        /// <param name="serial">シリアル番号</param>
        public static bool ConvertMachineID2ModelSerial(string machineid, out string model, out string serial)
        {
            // A null machineid makes Regex.Match throw; that is caught and reported as false with
            // null outputs.
            try
            {
                Match match = Regex.Match(machineid, machineidPattern);
                if (match.Success)
                {
                    model = match.Groups["model"].Value;
                    serial = match.Groups["serial"].Value;
                    return true;
                }
                else
                {
                    model = null;
                    serial = null;
                    return false;
                }

            }
            catch (Exception)
            {
                model = null;
                serial = null;
                return false;
            }
        }
    }
}
