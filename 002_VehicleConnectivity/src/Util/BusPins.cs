namespace VehicleConnectivity.Util
{
    /// <summary>
    /// Value packs the pin pair as high byte and low byte, e.g. pins 6 and 14 make 6*256+14 = 1550.
    /// These values match the pin constants in BeltevoUtil.
    /// </summary>
    public sealed class BusPins
    {
        public static readonly BusPins J1962_PIN_2 = new BusPins(2, "PIN_2");
        public static readonly BusPins J1962_PINS_2_10 = new BusPins(522, "PINS_2_10");
        public static readonly BusPins J1962_PINS_7_15 = new BusPins(1807, "PINS_7_15");
        public static readonly BusPins J1962_PINS_6_14 = new BusPins(1550, "PINS_6_14");
        public static readonly BusPins J1962_PINS_3_11 = new BusPins(779, "PINS_3_11");
        public static readonly BusPins J1962_PINS_12_13 = new BusPins(3085, "PINS_12_13");
        /// <summary>
        /// A single pin in the high byte: 1*256 = 256.
        /// </summary>
        public static readonly BusPins J1962_PIN_1 = new BusPins(256, "PIN_1");
        public static readonly BusPins J1962_UNDEF = new BusPins(0xFFFF, "PINS_UNDEF");


        public string DisplayText { get; private set; }
        public uint Value { get; private set; }

        private BusPins(uint value, string name)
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
