/*
 * Listens for connectivity broadcasts and stores the inverse of the intent's "noConnectivity" flag
 * as NetworkUtility's shared status.
 */
using Android.Content;
using Com.Cymerio.Diagnostics.Util;

namespace Com.Cymerio.Diagnostics.Net {
    public class NetworkChangeReceiver : BroadcastReceiver {
        public override void OnReceive(Context context, Intent intent) {
            var noConnection = intent.GetBooleanExtra("noConnectivity", false);
            NetworkUtility.updateNetworkStatus(!noConnection);
        }
    }
}
