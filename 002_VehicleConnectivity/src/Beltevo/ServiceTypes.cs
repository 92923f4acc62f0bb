namespace VehicleConnectivity.Beltevo
{
    /// <summary>
    /// Values start at 1; zero matches no service type.
    /// </summary>
    public enum ServiceTypes
    {
        /// <summary>
        /// Send Command Only, no responsese expected
        /// </summary>
        SEND_ONLY = 0x01,

        /// <summary>
        /// Command sent, only first mathching response received with timeout
        /// </summary>
        SEND_RECV = 0x02,

        /// <summary>
        /// Command sent, multiple expected responses received with timeout.
        /// The second response timout starts when the first response received, and 
        /// exit the service when this timer expires. If a second response is not received
        /// after the first received, then its possible it wont have a next response and we exit.
        /// </summary>
        SEND_RECV_MULTIPLE = 0x03,

        /// <summary>
        /// Command sent, multiple expected responses received until no set timeout, recv timeout
        /// </summary>
        SEND_RECV_INFINITE = 0x04,

        /// <summary>
        /// No command sent over the bus, messages expected received with a timeout
        /// </summary>
        RECV_ONLY = 0x05
    }
}
