#if !WINDOWS_PHONE && !NETFX_CORE && !WINDOWS_WSA
using System.Net.NetworkInformation;
#endif
using System.IO;
using VehicleConnectivity.Defines;

namespace VehicleConnectivity.Beltevo
{
    public abstract class BELTEVO_OBD_Mx : BELTEVO_ELM327
    {


        public BELTEVO_OBD_Mx(Stream inputStream, Stream outputStream, VehicleConnectivity.Util.ILogger _logger = null, string deviceName = "OBDMx", string _interface = "WiFi")
            : base(inputStream, outputStream, _logger, deviceName, _interface)
        {
            
            ReadTimeout = 4000;
            BeltevoReadTimeout = 3500;
        }

        public int AddFlowControlCANIdPair(uint transmitterId, uint receiverId)
        {
            return Error.ERR_FAILED.Code;
        }

    }
}
