/*
 * Implements ILogger with an application tag and the Logging and LogToFile switches, all set by
 * the constructor or public properties; both switches default to false, and each of the four log
 * methods checks Logging.
 */
using VehicleConnectivity.Util;

namespace VehicleConnectivity.Beltevo
{
  public class NativeLogger : ILogger
  {
    public NativeLogger(string appTag, bool logging = false, bool logToFile = false)
    {
      Logging = logging;
      LogToFile = logToFile;
      AppTag = appTag;
    }

    public void LogVerbose(string infoString)
    {
      if (Logging)
      {
      }
    }

    public void LogInfo(string infoString)
    {
      if (Logging)
      {
      }
    }

    public void LogError(string errString)
    {
      if (Logging)
      {
      }
    }

    public void LogDebug(string errString)
    {
      if (Logging)
      {
      }
    }

    public string AppTag { get; set; }
    public bool Logging { get; set; }
    public bool LogToFile { get; set; }
  }
}
