/*
 * Declares a connection contract covering stream access, interface availability checks, device
 * discovery, connecting and disconnecting, and pairing by device id. Most operations return an int
 * whose meaning is left to each implementer.
 */
using System.IO;

namespace Diagnostics.Common
{
    public interface IConnection
    {
        string DeviceId { get; set; }
        string XtraInfo { get; set; }

        Stream GetInputStream();
        Stream GetOutputStream();
        string GetInterfaceInfo();

        bool IsInterfaceAvailable();
        bool IsInterfaceEnabled();

        int StartDeviceDiscovery();
        int CancelDeviceDiscovery();

        string GetAvailableDevicesList();
        int ConnectVci(string deviceId, string xtraInfo = null);
        int DisconnectVci();
        string GetDeviceName(string deviceId);

        int PairWithDevice(string deviceId);
        int UnpairDevice(string deviceId);

        bool IsDevicePaired(string deviceId);
    }
}
