using Android.Bluetooth;
using Android.Content;
using Android.Util;
using Com.Cymerio.Diagnostics.Bluetooth;
using Com.Cymerio.Diagnostics.Util;
using Diagnostics.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using VehicleConnectivity;
using VehicleConnectivity.Util;
using VehicleConnectivity.Defines;
using JavaUtil = Java.Util;

namespace Com.Cymerio.Diagnostics.Beltevo
{
	/// <summary>
	/// This class provides the basic services to connect to a BlueTooth ELM327
	/// or equivalent vehicle communications interface (VCI).
	/// </summary>
	public class Android_BT_Connection : IConnection
	{
		/// <summary>
		/// Static switch, so it affects every connection created afterwards; true selects the
		/// reflective createRfcommSocket path.
		/// </summary>
		public static bool AlternateConnect = false;
		protected JavaUtil.UUID MY_UUID;
		protected BluetoothAdapter BT_Adapter;
		protected BluetoothSocket BT_Socket;
		protected BluetoothScanningReceiver ScanningReceiver;
		protected Context AppContext;
		protected string TAG;
		protected object lockObject = new object();
		string macAddress; 
		public string DeviceId { get { return macAddress;  } set { macAddress = value; } }
		public string XtraInfo { get; set; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="appContext">the application context</param>
        public Android_BT_Connection(Context appContext)
		{
			// Standard Serial Port Profile UUID, the service record used by the insecure RFCOMM
			// socket path.
			MY_UUID = JavaUtil.UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");
			BT_Adapter = BluetoothAdapter.DefaultAdapter;
			AppContext = appContext;
			TAG = "Bluetooth Connection";
			BT_Socket = null;
			macAddress = null;
		}
		/// <summary>
		/// Returns string containing interface information, such as 
		/// device name, mac address, etc.
		/// </summary>
		public string GetInterfaceInfo()
		{
			string address = BT_Adapter.Address;
			string name = BT_Adapter.Name;

			return "My Device Info: " + name + " : " + address;
		}

		/// <summary>
		/// Passes the Stream used to access the input stream of the interface
		/// </summary>
		public Stream GetInputStream()
		{
			Stream vciInputStream = null;
			if (BT_Socket != null)
			{
				vciInputStream = BT_Socket.InputStream;
			}
			return vciInputStream;
		}

		/// <summary>
		/// Passes the Stream used to access the output stream of the interface
		/// </summary>
		public Stream GetOutputStream()
		{
			Stream vciOutputStream = null;
			if (BT_Socket != null)
			{
				vciOutputStream = BT_Socket.OutputStream;
			}
			return vciOutputStream;
		}

		/// <summary>
		/// Returns a flag indicating a device has the Bluetooth interface.
		/// Not all Android devices have a Bluetooth interface.
		/// </summary>
		/// <returns>success - True if device has bluetooth, otherwise False</returns>
		public bool IsInterfaceAvailable()
		{
			if (BluetoothAdapter.DefaultAdapter != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a flag indicating if the bluetooth interface is enabled/active.
		/// Bluetooth must be enabled by the user or in the application before communicating
		/// over Bluetooth.
		/// </summary>
		/// <returns>success - True if device has bluetooth, otherwise False</returns>
		public bool IsInterfaceEnabled()
		{
			if (IsInterfaceAvailable())
			{
				if (BluetoothAdapter.DefaultAdapter.IsEnabled)
				{
					return true;
				}
				return false;
			}
			return false;
		}

	    /// <summary>
	    /// Registers the scanning receiver and starts scanning for available devices
	    /// </summary>
	    /// <returns>Error code - 0 for Success</returns>
	    public int StartDeviceDiscovery()
		{
			// A null AppContext is not returned early; RegisterReceiver then throws, and the catch
			// reports ERR_FAILED.
			int error = Error.ERR_FAILED.Code;
			try
			{
				if (AppContext == null)
				{
					error = Error.COM_DEVICE_SCANNING_FAILED.Code;
				}
				// A new receiver is made on each call; the previous one is unregistered first.
				if (ScanningReceiver != null)
					CancelDeviceDiscovery();
				ScanningReceiver = new BluetoothScanningReceiver(AppContext);
				lock (lockObject)
				{
					// Register receiver for scanning for available devices
					IntentFilter filter = new IntentFilter(BluetoothDevice.ActionFound);
					AppContext.RegisterReceiver(ScanningReceiver, filter);
					BT_Adapter.StartDiscovery();
					error = Error.SUCCESS.Code;
				}
			}
			catch (Exception e)
			{
				if (e != null)
				{
					Log.Error(TAG, e.Message);
				}
				error = Error.ERR_FAILED.Code;
			}
			return error;
		}

	    /// <summary>
	    /// Cancels scanning for available devices, and removes scanning receiver
	    /// </summary>
	    /// <returns>Error code - 0 for Success</returns>
	    public int CancelDeviceDiscovery()
		{
			int error = Error.ERR_FAILED.Code;
			try
			{
				if (AppContext == null)
				{
					error = Error.COM_DEVICE_SCANNING_FAILED.Code;
				}
				// Nothing was ever registered, so there is nothing to cancel.
				if (ScanningReceiver == null)
				{
					return Error.SUCCESS.Code;
				}
				lock (lockObject)
				{
					BT_Adapter.CancelDiscovery();
					AppContext.UnregisterReceiver(ScanningReceiver);
					ScanningReceiver = null;
					error = Error.SUCCESS.Code;
				}
			}
			catch (Exception e)
			{
				if (e != null)
				{
					Log.Error(TAG, e.Message);
				}
				error = Error.ERR_FAILED.Code;
			}
			return error;
		}

	    /// <summary>
	    /// Returns a list of all paired devices in JSON format
	    /// strings are formatted as follows:
	    /// {"name":"device name1","deviceId":"device mac address1"}, 
	    /// {"name":"device name2","deviceId":"device mac address2"}
	    /// </summary>
	    /// <returns>string - Paired device list in JSON format, or null if no devices</returns>
	    public string GetAvailableDevicesList()
		{
			if (BT_Adapter == null)
			{
				Log.Error(TAG, "BT_Adapter is null");
				return null;
			}
			ICollection<BluetoothDevice> deviceList = BT_Adapter.BondedDevices;
			// Returns null rather than an empty JSON list when nothing is paired.
			if (deviceList.Count > 0)
			{
				// Add paired devices
				List<Dictionary<String, Object>> pairedList = new List<Dictionary<string, object>>();

				foreach(BluetoothDevice device in deviceList) {

					// Add paired device
					Dictionary<String, Object> deviceMap = new Dictionary<string, object>();
					// A name stored in settings under the device's MAC address replaces the
					// Bluetooth name; a blank stored value falls back to device.Name.
					string name = Storage.GetString(device.Address);
					deviceMap.Add("name", string.IsNullOrWhiteSpace(name) ? device.Name : name);

					deviceMap.Add("deviceId", device.Address);
					pairedList.Add(deviceMap);
				}

				return Utilities.MapListToJSON(pairedList);
			}
			return null;
		}

		/// <summary>
		/// Creates BT_Socket using the stored device mac address and VCI_DEVICE_UUID
		/// 
		/// Returns	<see cref="Defines.Error.SUCCESS"/> - passed successfully, connection created
		///         <see cref="Defines.Error.ERR_FAILED"/> - generic error
		///         <see cref="Defines.Error.COM_BT_NOT_SUPPORTED"/> - interface is not supported
		///         <see cref="Defines.Error.COM_BT_NOT_ENABLED"/> - interface is not enabled
		///         <see cref="Defines.Error.COM_DEVICE_INCORRECT_ADDRESS"/> - macAddress is incorrect
		///         <see cref="Defines.Error.ERR_DEVICE_IN_USE"/> - the currently connected device
		///         <see cref="Defines.Error.COM_DEVICE_CONNECT_SOCKET_FAILED"/> - failed to create BT_Socket
		/// </summary>
		/// <returns></returns>
		protected int OpenConnection()
		{
			int error = Error.ERR_FAILED.Code;

			// Check for Bluetooth Support
			if (!IsInterfaceAvailable())
			{
				error = Error.COM_BT_NOT_SUPPORTED.Code;
				return error;
			}

			// Check if BT is enabled
			if (!IsInterfaceEnabled())
			{
				error = Error.COM_BT_NOT_ENABLED.Code;
				return error;
			}

			// Validates the address before GetRemoteDevice, which throws ArgumentException on a
			// malformed one.
			if (macAddress == null || !BluetoothAdapter.CheckBluetoothAddress(macAddress))
			{
				error = Error.COM_DEVICE_INCORRECT_ADDRESS.Code;
				return error;
			}

			if (BT_Socket != null)
			{
				// A socket that has streams is treated as busy even when it is not connected, so a
				// stale socket blocks reopening until DisconnectVci clears it.
				if (BT_Socket.IsConnected || BT_Socket.InputStream != null)
				{
					error = Error.ERR_DEVICE_IN_USE.Code;
					return error;
				}
			}
			BluetoothDevice btDevice = null;
			try
			{
				// Generate the Tx and Rx streams
				btDevice = BT_Adapter.GetRemoteDevice(macAddress);
				if (btDevice == null)
				{
					error = Error.ERR_FAILED.Code;
				}

				if (AlternateConnect)
				{
					// Looks up createRfcommSocket by name through Java reflection; it is invoked
					// with channel 1.
					var methods = btDevice.Class.GetMethods();
                    Java.Lang.Reflect.Method m = null;
					foreach (var method in methods)
					{
						if (method.Name == "createRfcommSocket")
						{
							m = method;
							break;
						}
					}
					if (m != null)
					{
						// When no such method is found, BT_Socket keeps its previous value and
						// SUCCESS is still returned.
						BT_Socket = (BluetoothSocket)m.Invoke(btDevice, 1);
					}
				}
				else
				{
					BT_Socket = btDevice.CreateInsecureRfcommSocketToServiceRecord(MY_UUID);
				}

				error = Error.SUCCESS.Code;
			}
			catch (System.ArgumentException)
			{
				//You passed null for the device address. 
				error = Error.COM_DEVICE_INCORRECT_ADDRESS.Code;
			}
			catch (Java.IO.IOException)
			{
				try
				{
					// Closing is best effort; a second IOException is swallowed so the original
					// error code is returned.
					BT_Socket?.Close();
				}
				catch (Java.IO.IOException)
				{
				}
				error = Error.COM_DEVICE_CONNECT_SOCKET_FAILED.Code;
			}
			catch (Exception e)
			{
				if (e != null)
				{
					Log.Error(TAG, e.Message);
				}
			}
			// Exceptions other than the two handled above are logged only, and error keeps its
			// last value.
			return error;
		}

        /// <summary>
        /// Attempts to connect to the Bluetooth interface.  Starting with API2.1 the method
        /// CreateInsecureRfcommSocketToServiceRecord was supported and works fine.  However,
        /// on 'API2.1,' many devices did not work using this method.  The suggested workaround
        /// was to use an undocumented method createRfcommSocket().  This method works in almost
        /// all cases where CreateInsecureRfcommSocketToServiceRecord does not.
        ///
        /// Refer to http://stackoverflow.com/questions/17763530/arbitrary-range-specification-markets-connection-with-device-over-bluetooth-as
        /// for more information about connecting with undocumented methods in the CreateInsecureRfcommSocket method.
        /// 
        /// IMPORTANT:  This type of connection doesn't always work the first time.  Depending
        /// on the version of the Android OS and on the device, you may need to CONNECT more
        /// than once.
        /// 
        /// Returns	<see cref="Defines.Error.SUCCESS"/> - passed successfully, connection created
        ///         <see cref="Defines.Error.ERR_FAILED"/> - generic error
        ///         <see cref="Defines.Error.COM_BT_NOT_SUPPORTED"/> - interface is not supported
        ///         <see cref="Defines.Error.COM_BT_NOT_ENABLED"/> - interface is not enabled
        ///         <see cref="Defines.Error.COM_DEVICE_INCORRECT_ADDRESS"/> - macAddress is incorrect
        ///         <see cref="Defines.Error.ERR_DEVICE_IN_USE"/> - the currently connected device
        ///         <see cref="Defines.Error.COM_DEVICE_CONNECT_SOCKET_FAILED"/> - failed to create BT_Socket
        /// </summary>
        /// <param name="_macAddress">Bluetooth MAC address of VCI</param>
        /// <returns>code - error code of connect attempt</returns>
        public int ConnectVci(string _macAddress, string xtraInfo = null)
		{
			int error = Error.ERR_FAILED.Code;
			int loops = 0;
			// Two attempts: on the first failure it waits 9000 ms, and on the second it closes the
			// socket.
			int max_loops = 2;
 			int sleep_interval = 9000;


			// Stored before OpenConnection, which reads macAddress from the field.
			macAddress = _macAddress;
			XtraInfo = xtraInfo;
			// Open a new connection
			error = OpenConnection();
			if (error != Error.SUCCESS.Code)
			{
				return error;
			}
            // Reset so that running out of attempts reports ERR_FAILED, not the SUCCESS from
            // OpenConnection.
            error = Error.ERR_FAILED.Code;
            while (loops < max_loops)
			{
				try
				{
					BT_Socket.Connect();

					error = Error.SUCCESS.Code;
					break;
				}
				catch (Java.IO.IOException)
				{
					loops += 1;
					try
					{
						// True only on the last attempt, e.g. loops == 2 with max_loops 2; the
						// loop then ends.
						if (loops > (max_loops - 1))
						{
							BT_Socket.Close();
							// The closed socket is dropped, so a later connect opens a new one.
							BT_Socket = null;
						}
						else
						{
							// Used only as a blocking timed wait; the event is never signalled, so
							// this always sleeps the full interval.
							using (ManualResetEvent mreConnect = new ManualResetEvent(false))
							{
								mreConnect.WaitOne(sleep_interval);
							}
						}
					} catch( Java.IO.InterruptedIOException) {

					}
					catch (Java.IO.IOException e)
					{
						// Closing failed, drop the socket as it is in an unknown state
						BT_Socket = null;
						Android.Util.Log.Debug(TAG, e.ToString());
						Android.Util.Log.Debug(TAG, e.StackTrace);
						error = Error.ERR_FAILED.Code;
					}
				}
			}
			return error;
		}

		/// <summary>
		/// Releases the BT_Socket used to stream Tx and Rx
		/// 
		/// Returns  <see cref="Defines.Error.SUCCESS"/> - passed successfully, connection disconnected
		///          <see cref="Defines.Error.ERR_FAILED"/> - generic failure
		/// 		 <see cref="Defines.Error.COM_DEVICE_DISCONNECT_SOCKET_FAILED"/> - socket close failed
		/// </summary>
		public int DisconnectVci()
		{
			if (BT_Socket == null)
			{
				return Error.SUCCESS.Code;
			}
			try
			{
				BT_Socket.Close();
				// The reference is cleared only after a successful close; if Close throws, the old
				// socket stays and OpenConnection reports ERR_DEVICE_IN_USE.
				BT_Socket.Dispose();
				BT_Socket = null;
				return Error.SUCCESS.Code;
			}
			catch (Java.IO.IOException e)
			{
				if (e != null)
				{
					Log.Error(TAG, e.Message);
				}
				return Error.COM_DEVICE_DISCONNECT_SOCKET_FAILED.Code;
			}
		}


	    /// <summary>
	    /// Attempts to pair with a device using the secure pair method
	    /// 
	    /// Check Error codes:
	    /// Returns <see cref="Defines.Error.SUCCESS"/> - passed successfully,
	    ///         <see cref="Defines.Error.ERR_FAILED"/> - pairing failed,
	    ///         <see cref="Defines.Error.COM_DEVICE_INCORRECT_ADDRESS"/> - macAddress was incorrect
	    /// </summary>
	    /// <param name="inMacAddress">Bluetooth MAC address of VCI</param>
	    /// <returns></returns>
	    public int PairWithDevice(string inMacAddress)
		{
			int error = Error.ERR_FAILED.Code;

			// Ensure the MAC address is proper
			if (BluetoothAdapter.CheckBluetoothAddress(inMacAddress))
			{
				bool result = false;
				BluetoothDevice device;
				try
				{
					device = BT_Adapter.GetRemoteDevice(inMacAddress);
					// CreateBond only starts pairing; true means the request was accepted, not
					// that pairing has finished.
					result = device.CreateBond();
				}
				catch (Exception e)
				{
					if(e != null) 
					Log.Error(TAG, e.Message);
					else Log.Error(TAG, string.Format("Unkown exception pairing device: {0}", inMacAddress));
				}
				if (result)
				{
					error = Error.SUCCESS.Code;
				}
			}
			else
			{
				error = Error.COM_DEVICE_INCORRECT_ADDRESS.Code;
			}
			return error;
		}

		/// <summary>
		/// Attempts to un-pair from a previously paired device
		/// 
		/// Check Error codes:
		/// Returns	<see cref="Defines.Error.SUCCESS"/> - passed successfully,
		/// 		<see cref="Defines.Error.ERR_FAILED"/> - generic failure
		///         <see cref="Defines.Error.COM_DEVICE_INCORRECT_ADDRESS"/> - macAddress was incorrect
		/// </summary>
		/// <returns></returns>
		public int UnpairDevice(string inMacAddress)
		{
			int error = Error.ERR_FAILED.Code;
			// Ensure the MAC address is proper
			if (BluetoothAdapter.CheckBluetoothAddress(inMacAddress))
			{
				BluetoothDevice device = BT_Adapter.GetRemoteDevice(inMacAddress);
				bool result = false;
				try
				{
					// removeBond is called through reflection; the device is disposed only when
					// that call succeeds.
					var m = device.Class.GetMethod("removeBond", (Java.Lang.Class[])null);
					result = (bool)m.Invoke(device, (Java.Lang.Object[])null);
					device.Dispose();
				}
				catch (Exception e)
				{
					if (e != null)
					{
						Log.Error(TAG, e.Message);
					}
				}
				if (result)
				{
					error = Error.SUCCESS.Code;
				}
			}
			else
			{
				error = Error.COM_DEVICE_INCORRECT_ADDRESS.Code;
			}
			return error;
		}

	    /// <summary>
	    /// Checks if the device is paired already
        /// Useful when using secure pairing instead of secure connection
	    /// </summary>
	    /// <param name="macAddress">Bluetooth MAC address of VCI</param>
	    /// <returns></returns>
		public bool IsDevicePaired(string macAddress)
		{
			bool result = false;
			// Ensure the MAC address is proper
			if (BluetoothAdapter.CheckBluetoothAddress(macAddress))
			{
				BluetoothDevice device = BT_Adapter.GetRemoteDevice(macAddress);
				// Bonded is the only state counted; Bonding reports false.
				if (device.BondState == Bond.Bonded)
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the Bluetooth device name of the device with the supplied Mac Address
		/// </summary>
		/// <param name="macAddress">Bluetooth MAC address of VCI</param>
		/// <returns>deviceName - the Bluetooth device name</returns>
		public string GetDeviceName(string macAddress)
		{
			string deviceName = "";
			if (BluetoothAdapter.CheckBluetoothAddress(macAddress))
			{
				BluetoothDevice device = BT_Adapter.GetRemoteDevice(macAddress);
				// The name can be null when the remote device has not been discovered.
				deviceName = device.Name;
			}

			return deviceName;
		}
	}
}
