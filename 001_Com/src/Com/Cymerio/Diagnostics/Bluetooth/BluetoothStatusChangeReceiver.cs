/*
 * Relays Bluetooth adapter and device broadcasts to the web page through the JavaScriptInterface
 * passed in at construction. Adapter on/off changes, link disconnections and bond changes each map
 * to a different bridge call, carrying either a status code or the device address. The context
 * must be the DiagnosticsProActivity, whose IsVisible flag decides whether the receiver
 * unregisters itself after a disconnect.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Android.Bluetooth;
using VehicleConnectivity;

namespace Com.Cymerio.Diagnostics.Bluetooth
{
    public class BluetoothStatusChangeReceiver : BroadcastReceiver
    {

      private JavaScriptInterface vcJSInterface;
      private Context mContext;
 
      public BluetoothStatusChangeReceiver (JavaScriptInterface inVCJSInterface, Context context)
      {
          vcJSInterface = inVCJSInterface;
          mContext = context;
      }

      public override void OnReceive (Context context, Intent intent)
      {
        string action = intent.Action;
        if (action.Equals ("android.bluetooth.adapter.action.STATE_CHANGED")) {
            int state = intent.GetIntExtra ("android.bluetooth.adapter.extra.STATE", int.MinValue);
            if (state == 10) { // BluetoothAdapter.STATE_OFF
                    Log.Debug ("Receiver Called : BluetoothAdapter", "BT is turning off");
                    vcJSInterface.onBTEnableActivityResultCallback (0);
            }
			else if (state == 12) {
				Log.Debug ("Receiver Called : BluetoothAdapter", "BT is turning on");
                vcJSInterface.onBTEnableActivityResultCallback (0);
            }
        } else if (action.Equals ("android.bluetooth.device.action.ACL_DISCONNECTED")) {
            Log.Debug ("Receiver Called: BluetoothDevice", "ACTION_ACL_DISCONNECTED");
            BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
            vcJSInterface.bluetoothStatusChangeReceiver (device.Address);
            // Once the activity has stopped, the receiver removes itself after reporting the
            // disconnect; OnStart registers it again, and OnDestroy tolerates it being gone.
            if (!((DiagnosticsProActivity)mContext).IsVisible ()) {
                mContext.UnregisterReceiver (this);
                return;
            }
        } else if (action.Equals ("android.bluetooth.device.action.BOND_STATE_CHANGED")) {
            Log.Debug ("Receiver Called: BluetoothDevice", "ACTION_BOND_STATE_CHANGED"+intent.GetIntExtra(BluetoothDevice.ExtraBondState, -1));
            if (intent.GetIntExtra (BluetoothDevice.ExtraBondState, -1) == (int)Bond.Bonded) {
				BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                vcJSInterface.pairedDeviceNotification (device.Address);
            }           
			if (intent.GetIntExtra (BluetoothDevice.ExtraBondState, -1) == (int)Bond.None) {
				BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                vcJSInterface.unpairedDeviceNotification (device.Address);
            }
        }
      }
    }
}
