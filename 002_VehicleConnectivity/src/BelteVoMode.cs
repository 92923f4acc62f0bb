namespace VehicleConnectivity
{
    /// <summary>
    /// Beltevo interface modes
    /// </summary>
    public enum BelteVoMode
    {
        /// <summary>
        /// Beltevo not in use
        /// </summary>
        None,
        /// <summary>
        /// Beltevo interface polls the vehicle periodically to obtain the updated vehicle parameter values
        /// </summary>
        UpdateVehicleParameters,
        /// <summary>
        /// Beltevo interface executes the diagnostic command script
        /// </summary>
        ExecuteCommands
    }
}
