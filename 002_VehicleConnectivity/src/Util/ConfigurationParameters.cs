/*
 * Keys passed to IBeltevo.WriteConfigurationParameter with an optional value object; members run
 * without gaps from 0 to 28.
 */
namespace VehicleConnectivity.Util
{
    public enum ConfigurationParameters
    {
        LINE_FEED = 0,
        LOOPBACK = 1,
        AUTO_RECV_ADDRESS = 2,
        ALLOW_LONG_MESSAGES = 3,
        SHOW_HEADERS = 4,
        CAN_AUTO_FORMAT = 5,
        EXT_ADDR_ON_OFF = 6,
        FLOW_CONTROL_ON_OFF = 7,
        TESTER_ADDRESS = 8,
        TIMEOUT_MS = 9,
        ADAPTIVE_TIMING = 10,
        EXTENDED_ADDRESS = 11,
        CAN_ID_FILTER = 12,
        CAN_ID_MASK = 13,
        CAN_RECV_ADDRESS = 14,
        RECV_ADDRESS = 15,
        CAN_PRIORITY = 16,
        FLOW_CONTROL_MSG = 17,
        FLOW_CONTROL_HEADER = 18,
        FLOW_CONTROL_MODE = 19,
        SET_PROTOCOL = 20,
        SET_INIT_ADDR = 21,
        SET_BAUD_RATE = 22,
        SET_KEEP_ALIVE_MSG = 23,
        SET_HEADER = 24,
        /// <summary>
        /// From here on the members name device actions, resets and buffer clears, rather than
        /// settings that hold a value.
        /// </summary>
        RESET_VCI = 25,
        WARM_RESET = 26,
        CLEAR_RX_BUFFER = 27,
        CLEAR_TX_BUFFER = 28
    }
}
