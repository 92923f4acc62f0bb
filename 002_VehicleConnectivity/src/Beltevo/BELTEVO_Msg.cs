/*
 * Holds one message as raw bytes together with a compact uppercase hex string of those bytes,
 * building either form from the other, plus a timestamp and optional extra bytes.
 */
using System;

namespace VehicleConnectivity.Beltevo
{
    public class BELTEVO_Msg
    {
        public BELTEVO_Msg(byte[] dataBytes, uint timestamp = 0)
        {
            MsgData = dataBytes;
            // BitConverter gives dash-separated pairs such as "0A-1B", and the two replaces below
            // turn that into "0A1B".
            MsgDataString = BitConverter.ToString(MsgData);
            MsgDataString = MsgDataString.Replace("-", " ");
            MsgDataString = MsgDataString.Replace(" ", "");
            // The uint timestamp is stored widened into the Double property.
            Timestamp = timestamp;
            ExtraData = null;
        }

        public BELTEVO_Msg(byte dataByte, uint timestamp = 0)
        {
            MsgData = new byte[] { dataByte };
            MsgDataString = BitConverter.ToString(MsgData);
            MsgDataString = MsgDataString.Replace("-", " ");
            MsgDataString = MsgDataString.Replace(" ", "");
            Timestamp = timestamp;
            ExtraData = null;
        }

        public BELTEVO_Msg(string dataBytesString, uint timestamp = 0)
        {
            MsgDataString = dataBytesString.Replace(" ", "");
            // Spaces are dropped first, then each pair of hex digits becomes one byte, so "0A 1B"
            // gives the bytes 0x0A and 0x1B.
            MsgData = new byte[MsgDataString.Length / 2];

            for (int i = 0; i < MsgDataString.Length; i += 2)
            {
                MsgData[i / 2] = Convert.ToByte(MsgDataString.Substring(i, 2), 16);
            }
            Timestamp = timestamp;
            ExtraData = null;
        }

        public override string ToString()
        {
            return MsgDataString;
        }

        public Double Timestamp { get; set; }
        public byte[] MsgData { get; protected set; }
        public string MsgDataString { get; protected set; }
        public byte[] ExtraData { get; set; }
    }
}
