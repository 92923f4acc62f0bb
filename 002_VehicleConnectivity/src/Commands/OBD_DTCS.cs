/*
 * Values are the OBD-II service bytes that request each kind of trouble code.
 */
namespace VehicleConnectivity.Commands
{
    public enum OBD_DTCS
    {
        PENDING_DTCS = 0x07,
        ACTIVE_DTCS = 0x03,
        PERMANENT_DTCS = 0x0a
    }
}
