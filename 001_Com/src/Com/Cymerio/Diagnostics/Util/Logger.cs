/*
 * Implements the connectivity library's ILogger by writing each message to the Android log under
 * AppTag, at verbose, info, error or debug level. Logging is a master switch: when it is false,
 * nothing is written anywhere. When both Logging and LogToFile are true, the same text also goes
 * to Storage.SendToFile, without level or tag. The parameterless constructor turns logging on,
 * turns file output off and uses an empty tag.
 */
using System;

using Android.OS;
using Java.IO;
using Android.Util;

using VehicleConnectivity.Util;

namespace Com.Cymerio.Diagnostics.Util
{
    public class Logger : Java.Lang.Object, ILogger
    {
        public string AppTag { get; set; }
        public bool Logging { get; set; }
        public bool LogToFile { get; set; }

        private File localFile;

        public Logger()
        {
            localFile = Android.OS.Environment.ExternalStorageDirectory;
            Logging = true;
            LogToFile = false;
            AppTag = "";
        }

        /// <summary>
        /// Sets all three switches at once; they can also be changed later through the properties,
        /// and each call reads their current values.
        /// </summary>
        public Logger(string appTag, bool logging, bool logToFile)
        {
            localFile = Android.OS.Environment.ExternalStorageDirectory;
            Logging = logging;
            LogToFile = logToFile;
            AppTag = appTag;
        }

        /// <summary>
        /// All four log methods follow the same pattern, and only the Android log level differs.
        /// </summary>
        public void LogVerbose(string infoString)
        {
            if (Logging)
            {
                Android.Util.Log.Verbose(AppTag, infoString);

                if (LogToFile)
                {
                    Storage.SendToFile(infoString);
                }
            }
        }

        public void LogInfo(string infoString)
        {
            if (Logging)
            {
                Android.Util.Log.Info(AppTag, infoString);

                if (LogToFile)
                {
                    Storage.SendToFile(infoString);
                }
            }
        }

        public void LogError(string errString)
        {
            if (Logging)
            {
                Android.Util.Log.Error(AppTag, errString);

                if (LogToFile)
                {
                    Storage.SendToFile(errString);
                }
            }
        }

        public void LogDebug(string errString)
        {
            if (Logging)
            {
                Android.Util.Log.Debug(AppTag, errString);

                if (LogToFile)
                {
                    Storage.SendToFile(errString);
                }
            }
        }
    }
}
