/*
 * Exception hierarchy for vehicle communication failures. Each subtype passes a default message,
 * an optional inner exception and an optional extra-information string to BeltevoException, which
 * keeps that string in ExtraInfo.
 */
using System;

namespace VehicleConnectivity.Util
{
    public class BeltevoException : Exception
    {
        /// <summary>
        /// Every argument is optional, so a bare throw carries the message "Beltevo Exception" and
        /// a null ExtraInfo.
        /// </summary>
        public BeltevoException(string message = "Beltevo Exception", Exception inner = null,
            string extraInfo = null): base(message, inner)
        {
            ExtraInfo = extraInfo; 
        }

        public String ExtraInfo { get; set; }
    }
    public class InvalidEcuResponseError : BeltevoException
    {
        /// <summary>
        /// The ECU's response text becomes the exception message.
        /// </summary>
        public InvalidEcuResponseError(string response,
            string extraInfo= null,
            Exception inner = null)
            : base(response, inner, extraInfo) { }
    }
    /// <summary>
    /// Exception thrown by the VSI when the ECU does not respond after specified timeout or retries
    /// </summary>
    public class NoRespEcu : BeltevoException
    {
        /// <summary>
        /// EcuId stays null when the caller does not say which ECU failed.
        /// </summary>
        public NoRespEcu(string ecuId = null, string message = "No response ECU",
            string extraInfo = null,
            Exception inner = null)
            : base(message, inner, extraInfo)
        {
            EcuId = ecuId;
        }

        public String EcuId { get; set; }
    }

    public class CanError : BeltevoException
    {
        public CanError(string message = "Vehicle CAN Bus Error",
            Exception inner = null, string extraInfo =null) : base(message, inner, extraInfo) { }
    }

    public class BusError : BeltevoException
    {
        public BusError(string message = "Vehicle Bus Error",
            Exception inner = null, string extraInfo = null) : base(message, inner, extraInfo) { }
    }

    public class BusInitException: BeltevoException
    {
        public BusInitException(string message = "Bus Init Error",
            Exception inner = null, string extraInfo = null) : base(message, inner, extraInfo) { }
    }

    public class EcuNegativeResp : BeltevoException
    {
        /// <summary>
        /// The negative response code is stored in ExtraInfo, not in a property of its own.
        /// </summary>
        public EcuNegativeResp(string respCode = null, string message = "Negative Response",
            Exception inner= null)
            : base(message, inner, respCode)
        {
        }
    }

    public class LossCommVCI : BeltevoException
    {
        /// <summary>
        /// The only type here without a default message; callers must pass one.
        /// </summary>
        public LossCommVCI(string message, Exception inner = null, string extraInfo = null)
            : base(message, inner, extraInfo) { }
    }
}
