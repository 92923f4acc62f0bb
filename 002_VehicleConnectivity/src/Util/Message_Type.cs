/*
 * Message direction tags and an off/on switch, each with explicit values.
 */
namespace VehicleConnectivity.Util
{
    public enum Message_Type
    {
        Transmit = 0x00,
        Receive = 0x01,
        FlowControl = 0x02

    }

    public enum On_Off
    {
        Off = 0x00,
        On = 0x01
    }
}
