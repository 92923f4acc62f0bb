/*
 * Fixed set of baud rates, each pairing a numeric Value in baud with a DisplayText that is its
 * decimal form, e.g. BR_500Kbps holds 500000 and "500000".
 */
namespace VehicleConnectivity.Util
{
    /// <summary>
    /// The private constructor limits instances to the static fields, so they can be compared by
    /// reference.
    /// </summary>
    public sealed class BaudRates
    {
        public static readonly BaudRates BR_9600 = new BaudRates(9600, "9600");
        public static readonly BaudRates BR_10400 = new BaudRates(10400, "10400");
        public static readonly BaudRates BR_41600 = new BaudRates(41666, "41666");
        public static readonly BaudRates BR_500Kbps = new BaudRates(500000, "500000");
        public static readonly BaudRates BR_33Kbps = new BaudRates(33333, "33333");
        public static readonly BaudRates BR_125Kbps = new BaudRates(125000, "125000");
        public static readonly BaudRates BR_250Kbps = new BaudRates(250000, "250000");

        public string DisplayText { get; private set; }
        public uint Value { get; private set; }

        private BaudRates(uint value, string name)
        {
            DisplayText = name;
            Value = value;
        }

        public override string ToString()
        {
            return DisplayText;
        }
    }
}
