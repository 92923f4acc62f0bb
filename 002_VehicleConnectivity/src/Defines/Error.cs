/*
 * Defines a closed set of error values, each pairing a numeric code with a display message, and
 * maps raw integer codes back to them. Codes fall in three ranges: general results at 0, -1, -2
 * and from 0x0100, OBD command and bus errors from 0x0700, and device communication errors from
 * 0x0800. The constructor is private, so the static readonly fields are the only instances, and
 * getError returns one of those same objects; callers can therefore compare results by reference
 * as well as by Code. getErrorMessage is a thin wrapper over getError for callers that only need
 * text.
 */
using System.Linq;

namespace VehicleConnectivity.Defines
{
    /// <summary>
    /// Sealed, so no subclass can add instances outside the fixed set below.
    /// </summary>
    public sealed class Error
    {
        // The Message property can be set privately.
        public string Message { get; private set; }
        /// <summary>
        /// Code has a public setter on shared static instances; assigning it changes what getError
        /// matches for every caller in the process, since each branch compares against the live
        /// Code property.
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Private: only the field initializers below call it, and they run in declaration order on
        /// first use of the class, before getError can read any of them.
        /// </summary>
        private Error(int inErrorCode, string inMessage)
        {
            Code = inErrorCode;
            Message = inMessage;
        }

        /// <summary>
        /// Compares errorCode against each instance's Code in turn and returns the first match; a
        /// code matching none, such as 5, yields ERROR_UNKNOWN. Because the first match wins, two
        /// instances sharing a Code would make the later one unreachable through this lookup.
        /// </summary>
        public static Error getError(int errorCode)
        {
            // Starting from ERROR_UNKNOWN means any unmatched code, including negative values
            // other than -1 and -2, falls through to it without a final else.
            Error e = Error.ERROR_UNKNOWN;

            // Example: 0x0708 (1800) fails the earlier tests and matches ERR_NEG_RESP, whose Code
            // is 0x0700 + 8.
            if (errorCode == Error.SUCCESS.Code)
                e = Error.SUCCESS;
            else if (errorCode == Error.ERR_FAILED.Code)
                e = Error.ERR_FAILED;
            else if (errorCode == Error.ERROR_UNKNOWN.Code)
                e = Error.ERROR_UNKNOWN;
            else if (errorCode == Error.BELTEVO_ERR_FAILED.Code)
                e = Error.BELTEVO_ERR_FAILED;
            else if (errorCode == Error.ERR_VALUE_OUT_OF_RANGE.Code)
                e = Error.ERR_VALUE_OUT_OF_RANGE;
            else if (errorCode == Error.ERR_MODE_NOT_SUPPORTED.Code)
                e = Error.ERR_MODE_NOT_SUPPORTED;
            else if (errorCode == Error.ERR_NEG_RESP.Code)
                e = Error.ERR_NEG_RESP;
            else if (errorCode == Error.ERR_NEG_RESP_NOT_SUPPORTED.Code)
                e = Error.ERR_NEG_RESP_NOT_SUPPORTED;
            else if (errorCode == Error.ERR_NEG_RESP_OUT_OF_RANGE.Code)
                e = Error.ERR_NEG_RESP_OUT_OF_RANGE;
            else if (errorCode == Error.ERR_RESPONSE_PENDING.Code)
                e = Error.ERR_RESPONSE_PENDING;
            else if (errorCode == Error.ERR_NEG_RESP_CONDITIONS.Code)
                e = Error.ERR_NEG_RESP_CONDITIONS;
            else if (errorCode == Error.ERR_CODES_NOT_CLEARED.Code)
                e = Error.ERR_CODES_NOT_CLEARED;
            else if (errorCode == Error.ERR_CODES_NOT_CLEARED_CONDITIONS.Code)
                e = Error.ERR_CODES_NOT_CLEARED_CONDITIONS;
            else if (errorCode == Error.ERR_INVALID_PARAMETERS.Code)
                e = Error.ERR_INVALID_PARAMETERS;
            else if (errorCode == Error.ERR_INVALID_PROTOCOL_ID.Code)
                e = Error.ERR_INVALID_PROTOCOL_ID;
            else if (errorCode == Error.ERR_BUS_PIN_INVALID.Code)
                e = Error.ERR_BUS_PIN_INVALID;
            else if (errorCode == Error.ERR_INVALID_BAUDRATE.Code)
                e = Error.ERR_INVALID_BAUDRATE;
            else if (errorCode == Error.ERR_NO_RESP_ECU.Code)
                e = Error.ERR_NO_RESP_ECU;
            else if (errorCode == Error.ERR_NEG_RESP.Code)
                e = Error.ERR_NEG_RESP;
            else if (errorCode == Error.ERR_DEVICE_IN_USE.Code)
                e = Error.ERR_DEVICE_IN_USE;
            else if (errorCode == Error.ERR_DEVICE_NOT_CONNECTED.Code)
                e = Error.ERR_DEVICE_NOT_CONNECTED;
            else if (errorCode == Error.ERR_BUFFER_EMPTY.Code)
                e = Error.ERR_BUFFER_EMPTY;
            else if (errorCode == Error.ERR_BUFFER_OVERFLOW.Code)
                e = Error.ERR_BUFFER_OVERFLOW;
            else if (errorCode == Error.COM_ERR_ACTION_CANCELED.Code)
                e = Error.COM_ERR_ACTION_CANCELED;
            else if (errorCode == Error.COM_DEVICE_INCORRECT_ADDRESS.Code)
                e = Error.COM_DEVICE_INCORRECT_ADDRESS;
            else if (errorCode == Error.COM_DEVICE_CONNECT_SOCKET_FAILED.Code)
                e = Error.COM_DEVICE_CONNECT_SOCKET_FAILED;
            else if (errorCode == Error.COM_DEVICE_DISCONNECT_SOCKET_FAILED.Code)
                e = Error.COM_DEVICE_DISCONNECT_SOCKET_FAILED;
            else if (errorCode == Error.COM_DEVICE_SOCKET_NOT_CONNECTED.Code)
                e = Error.COM_DEVICE_SOCKET_NOT_CONNECTED;
            else if (errorCode == Error.COM_DEVICE_SCANNING_FAILED.Code)
                e = Error.COM_DEVICE_SCANNING_FAILED;
            else if (errorCode == Error.COM_ERR_FAILED.Code)
                e = Error.COM_ERR_FAILED;
            else if (errorCode == Error.ERR_INIT_FAILED.Code)
                e = Error.ERR_INIT_FAILED;
            else if (errorCode == Error.ERR_TRANSMIT_ERROR.Code)
                e = Error.ERR_TRANSMIT_ERROR;
            else if (errorCode == Error.COM_BT_NOT_SUPPORTED.Code)
                e = Error.COM_BT_NOT_SUPPORTED;
            else if (errorCode == Error.COM_BT_NOT_ENABLED.Code)
                e = Error.COM_BT_NOT_ENABLED;
            else if (errorCode == Error.COM_PORT_NUMBER_INCORRECT.Code)
                e = Error.COM_PORT_NUMBER_INCORRECT;
            else if (errorCode == Error.ERR_RESOURCE_NOT_AVAILABLE.Code)
                e = Error.ERR_RESOURCE_NOT_AVAILABLE;
            else if (errorCode == Error.ERR_INVALID_RESPONSE.Code)
                e = Error.ERR_INVALID_RESPONSE;
            else if (errorCode == Error.JSON_SERIALIZATION_ERR.Code)
                e = Error.JSON_SERIALIZATION_ERR;
            else if (errorCode == Error.JSON_DESERIALIZATION_ERR.Code)
                e = Error.JSON_DESERIALIZATION_ERR;
            
            // Always one of the shared static instances, never a new Error.
            return e;
        }

        /// <summary>
        /// Resolves through getError, so it never returns null for these instances: 0 gives
        /// "Success", -1 "General Failure" and any unmatched value "Unknown Error".
        /// </summary>
        public static string getErrorMessage(int errorCode)
        {
            return getError(errorCode).Message;
        }

        // General OBD comm layer errors
        private const int _BASE_ERROR = 0x0100;
        /// <summary>
        /// The private base constants set each range; a new error needs an unused offset from the
        /// matching base and its own branch in getError, or a lookup of its code returns
        /// ERROR_UNKNOWN.
        /// </summary>
        public static readonly Error SUCCESS = new Error(0, "Success");
        public static readonly Error ERR_FAILED = new Error(-1, "General Failure");
        public static readonly Error ERROR_UNKNOWN = new Error(-2, "Unknown Error");
        /// <summary>
        /// The JSON errors sit at 0x0100 and 0x0101, which is 256 and 257.
        /// </summary>
        public static readonly Error JSON_SERIALIZATION_ERR = new Error(_BASE_ERROR, "JSON Serialization Error");
        public static readonly Error JSON_DESERIALIZATION_ERR = new Error(_BASE_ERROR + 1, "JSON DeSerialization Error");

        // BELTEVO level errors
        private const int _OBD_COMMAND_FAILED_BASE = 0x0700;
        /// <summary>
        /// OBD command errors start at 0x0700 (1792). Offsets are not in declaration order here,
        /// for example ERR_RESOURCE_NOT_AVAILABLE is +13 and ERR_INVALID_PARAMETERS +3, so check
        /// the numbers rather than the position when picking a new one.
        /// </summary>
        public static readonly Error BELTEVO_ERR_FAILED = new Error(_OBD_COMMAND_FAILED_BASE, "General BELTEVO Failure");
        /// <summary>
        /// Messages are not unique: this one and ERR_INVALID_PARAMETERS carry the same text, so
        /// only Code tells them apart.
        /// </summary>
        public static readonly Error ERR_VALUE_OUT_OF_RANGE = new Error(_OBD_COMMAND_FAILED_BASE + 1, "OBD command not supported for this vehicle.");
        public static readonly Error ERR_MODE_NOT_SUPPORTED = new Error(_OBD_COMMAND_FAILED_BASE + 2, "OBD command not found for specified PID and MODE.");
        public static readonly Error ERR_RESOURCE_NOT_AVAILABLE = new Error(_OBD_COMMAND_FAILED_BASE + 13, "Resource not available.");
        public static readonly Error ERR_INVALID_RESPONSE = new Error(_OBD_COMMAND_FAILED_BASE + 14, "Invalid response.");
        public static readonly Error ERR_INVALID_PARAMETERS = new Error(_OBD_COMMAND_FAILED_BASE + 3, "OBD command not supported for this vehicle.");

        public static readonly Error ERR_INVALID_PROTOCOL_ID = new Error(_OBD_COMMAND_FAILED_BASE + 4, "Vehicle does not support this protocol");
        public static readonly Error ERR_BUS_PIN_INVALID = new Error(_OBD_COMMAND_FAILED_BASE + 5, "Invalid bus pin(s)");
        public static readonly Error ERR_INVALID_BAUDRATE = new Error(_OBD_COMMAND_FAILED_BASE + 6, "Unsupported baud rate");
        public static readonly Error ERR_NO_RESP_ECU = new Error(_OBD_COMMAND_FAILED_BASE + 7, "No response from ECU");
        public static readonly Error ERR_NEG_RESP = new Error(_OBD_COMMAND_FAILED_BASE + 8, "Negative response received");
        public static readonly Error ERR_NEG_RESP_NOT_SUPPORTED = new Error(_OBD_COMMAND_FAILED_BASE + 16, "Negative response - not supported");
        public static readonly Error ERR_NEG_RESP_OUT_OF_RANGE = new Error(_OBD_COMMAND_FAILED_BASE + 17, "Negative response - out of range");
        public static readonly Error ERR_NEG_RESP_CONDITIONS = new Error(_OBD_COMMAND_FAILED_BASE + 18, "Negative response - conditions not correct");

        /// <summary>
        /// Response pending uses offset 22, the highest in this range, giving 0x0716 (1814).
        /// </summary>
        public static readonly Error ERR_RESPONSE_PENDING = new Error(_OBD_COMMAND_FAILED_BASE + 22, "No response - response pending");

        public static readonly Error ERR_CODES_NOT_CLEARED = new Error(_OBD_COMMAND_FAILED_BASE + 19, "Codes were not cleared");
        public static readonly Error ERR_CODES_NOT_CLEARED_CONDITIONS = new Error(_OBD_COMMAND_FAILED_BASE + 20, "Codes not cleared conditions not correct");

        public static readonly Error ERR_DEVICE_IN_USE = new Error(_OBD_COMMAND_FAILED_BASE + 9, "Device in use");
        public static readonly Error ERR_DEVICE_NOT_CONNECTED = new Error(_OBD_COMMAND_FAILED_BASE + 10, "Not connected to OBD Device");
        public static readonly Error ERR_BUFFER_EMPTY = new Error(_OBD_COMMAND_FAILED_BASE + 11, "No Messages");
        public static readonly Error ERR_BUFFER_OVERFLOW = new Error(_OBD_COMMAND_FAILED_BASE + 12, "Buffer overflow");
        
        public static readonly Error ERR_TRANSMIT_ERROR = new Error(_OBD_COMMAND_FAILED_BASE + 15, "Tramission Error");
        public static readonly Error ERR_INIT_FAILED = new Error(_OBD_COMMAND_FAILED_BASE + 21, "Bus Initialization Error");

        // BELTEVO COM layer specific errors
        private const int _COM_BASE_ERROR = 0x0800;
        /// <summary>
        /// Communication errors start at 0x0800 (2048); COM_PORT_NUMBER_INCORRECT is 0x080A (2058).
        /// </summary>
        public static readonly Error COM_ERR_FAILED = new Error(_COM_BASE_ERROR, "General Device Comm Failure");
        public static readonly Error COM_BT_NOT_SUPPORTED = new Error(_COM_BASE_ERROR + 1, "Device does not support Bluetooth.");
        public static readonly Error COM_BT_NOT_ENABLED = new Error(_COM_BASE_ERROR + 2, "Device does not have Bluetooth enabled.");
        public static readonly Error COM_ERR_ACTION_CANCELED = new Error(_COM_BASE_ERROR + 3, "User cancelled connection attempt");
        public static readonly Error COM_DEVICE_INCORRECT_ADDRESS = new Error(_COM_BASE_ERROR + 4, "Address is incorrect.");
        public static readonly Error COM_DEVICE_CONNECT_SOCKET_FAILED = new Error(_COM_BASE_ERROR + 5, "Socket connect failed, please try connecting again.");
        public static readonly Error COM_DEVICE_DISCONNECT_SOCKET_FAILED = new Error(_COM_BASE_ERROR + 6, "Socket disconnect failed.");
        public static readonly Error COM_DEVICE_SOCKET_NOT_CONNECTED = new Error(_COM_BASE_ERROR + 7, "Socket not connected, please try connecting again.");
        public static readonly Error COM_DEVICE_SCANNING_FAILED = new Error(_COM_BASE_ERROR + 8, "Device scanning failed, please try scanning again.");
        public static readonly Error COM_PORT_NUMBER_INCORRECT = new Error(_COM_BASE_ERROR + 10, "Port number is incorrect.");
    }
}
