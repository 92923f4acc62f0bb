namespace VehicleConnectivity
{
    /// <summary>
    /// Beltevo Device Interface
    /// </summary>
    public enum BELTEVO_Interface
    {
        /// <summary>
        /// Bluetooth Interface
        /// </summary>
        Bluetooth = 1,

        /// <summary>
        /// WiFi Interface
        /// </summary>
        WiFi = 2,

        /// <summary>
        /// USB Interface
        /// </summary>
        USB = 3
    }
}
