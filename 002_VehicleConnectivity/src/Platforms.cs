/*
 * Identifies the host platform; values start at 1, so 0 is undefined.
 */
namespace VehicleConnectivity
{
    public enum Platforms : int
    {
        Android = 1,
        IOS = 2,
        Windows8_1 = 3
    }
}
