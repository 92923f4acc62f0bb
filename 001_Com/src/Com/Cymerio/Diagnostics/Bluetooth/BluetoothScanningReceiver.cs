/*
 * Turns each Bluetooth discovery result into a small JSON object and hands it to the web page's
 * script bridge. OnReceive reacts only to the device-found broadcast and builds a name/deviceId
 * map. It relies on the context given to the constructor being the hosting DiagnosticsProActivity,
 * whose JScriptInterface receives the JSON.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Util;
using Newtonsoft.Json;
using Android.Bluetooth;
using VehicleConnectivity;
using VehicleConnectivity.Util;

namespace Com.Cymerio.Diagnostics.Bluetooth
{
    public class BluetoothScanningReceiver : BroadcastReceiver
    {
        private Context mContext;

        public BluetoothScanningReceiver(Context context)
        {
            mContext = context;
        }


        public override void OnReceive (Context context, Intent intent)
      	{
        	string action = intent.Action;
        	if (BluetoothDevice.ActionFound.Equals (action)) { // When discovery finds a device
            	// Get the BluetoothDevice object from the Intent
            	BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
				Dictionary<string,object>dict = new Dictionary<string, object> ();
				Log.Info("BT Receiver", "BT Device: Name: "+device.Name+ " Address: "+device.Address+" Major Class: "+device.BluetoothClass.MajorDeviceClass);
				string deviceName = device.Name;
				// A device that reports no name, or an empty one, is listed under its hardware
				// address, so the name field is never blank.
				if (deviceName == null || deviceName.Equals ("")) {
					deviceName = device.Address;
				}
				dict.Add ("name", deviceName);
				dict.Add ("deviceId", device.Address);
				string bluetoothDevices = Utilities.MapToJSON (dict);
				DiagnosticsProActivity activity = (DiagnosticsProActivity) mContext;
				activity.JScriptInterface.onBTScanningResultCallback (bluetoothDevices);
        	}
      	}  
    }

}
