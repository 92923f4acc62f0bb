using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
#if NETFX_CORE
using Windows.Data.Json;
#endif
using VehicleConnectivity.DiagLayer;
using VehicleConnectivity.Beltevo;
using VehicleConnectivity.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using VehicleConnectivity.Defines;

namespace VehicleConnectivity.Commands
{
    /// <summary>
    /// A container around an OBD command to the ECU.  Includes the 
    /// request, the response(s) from the ECU, and the result after parsing.
    /// Various specified parsing functions allow for each command to be parsed uniquely.
    /// </summary>
    public abstract class Command
    {
        private Command() { }
        public Command(Command other) { }
        public bool NegativeResp { get; set; }
        public bool NoResp { get; set; }
        public int NumExpectedResponses { get; set; }
        public byte Mode { get; protected set; }
        /// <summary>
        /// Sub function is optional
        /// </summary>
        public byte? SubFunction { get; protected set; }
        public int StartDataIndex { get; set; }
        public BELTEVO_Msg Request { get; protected set; }
        public bool IsCanProtocol { get; protected set; }
        public List<BELTEVO_Msg> RespMsgs { get; protected set; }
        public VehicleParameter VehParameter { get; set; }
        public object CmdResult
        {
            get { return VehParameter.ParameterData; }
            set { VehParameter.ParameterData = value;  }
        }

        protected string Name { get { return ToString(); } }

        public Command(byte inMode, bool isCan = false, byte? inSubFunction = null)
        {
            Mode = inMode;
            SubFunction = inSubFunction;
            IsCanProtocol = isCan;
            NumExpectedResponses = -1;
            VehParameter = null;
            Request = null;
            RespMsgs = new List<BELTEVO_Msg>();
            StartDataIndex = 1;
            VehParameter = new VehicleParameter(0, 0, true, -1);
            NegativeResp = false;
            NoResp = false;
        }

        //-------------------------------reponse payload parsing------------------------

        public byte AggregateByteFromAllResponses(int index)
        {
            byte newByte = 0;

            try
            {
                foreach (BELTEVO_Msg resp in RespMsgs)
                {
                    // A message too short for the index adds nothing.
                    if (index < resp.MsgData.Length)
                        newByte |= resp.MsgData[index];
                }
            }
            catch (IndexOutOfRangeException)
            {
                newByte = 0;
            }
            catch (Exception)
            {
                newByte = 0;
            }

            return newByte;
        }

        public byte[] AggregateResponses(int startIndex, int endIndex = 0)
        {
            byte[] aggregatedData = null;

            if (RespMsgs.Count == 0)
            {
                return aggregatedData;
            }

            //Use 0 end index if it is not set.  0 means message length
            if (endIndex == 0)
            {
                endIndex = RespMsgs[0].MsgData.Length;
            }

            //create the initial array for return
            aggregatedData = new byte[endIndex - startIndex];
            for (int i = 0; i < aggregatedData.Length; i++)
            {
                aggregatedData[i] = AggregateByteFromAllResponses(startIndex + i);
            }

            return aggregatedData;
        }

        protected void removeInvalidResponses()
        {
            if (null != RespMsgs)
            {
                byte respSID = (byte)(Mode | 0x40);
                RespMsgs.RemoveAll(
                    delegate(BELTEVO_Msg msg)
                    {
                        return (msg.MsgData[0] != respSID && msg.MsgData[0] != 0x7f);
                    });
            }
        }



        public override string ToString()
        {
            String tmp = (Request != null ? "command_" + Request.MsgDataString : null);
            return tmp;
        }

        /// <summary>
        /// The entrance to service specific parsing
        ///   error handling, negatives, etc...
        /// </summary>
        /// <returns>Defines.Error code indicating success, negs, etc...</returns>
        public abstract int ParseResult();
    }

    /// <summary>
    /// Used for functions such as Clear DTCs where the parse result is just if the 
    /// service is supported and or accepted
    /// </summary>
    public class ClearCodesCommand : Command
    {
        protected ILogger logger = null;

        public ClearCodesCommand(byte mode, bool isCanProtocol, ILogger _logger = null)
            : base(mode, isCanProtocol)
        {
            logger = _logger;
            Request = new BELTEVO_Msg(mode, 0);
        }

        public override int ParseResult()
        {
            int error = Defines.Error.ERR_FAILED.Code;

            NoResp = false;
            NegativeResp = false;

            if (null == RespMsgs || RespMsgs.Count == 0)
            {
                NoResp = true;
                error = Defines.Error.ERR_NO_RESP_ECU.Code;
            }
            else
            {
                //remove other responses that are not associated with the request
                removeInvalidResponses();

                if (RespMsgs.Exists(delegate(BELTEVO_Msg resp) { return resp.MsgData[0] == 0x7f; }))
                {   // message sid indicating negative response
                    error = Defines.Error.ERR_NEG_RESP.Code;
                    foreach (BELTEVO_Msg msg in RespMsgs)
                    {
                        // Negative response for condition not correct
                        if (msg.MsgData[0] == 0x7F && msg.MsgData[2] == 0x22)
                        {
                            error = Defines.Error.ERR_CODES_NOT_CLEARED_CONDITIONS.Code;
                        }
                    }

                    RespMsgs.RemoveAll(delegate(BELTEVO_Msg resp) { return resp.MsgData[0] == 0x7f; });
                }

                if (RespMsgs.Count != 0)
                    error = Defines.Error.SUCCESS.Code;
            }

            return error;
        }
    }

    /// <summary>
    /// Mode $03, Mode $07, etc...
    /// </summary>
    public class DtcCommand : Command
    {
        protected List<string> codes;
        protected List<string> rawDtcNumbers;

        public override string ToString()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("error", 0);
            dic.Add("response", codes);
            string json = null;
            try
            {
                json = Utilities.ObjectToJsonWithException(dic);
            }
            catch (System.IO.IOException)
            {
                json = null;
            }

            return json;
        }

        public DtcCommand(byte inMode, bool isCan, byte? subFunction = null)
            : base(inMode, isCan, subFunction)
        {
            codes = new List<string>();
            rawDtcNumbers = new List<string>();
            Request = new BELTEVO_Msg(String.Format("{0:x2}", Mode), 0);
        }

        /// <summary>
        /// Returns a list of the 2-byte DTC codes return by the DTC services
        ///  Each code will be converted to ascii to be readable
        /// </summary>
        /// <returns>Defines.Error code: success, or negative response when only negatives were received</returns>
        public override int ParseResult()
        {
           
            //Success on no DTCs
            if (RespMsgs.Count == 0)
            {
                return Defines.Error.SUCCESS.Code;
            }

            removeInvalidResponses();

            if (RespMsgs.Exists(delegate(BELTEVO_Msg resp) { return resp.MsgData[0] == 0x7f; }))
            {   // remove negative message sid indicating negative response
                RespMsgs.RemoveAll(delegate(BELTEVO_Msg resp) { return resp.MsgData[0] == 0x7f; });
                NegativeResp = true;  // flag that a negative response was received

                if (RespMsgs.Count == 0)
                {   // No messages left, i.e. we only receive a -ve response
                    VehParameter.ParameterData = null; // empty container
                    return Defines.Error.ERR_NEG_RESP.Code;  // Indicate negative response reception
                }
            }

            int startIndex = IsCanProtocol ? StartDataIndex + 1 : StartDataIndex;

            string data;

            foreach (BELTEVO_Msg respMsg in RespMsgs)
            {
                if(IsCanProtocol && respMsg.MsgData[StartDataIndex] == 0)       // number of DTCs is 0
                {
                    continue;
                }

                // Convert the byte array to a string of chars, 1 byte each: 0x33 0xf3 0x00 0x0a => "33f3000a"
                data = respMsg.MsgDataString;

                //The following will find all of the DTC codes stored in the OBD messages returned.
                // e.g. messages such as 33f300f301...
                for (int i = (2 * startIndex); i < data.Length; i += 4)
                {
                    if (data.Substring(i).Length < 4)
                    {
                        //On trailing chars we might get less than 4, just break
                        break;
                    }

                    string temp = data.Substring(i, 4);
                    if (temp.Equals("0000"))
                    {   // Done parsing, remaining data zeros
                        break;
                    }

                    rawDtcNumbers.Add(temp);
                }
            }

            foreach (string dtcNumber in rawDtcNumbers)
            {
                codes.Add(J2012_Dtc.ParseDTC_Number(dtcNumber));
            }

            CmdResult = codes;
            return Defines.Error.SUCCESS.Code;
        }

        public List<string> GetCodes()
        {
            return codes;
        }

        public static DtcCommand GetObdDtcCommand(OBD_DTCS dtcMode, bool isCan = false)
        {
            DtcCommand cmd = new DtcCommand((byte)dtcMode, isCan);
            cmd.StartDataIndex = 1;
            return cmd;
        }
    }
}
