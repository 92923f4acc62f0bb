namespace VehicleConnectivity
{
    /// <summary>
    /// Explicit values start at 1.
    /// </summary>
    public enum VehicleTypes : int
    {
        Spark = 1,
        Compression = 2,
        Hybrid = 3,
        AllElectric = 4
    }
}
