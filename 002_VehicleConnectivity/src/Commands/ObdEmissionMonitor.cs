/*
 * Holds the byte positions, bit masks and strings used to decode OBD monitor-status replies, and
 * describes one emission monitor as a name, a status string and the status bit that produced it.
 */
using System;

namespace VehicleConnectivity.Commands
{
    public class ObdEmissionMonitor 
    {
        /// <summary>
        /// These indexes count into each response's MsgData. Indexes 2 to 5 are used, which is why
        /// the parse needs six bytes.
        /// </summary>
        public static int CONTINUOUS_TESTS_BYTE = 3;
        public static int NON_CONTINUOUS_TESTS_SUPPORTED_BYTE = 4;
        public static int NON_CONTINUOUS_TESTS_STATUS_BYTE = 5;
        public static byte MIL_STATUS_FLAG = 0x80;
        public static byte DTC_STATUS_BYTE = 2;
        public static byte VEHICLE_TYPE_FLAG = 0x08;
        public static byte VEHICLE_TYPE_BYTE = 3;
        /// <summary>
        /// These status strings are emitted as the JSON "value" for each monitor.
        /// </summary>
        public static string NOT_COMPLETE = "Not_Complete";
        public static string COMPLETE = "Complete";
        public static string NOT_SUPPORTED = "Not_Supported";
        public static string DISABLED = "Disabled";
        public static string CATALYST = "Catalyst";
        public static string HEATED_CATALYST = "Heated Catalyst";
        public static string EVAP_SYSTEM = "EVAP System";
        public static string SECONDARY_AIR = "Secondary Air System";
        public static string O2_SENSOR = "Oxygen Sensor";
        /// <summary>
        /// The spark and compression EGR monitors share the name "EGR", so their output looks the
        /// same. Which flag was used depends on the ignition type.
        /// </summary>
        public static string EGR_SPARK = "EGR";
        public static string O2_SENSOR_HEATER = "Oxygen Sensor Heater";
        public static string NMHC_CATALYST = "NMHC Catalyst";
        public static string NOX_ABSORBER = "NOx Absorber";
        public static string BOOST_PRESSURE = "Boost Pressure System";
        public static string EXHAUST_GAS_SENSOR = "Exhaust Gas Sensor";
        public static string PM_FILTER = "PM Filter";
        public static string EGR_COMPRESSION = "EGR";
        public static string MISFIRE = "Misfire";
        public static string FUEL_SYSTEM = "Fuel System";
        public static string COMPONENTS = "Components";
        /// <summary>
        /// Support bits for the continuous monitors occupy the low nibble of byte 3.
        /// </summary>
        public static byte MISFIRE_FLAG = 0x01;
        public static byte FUEL_SYSTEM_FLAG = 0x02;
        public static byte COMPONENTS_FLAG = 0x04;
        /// <summary>
        /// Each status bit equals its support bit shifted left by four, which lets the disabled
        /// check recover the support bit with a right shift of four.
        /// </summary>
        public static byte MISFIRE_STATUS_FLAG = 0x10;
        public static byte FUEL_SYSTEM_STATUS_FLAG = 0x20;
        public static byte COMPONENTS_STATUS_FLAG = 0x40;
        /// <summary>
        /// Spark-ignition flags, tested against both byte 4 and byte 5.
        /// </summary>
        public static byte CATALYST_FLAG = 0x01;
        public static byte HEATED_CATALYST_FLAG = 0x02;
        public static byte EVAP_SYSTEM_FLAG = 0x04;
        public static byte SECONDARY_AIR_FLAG = 0x08;
        public static byte O2_SENSOR_FLAG = 0x20;
        public static byte O2_SENSOR_HEATER_FLAG = 0x40;
        public static byte EGR_SPARK_FLAG = 0x80;
        /// <summary>
        /// Compression-ignition flags reuse some spark values, for example 0x01, so their meaning
        /// depends on IsSparkIgnitionType.
        /// </summary>
        public static byte NMHC_CATALYST_FLAG = 0x01;
        public static byte NOX_ABSORBER_FLAG = 0x02;
        public static byte BOOST_PRESSURE_FLAG = 0x08;
        public static byte EXHAUST_GAS_SENSOR_FLAG = 0x20;
        public static byte PM_FILTER_FLAG = 0x40;
        public static byte EGR_COMPRESSION_FLAG = 0x80;


        public String MonitorName { get; set; }
        public string MonitorStatus { get; set; }
        /// <summary>
        /// For continuous monitors this is the high-nibble status bit; for non-continuous monitors
        /// it is the same bit used for support.
        /// </summary>
        public byte StatusBitFlag { get; set; }

        /// <summary>
        /// Starts a monitor as Not_Supported. Either constructor replaces a null name with
        /// "Unknown".
        /// </summary>
        public ObdEmissionMonitor(String monitorName, byte statusBitFlag)
        {
            MonitorName = (monitorName == null) ? "Unknown" : monitorName;
            MonitorStatus = NOT_SUPPORTED;
            StatusBitFlag = statusBitFlag;
        }

        public ObdEmissionMonitor(String monitorName, String monitorStatus, byte statusBitFlag)
        {
            MonitorName = (monitorName == null) ? "Unknown" : monitorName;
            MonitorStatus = monitorStatus;
            StatusBitFlag = statusBitFlag;
        }

      
    }
}
