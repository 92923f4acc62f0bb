using System.Collections.Generic;
using VehicleConnectivity.Util;

namespace VehicleConnectivity.Beltevo
{
    /// <summary>
    /// Methods returning int report a negative value as an interface error code and a non-negative
    /// value as success or a count.
    /// </summary>
    public interface IBeltevo
    {
        /// <summary>
        /// Writes an Beltevo message to the communication device.
        /// </summary>
        /// <param name="msg">Beltevo Message</param>
        /// <param name="numExpectedResponses">Number of expectded responses. 0 for 'infinite' number when monitoring the network.</param>
        /// <returns>
        /// >= 0 - number of expected response
        /// <0 - Beltevo interface error codes
        /// </returns>
        int WriteBeltevoMsg(BELTEVO_Msg msg, int numExpectedResponses = 0);

        /// <summary>
        /// Reads messages from Beltevo message buffer.
        /// </summary>
        /// <param name="recvMsgs">Out parameter: Beltevo messages</param>
        /// <returns>
        /// >= 0 - Number of received messages
        /// <0 - Beltevo interface error codes
        /// </returns>
        int ReadBeltevoMsgs(List<BELTEVO_Msg> recvMsgs, int? readTimeout = null);

        /// <summary>
        /// Execute diagnostic service.
        /// </summary>
        /// <param name="service">Beltevo diagnostic service</param>
        /// <returns></returns>
        int ExecuteDiagService(IService service);

        /// <summary>
        /// Set message filters.
        /// </summary>
        /// <param name="filter">Message filter</param>
        /// <returns></returns>
        int SetFilter(MsgFilter filter);

        /// <summary>
        /// Set CAN extended address
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        int SetCAN_ExtendedAddr(byte address);

        /// <summary>
        /// Clear all Beltevo interface message filters and flow control filters.
        /// </summary>
        /// <returns></returns>
        int ClearFilters();

        /// <summary>
        /// Write configuration parameters to the Beltevo interface device.
        /// </summary>
        /// <param name="parameter">Device configuration parameters</param>
        /// <param name="value">Parameter values</param>
        /// <returns>
        /// >= 0 - Successful.
        /// <0 - Beltevo interface error codes.
        /// </returns>
        int WriteConfigurationParameter(ConfigurationParameters parameter, object value = null);

        /// <summary>
        /// Result follows the same sign rule as the other int-returning methods.
        /// </summary>
        int DetermineBusProtocol();
        /// <summary>
        /// Ignition and battery readings come back as strings, so callers parse any numeric value
        /// themselves.
        /// </summary>
        string ReadIgnitionStatus();
        string ReadBatteryVoltage();
        BusProtocols GetBusProtocol();

        string DeviceName { get; set; }
        string InterfaceType { get; set; }
        string HardwareId { get; set; }
        string FirmwareId { get; set; }
        string Manufacturer { get; set; }
        string SerialNumber { get; set; }
        bool IsAutoDetectProtocol { get; set; }
        /// <summary>
        /// Read-only here, so header display is changed through WriteConfigurationParameter with
        /// SHOW_HEADERS.
        /// </summary>
        bool ShowHeader { get; }
        int ReadTimeout { get; set; }
        /// <summary>
        /// Kept apart from ReadTimeout; ReadBeltevoMsgs takes its own optional timeout per call.
        /// </summary>
        int BeltevoReadTimeout { get; set; }
        /// <summary>
        /// Settable flag that callers can use to ask a running action to stop.
        /// </summary>
        bool CancelAction { get; set; }
    }
}
