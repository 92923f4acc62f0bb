/*
 * Numbers the diagnostic protocols and the high-level diagnostic commands; both enums start
 * explicitly at 1, so zero is never a defined member of either.
 */
namespace VehicleConnectivity.DiagLayer
{
    public enum DiagProtocols
    {
        J1979 = 1,
        J2190 = 2,
        KW2000 = 3,
        KW2000_ON_CAN = 4,
        GMLAN = 5,
        UDS = 6
    }

    public enum DiagCommands
    {
        START_COMMUNICATIONS = 1,
        ACTIVE_DTCS = 2,
        CURRENT_DTCS = 3,
        CLEAR_CODES = 4,
        READ_PARAMETER = 5,
        READ_PARAMETERS = 6,
        READ_INFO_TYPE = 7,
        READ_FREEZE_FRAME = 8,
        EMISSIONS_MONITOR_STATUS = 9
    }
}
