/*
 * Static connectivity helpers that cannot be instantiated. One method asks the system
 * ConnectivityManager directly; the other two write and read a process-wide flag that a broadcast
 * receiver updates. The flag starts false and is not tied to the direct query, so the two answers
 * can differ until a broadcast arrives.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Net;
using Android.Content.PM;
using Android.Webkit;
using Org.Json;

namespace Com.Cymerio.Diagnostics.Net
{
    public class NetworkUtility
    {
        private NetworkUtility()
        {
            throw new NotSupportedException("This class is non-instantiable");
        }

        public static bool isNetworkAvailable(Context context)
        {
            ConnectivityManager connectivityManager
                  = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
            // A null active network means there is no network, so the result is false.
            if (activeNetworkInfo != null && activeNetworkInfo.IsConnected)
            {
                return true;
            }
            return false;
        }
        static bool NETWORK_STATUS = false;

        public static void updateNetworkStatus(bool networkStatus)
        {
            NETWORK_STATUS = networkStatus;
        }

        public static bool getUpdatedNetworkStatus()
        {
            return NETWORK_STATUS;
        }
    }
}
