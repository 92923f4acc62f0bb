namespace VehicleConnectivity
{
    /// <summary>
    /// Explicit values start at 1; the misspelled member name stays as is because callers refer to
    /// it.
    /// </summary>
    public enum VehicleTypes : int
    {
        Spark = 1,
        Compression = 2,
        Hybird = 3,
        AllElectric = 4
    }
}
