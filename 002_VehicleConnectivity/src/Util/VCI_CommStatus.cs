/*
 * Fixed set of five connection states for the vehicle communication interface, each with a numeric
 * Status from 1 to 5 and a display text that ToString returns.
 */
using System;

namespace VehicleConnectivity.Util
{
    /// <summary>
    /// The private constructor limits instances to these static fields, so states are compared by
    /// reference.
    /// </summary>
    public sealed class VCI_CommStatus
    {
        public static readonly VCI_CommStatus Not_Connected = new VCI_CommStatus(1, "Not Connected");
        public static readonly VCI_CommStatus Connected = new VCI_CommStatus(2, "Connected");
        public static readonly VCI_CommStatus No_Communications = new VCI_CommStatus(3, "No Communications");
        public static readonly VCI_CommStatus Lost_Communications = new VCI_CommStatus(4, "Lost Communication");
        public static readonly VCI_CommStatus Unknown = new VCI_CommStatus(5, "Unknown");
 
        // Public Properties
        public String VCI_Status { get; private set; }
        /// <summary>
        /// Numeric code of the state, from 1 for Not_Connected to 5 for Unknown.
        /// </summary>
        public uint Status { get; private set; }

        // Constructors
        private VCI_CommStatus(uint value, String name)
        {
            VCI_Status = name;
            Status = value;
        }

        public override string ToString()
        {
            return VCI_Status;
        }
    }
}
