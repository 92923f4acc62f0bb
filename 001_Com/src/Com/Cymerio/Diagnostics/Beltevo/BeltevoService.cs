using System;
using System.IO;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Util;
using Com.Cymerio.Diagnostics.Util;
using Java.IO;
using Newtonsoft.Json;
using VehicleConnectivity;
using VehicleConnectivity.Commands;
using VehicleConnectivity.Defines;

namespace Com.Cymerio.Diagnostics.Beltevo
{
	/// <summary>
	/// This class manages the state of the communications '
	/// </summary>
	[Service]
	[IntentFilter(new[] { "com.cymerio.diagnostics.receiver" })]
	public class BeltevoService : Service
	{
		public const int DataDisplay = 0;
		public const int StopDataDisplay = 1;
		public const int ClearCodes = 2;

		// Looper is used to schedule commands ...
		private volatile Looper mServiceLooper;
		private volatile ServiceHandler mServiceHandler;
		private bool bScanning;
		private bool bUpdateVehicleParameters;
		private Context appContext;
		private ADVehicleConnection vehicleConnection;
		private LocalBroadcastManager mBroadcastManager;
		private readonly object sensorResultsLock = new object();
		private readonly object beltevoLock = new object();
		private Handler mainHandler;
		private static readonly string TAG = "BELTEVO Service";
		private readonly Action updateVehicleStatus;
		private string sensorResultsJsonString;

		private IBinder binder;

		public BeltevoService()
		{
			Android.Util.Log.Verbose(TAG, "BeltevoService ctor");
			vehicleConnection = null;
			binder = null;
			bScanning = false;
			bUpdateVehicleParameters = false;
			// Status poll that reschedules itself on the service thread every 3000 ms; it stops
			// when the flag is cleared or the device reports ERR_DEVICE_NOT_CONNECTED.
			updateVehicleStatus = new Action(() =>
			{
				int error = Error.ERR_FAILED.Code;
				// Skipped while a data stream runs; the loop still reschedules, so polling resumes
				// once scanning stops.
				if (bUpdateVehicleParameters && !bScanning)
				{
					if(vehicleConnection != null)
					{
						lock (beltevoLock)
						{
							// Shares beltevoLock with the data stream so that commands from the two
							// never interleave on the link.
							error = vehicleConnection.UpdateVehicleParameters();
						}
						if (error == Error.ERR_DEVICE_NOT_CONNECTED.Code)
						{
							try
							{
								LocalBroadcastManager.GetInstance(appContext).SendBroadcast(new Intent(JavaScriptInterface.LOSS_COMM_VCI));
							}
							catch (Exception e)
							{
								if (e != null)
								{
									Log.Error(TAG, e.Message);
								}
							}
						}
					}
				}

				// On a lost link this does not reschedule; StartReadVehicleData must be called to
				// resume polling.
				if(bUpdateVehicleParameters && error != Error.ERR_DEVICE_NOT_CONNECTED.Code)
				{
					mServiceHandler.PostDelayed(updateVehicleStatus, 3000);
				}
			});
		}

		public override IBinder OnBind(Intent intent)
		{
			Android.Util.Log.Verbose(TAG, "service onBind");
			return binder;
		}
		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			Android.Util.Log.Verbose(TAG, "service onStartCommand");

			return base.OnStartCommand(intent, flags, startId);
		}

		public override void OnCreate()
		{
			Android.Util.Log.Verbose(TAG, "service onCreate");
			base.OnCreate();

			binder = new LocalBinder(this);
			// A dedicated looper thread, so blocking VCI traffic stays off the UI thread.
			HandlerThread thread = new HandlerThread("IntentService[SensorReader]");
			thread.Start();
			mServiceLooper = thread.Looper;
			mServiceHandler = new ServiceHandler(mServiceLooper, this);
		}

		public override void OnDestroy()
		{
			Android.Util.Log.Verbose(TAG, "service onDestroy");
			base.OnDestroy();
			// Ends a running stream loop and the handler thread, which drops any pending poll and
			// stream messages.
			bScanning = false;
			mServiceLooper.Quit();
		}

		public override bool OnUnbind(Intent intent)
		{
			Android.Util.Log.Verbose(TAG, "service onUnbind");
			return base.OnUnbind(intent);
		}

		/// <summary>
		/// Start Reading Data Stream
		/// </summary>
		public void StartReadDataList(string pids)
		{
			// Stop communicating with the VCI if it is busy
			if (bScanning)
			{
				// StopReadDataList restarts status polling, which is stopped again on the next
				// line.
				StopReadDataList();
			}
			// Stop pinging VCI for status
			StopReadVehicleData();
			// Set before the message is sent, so a stop that comes before the handler runs it
			// is not undone.
			bScanning = true;
			Message msg = mServiceHandler.ObtainMessage();
			msg.What = BeltevoService.DataDisplay;
			msg.Obj = pids;
			// The handler thread runs the stream loop, so this returns at once.
			mServiceHandler.SendMessage(msg);
		}
		/*  Methods for CLEAN SHUTDOWN */
		public void ShutdownService()
		{
			StopReadDataList();
			StopReadVehicleData();
		}
		/// <summary>
		/// End Reading Data Stream
		/// </summary>
		public void StopReadDataList()
		{
			Message msg = mServiceHandler.ObtainMessage();
			msg.What = BeltevoService.StopDataDisplay;
			// Cleared here, not only in the handler, because the handler thread is still blocked
			// in the stream loop and would not process the stop message until the loop exits.
			bScanning = false;
			Log.Info(TAG, "Stop read data list");
			mServiceHandler.SendMessage(msg);

			// Wait half second for data stream to stop
			Thread.Sleep(500);
			StartReadVehicleData();
		}

		public void StartReadVehicleData()
		{
			bUpdateVehicleParameters = true;
			// The first poll runs after 2000 ms, then every 3000 ms; a poll already waiting is
			// replaced, so only one chain runs.
			mServiceHandler.RemoveCallbacks(updateVehicleStatus);
			mServiceHandler.PostDelayed(updateVehicleStatus, 2000);
		}

		public void StopReadVehicleData()
		{
			bUpdateVehicleParameters = false;
			// Removes only callbacks that are still waiting to run; a poll already running
			// finishes first.
			mServiceHandler.RemoveCallbacks(updateVehicleStatus);
			Thread.Sleep(250);
		}

		public string GetSensorReadResults()
		{
			string res = null;
			lock (sensorResultsLock)
			{
				res = sensorResultsJsonString;
			}
			return res;
		}


		/// <summary>
		/// Binder that hands bound clients a reference to this service
		/// </summary>
		public class LocalBinder : Binder
		{
			BeltevoService BeltevoService;

			public LocalBinder(BeltevoService service)
			{
				BeltevoService = service;
			}

			/// <summary>
			/// Gets an reference to this BeltevoService service
			/// </summary>
			/// <param name="context">the current application context</param>
			/// <param name="connection">a previously instantiated AD Vehicle Connection object</param>
			/// <returns></returns>
			public BeltevoService GetService(Context context, VehicleConnectivity.ADVehicleConnection connection)
			{
				BeltevoService.appContext = context;
				// The context must be an Activity; any other Context makes this cast throw.
				BeltevoService.mainHandler = new Handler(((Android.App.Activity)BeltevoService.appContext).MainLooper);

				BeltevoService.vehicleConnection = connection;
				BeltevoService.mBroadcastManager = LocalBroadcastManager.GetInstance(BeltevoService.appContext);
				return BeltevoService;
			}
		}

		class ServiceHandler : Handler
		{
			BeltevoService BeltevoService;

			public ServiceHandler(Looper looper, BeltevoService service) : base(looper)
			{
				BeltevoService = service;
			}

			/// <summary>
			/// This method determines what type of handling is required for the 
			/// message type passed in to the message queue.  The method signal for data display
			/// but now does all processing.
			/// </summary>
			/// <param name="msg">the msg object containing the message command data</param>
			public override void HandleMessage(Message msg)
			{
				base.HandleMessage(msg);

				int what = msg.What;
				switch (what)
				{
					case BeltevoService.DataDisplay:
						var pids = BeltevoService.vehicleConnection.GetPidListFromJsonString((string)msg.Obj);
						var cmds = BeltevoService.vehicleConnection.GetCommandsForDataList(pids);
						// Builds a data list from the command list and 20000.
						var datalist = new DataList(cmds, 20000);
						// StartReadDataList set bScanning; StopReadDataList clears it from another
						// thread to end the loop.
						executeCommands(datalist);
						break;
					case BeltevoService.StopDataDisplay:
						BeltevoService.bScanning = false;
						break;
					default:
						break;
				}
			}

			/// <summary>
			/// Broadcast to registered listeners that new data is available
			/// </summary>
			private void startUpdateDataList()
			{
				try
				{
					LocalBroadcastManager.GetInstance(BeltevoService.appContext).SendBroadcast(new Intent(JavaScriptInterface.RESULT));
				}
				catch(Exception e)
				{
					if(e != null)
					{
						Log.Error(TAG, e.Message);
					}
				}
			}

			/// <summary>
			/// Repeatedly executes the data list commands while scanning is active
			/// and publishes each set of results.
			/// </summary>
			/// <param name="dataList">a VehicleConnectivity.DataList processed list of commands to execute </param>
			private void executeCommands(VehicleConnectivity.DataList dataList)
			{
				// Runs without a pause until bScanning is cleared, and blocks this handler from
				// any other message until then.
				while (BeltevoService.bScanning)
				{
					lock (BeltevoService.beltevoLock)
					{
						BeltevoService.vehicleConnection.executeCommands(dataList);
					}
					try
					{
						lock(BeltevoService.sensorResultsLock)
						{
							// The results are stored under the lock, so GetSensorReadResults never
							// sees a partly written string.
							BeltevoService.sensorResultsJsonString = dataList.Results.ToString();
							Log.Info(TAG, "BELTEVO Results: " + this.BeltevoService.sensorResultsJsonString);
						}
						// The broadcast only signals that new data exists; receivers read it
						// through GetSensorReadResults.
						startUpdateDataList();
					}
					catch (System.IO.IOException e)
					{
						if (e != null)
						{
							Log.Error(TAG, e.Message);
						}
					}
				}
			}

		}
	}
}
