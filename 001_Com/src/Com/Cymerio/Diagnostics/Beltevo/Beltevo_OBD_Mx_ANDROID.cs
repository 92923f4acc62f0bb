using Android.Content;
using Android.Util;
using Com.Cymerio.Diagnostics.Util;
using System;
using System.IO;
using VehicleConnectivity.Commands;
using VehicleConnectivity.Util;
using VehicleConnectivity.Defines;

namespace Com.Cymerio.Diagnostics.Beltevo
{
	/// <summary>
	/// Real time protocol implementation for the Android diagnostics app,
	/// built on the OBD Mx protocol of the vehicle connectivity library.
	/// </summary>
	public class Beltevo_OBD_Mx_ANDROID : VehicleConnectivity.Beltevo.BELTEVO_OBD_Mx
	{
		protected const string TAG = "ADVehicleConnection";

		protected Context AppContext;
		
		/// <summary>
		/// The input and output streams are handed to the base protocol; "ObdMxAndroid" and
		/// interfaceType are passed to it unchanged.
		/// </summary>
		public Beltevo_OBD_Mx_ANDROID(Context context, Stream inputStream, Stream outputStream, Logger _logger, string interfaceType = "Bluetooth")
			: base(inputStream, outputStream, _logger, "ObdMxAndroid", interfaceType)
        {
			AppContext = context;
		}
	}
}
