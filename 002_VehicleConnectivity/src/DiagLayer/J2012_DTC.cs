/*
 * Turns raw two-byte diagnostic trouble codes into display strings and formats DTC query results
 * as JSON. A J2012_Dtc keeps the raw number and symptom byte alongside their text forms, which are
 * computed once in the constructor, so later changes to the raw properties do not update the text.
 * FormatJsonResponse builds a dictionary of error code, DTC list and optional info and PID values,
 * and DtcPidsResult carries the two PID values it picks out.
 */
using System;
using System.Collections.Generic;
using VehicleConnectivity.Commands.Obd;
using Newtonsoft.Json;
using VehicleConnectivity.Util;
using VehicleConnectivity.Commands;

namespace VehicleConnectivity.DiagLayer
{
    public class J2012_Dtc
    {
        /// <summary>
        /// The display number comes from the four hex digits of the raw short.
        /// </summary>
        public J2012_Dtc(short dtcNumber, byte dtcSymptomByte = 0)
        {
            // Raw 0x0133 formats as "0133" and becomes "P0133". A negative short formats as its
            // 16-bit pattern, so the value with bits 0xC100 gives "C100" and then "U0100".
            RawDtcNumber = dtcNumber;
            RawDtcSymptomByte = dtcSymptomByte;
            DtcNumber = J2012_Dtc.ParseDTC_Number(RawDtcNumber.ToString("X4"));
            // The symptom text is decimal, so 0x12 becomes "18".
            DtcSymptomByte = RawDtcSymptomByte.ToString();
        }

        #region Public properties

        /// <summary>
        /// Gets or sets DTC number
        /// </summary>
        public string DtcNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets DTC symptom byte
        /// </summary>
        public string DtcSymptomByte
        {
            get;
            set;
        }

        public short RawDtcNumber
        {
            get;
            set;
        }

        public byte RawDtcSymptomByte
        {
            get;
            set;
        }

        public string DtcDescription
        {
            get;
            set;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns null if serialization throws IOException; other exceptions propagate. The "pids"
        /// key appears only when dtcPids is non-null, and its list is empty when dtcPids is empty
        /// and holds exactly one entry otherwise.
        /// </summary>
        public static string FormatJsonResponse(int errorCode, List<string> dtcNums, List<Command> dtcPids = null, List<string> dtcInfo = null)
        {
            Dictionary<string, Object> result = new Dictionary<string, Object>();
            result.Add("error", errorCode);
            result.Add("response", (Object)dtcNums);

            if (dtcInfo != null)
            {
                result.Add("info", (Object)dtcInfo);
            }

            // Add the DTC + Freeze Frame PIDS
            if (dtcPids != null)
            {
                List<DtcPidsResult> results = new List<DtcPidsResult>();
                DtcPidsResult pidResults = null;
                if (dtcPids.Count > 0)
                {
                    pidResults = new DtcPidsResult();
                    // Only commands whose parameter number is 33 or 48 are kept; the rest are
                    // ignored, and a later command with the same number overwrites an earlier one.
                    for (int i = 0; i < dtcPids.Count; i++)
                    {
                        if (dtcPids[i].VehParameter.DidNumber == 33)
                        {
                            pidResults.pid33 = dtcPids[i].CmdResult;
                        }
                        else if (dtcPids[i].VehParameter.DidNumber == 48)
                        {
                            pidResults.pid48 = dtcPids[i].CmdResult;
                        }
                    }
                    results.Add(pidResults);
                }
                result.Add("pids", (Object)results);
            }

            String resultStr = null;
            try
            {
                resultStr = Utilities.ObjectToJsonWithException(result);
            }
            catch (System.IO.IOException)
            {
                resultStr = null;
            }
            return resultStr;
        }


        /// <summary>
        /// The first hex digit picks the letter from its top two bits (P, C, B, U) and the second
        /// character from its low two bits, and the remaining three characters are kept: digit 9
        /// (binary 1001) gives "B1". All 16 digit values have a case, so the prefix is never empty.
        /// A non-hex first character throws FormatException and an empty string throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string ParseDTC_Number(string dtcNumber)
        {
            int dtcType = int.Parse(dtcNumber.Substring(0, 1), System.Globalization.NumberStyles.HexNumber);
            string retstr = "";
            switch (dtcType)
            {
                case 0:
                    retstr = "P0";
                    break;
                case 1:
                    retstr = "P1";
                    break;
                case 2:
                    retstr = "P2";
                    break;
                case 3:
                    retstr = "P3";
                    break;
                case 4:
                    retstr = "C0";
                    break;
                case 5:
                    retstr = "C1";
                    break;
                case 6:
                    retstr = "C2";
                    break;
                case 7:
                    retstr = "C3";
                    break;
                case 8:
                    retstr = "B0";
                    break;
                case 9:
                    retstr = "B1";
                    break;
                case 10:
                    retstr = "B2";
                    break;
                case 11:
                    retstr = "B3";
                    break;
                case 12:
                    retstr = "U0";
                    break;
                case 13:
                    retstr = "U1";
                    break;
                case 14:
                    retstr = "U2";
                    break;
                case 15:
                    retstr = "U3";
                    break;
            }
            dtcNumber = retstr + dtcNumber.Substring(1);
            return dtcNumber;
        }


        #endregion
    }

    public class DtcPidsResult
    {
        public DtcPidsResult()
        {
            pid33 = null;
            pid48 = null;
        }

        [JsonProperty("pid33")]
        public object pid33 { get; set; }

        [JsonProperty("pid48")]
        public object pid48 { get; set; }
    }
}
