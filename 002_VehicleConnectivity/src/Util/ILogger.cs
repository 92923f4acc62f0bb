namespace VehicleConnectivity.Util
{
    /// <summary>
    /// Callers only need the four level methods; whether output is produced or saved is governed by
    /// the two flags.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Specifies logging information if true
        /// </summary>
        bool Logging { get; set; }

        /// <summary>
        /// Specifies logging to file
        /// </summary>
        bool LogToFile { get; set; }

        /// <summary>
        /// Add to the logger with a verbose string
        /// </summary>
        /// <param name="infoString"></param>
        void LogVerbose(string infoString);

        /// <summary>
        /// Add to the logger with an information string
        /// </summary>
        /// <param name="infoString"></param>
        void LogInfo(string infoString);

        /// <summary>
        /// Add to the logger with an error string
        /// </summary>
        /// <param name="errString"></param>
        void LogError(string errString);

        /// <summary>
        /// Add to logger with a debug string
        /// </summary>
        /// <param name="errString"></param>
        void LogDebug(string errString);
    }
}
