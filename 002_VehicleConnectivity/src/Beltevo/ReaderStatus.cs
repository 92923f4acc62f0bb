namespace VehicleConnectivity.Beltevo
{
    /// <summary>
    /// Members have no explicit values, so their numbers follow declaration order; inserting one
    /// shifts any stored or compared values.
    /// </summary>
    public enum ReaderStatus
    {
        /// <summary>
        /// Reader Unlinitialized state
        /// </summary>
        UnInitialized,

        /// <summary>
        /// Reader initialized state
        /// </summary>
        Ready,

        /// <summary>
        /// Reader running
        /// </summary>
        Running,

        /// <summary>
        /// Reader stopped
        /// </summary>
        Stopped,

        /// <summary>
        /// Reader Error
        /// </summary>
        Error
    }
}
