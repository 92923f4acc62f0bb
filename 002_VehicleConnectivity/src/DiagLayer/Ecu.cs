/*
 * Holds what is known about one ECU: its id and name, the request header and response filter used
 * to reach it, the PIDs and parameters it supports, freeze-frame values, and its active and
 * pending DTC strings. Both constructors go through InitECU, which creates every list empty and
 * leaves ReqHeader and RespHeaderFilter null until a caller sets them.
 */
using System.Collections.Generic;
using VehicleConnectivity.Commands;
using VehicleConnectivity.Beltevo;
using VehicleConnectivity.Util;

namespace VehicleConnectivity.DiagLayer
{
    public class Ecu
    {
        public string EcuName { get; set; }
        public byte EcuId { get; set; }

        //REQ/RESP HEADERS STUFF
        public uint Addressing { get; set; }
        public byte[] ReqHeader { get; set; }
        public MsgFilter RespHeaderFilter { get; set; }

        public List<short> SupportedPidsList { get; set; }
        public List<VehicleParameter> SupportedParametersList {get; set; }

        public List<VehicleParameter> FreezeFrameData { get; set; }
        
        public List<string> ActiveDtcs;
        public List<string> PendingDtcs;


        public Ecu(byte ecuId = 0)
        {
            // The default name uses the decimal id, so an id of 0x10 gives "Ecu16".
            string eName = "Ecu" + ecuId.ToString();
            InitECU(eName, ecuId);
        }

        public Ecu(string ecuName, byte ecuId = 0)
        {
            InitECU(ecuName, ecuId);
        }

        public void SetRequestHeader(byte[] header)
        {
            ReqHeader = header;
        }

        protected void InitECU(string ecuName, byte ecuId)
        {
            EcuId = ecuId;
            EcuName = ecuName;
            SupportedPidsList = new List<short>();

            // Every new instance starts with Addressing set to 1.
            Addressing = 1;
      
            ReqHeader = null;

            SupportedPidsList = new List<short>();
            SupportedParametersList = new List<VehicleParameter>();
            FreezeFrameData = new List<VehicleParameter>();

            ActiveDtcs = new List<string>();
            PendingDtcs = new List<string>();

            RespHeaderFilter = null;
        }

        public override string ToString()
        {
            return EcuName;
        }
    }
}
