using Android.Content;
using Android.OS;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using Android.Preferences;
using System.IO;

namespace Com.Cymerio.Diagnostics.Util
{
	/// <summary>
	/// Wrapper for reading and writing local application memory, mainly
	/// used to store user settings
	/// </summary>
	public static class Storage
	{
		/// <summary>
		/// Preferences file used by every accessor that is not given an explicit file name.
		/// </summary>
		private const string DEFAULT_NAME = "DiagnosticsProActivity";

		// default keys for setting values
		internal const string KEY_DISCLAIMER = "disclaimer_accepted";
		internal const string KEY_TERMS = "terms_and_condition_accepted";
		internal const string KEY_UUID = "UUID";
		internal const string KEY_INTRO = "intro_shown";
		internal const string KEY_PIN_FLAG = "pin_flag";
		internal const string KEY_DEVICE_NAME = "device_name";

		/// <summary>
		/// Reference to the application context, can be set explicitly
		/// in the application class using the <see cref="SetContext"/> method
		/// </summary>
		private static Context _context;



		/// <summary>
		/// Gets the current or default global application context
		/// </summary>
		public static Context StorageContext => _context ?? Android.App.Application.Context;

	    /// <summary>
	    /// Sets the active application context
	    /// should be called immediately in the application class onCreate method
	    /// </summary>
	    /// <param name="context">the current Application subclass instance</param>
		public static void SetContext (Context context)
		{
			// The log target below is fixed at this point, so SendToFile throws until SetContext
			// has run once, because _writeQueue is still null.
			_context = context;
			_writeFolder = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
			// One log file per process start, e.g. "log_03-14-2024_09:05.txt", so every later
			// write appends to the same file.
			_writeFile = $"log_{DateTime.Now.ToString("MM-dd-yyyy_HH:mm")}.txt";
			_writeQueue = new WriteQueue<string>();
			// Each enqueue raises OnWriteEnqueue, which starts a drain unless one is already
			// running.
			_writeQueue.OnEnqueue += OnWriteEnqueue;
			
		}

	    /// <summary>
	    /// Removes a value from local storage
	    /// </summary>
	    /// <param name="key">the key of the value that should be removed</param>
	    /// <param name="name">shared preferences file name</param>
		public static void RemoveData(string key, string name = DEFAULT_NAME)
		{
			RemoveData(StorageContext, key, name);
		}

	    /// <summary>
	    /// Removes a value from local storage
	    /// </summary>
	    /// <param name="context">current context</param>
	    /// <param name="key">the key of the value that should be removed</param>
	    /// <param name="name">shared preferences file name</param>
	    public static void RemoveData(Context context, string key, string name = DEFAULT_NAME)
		{
			if (context == null) {
				return;
			}
			// Both overloads of each accessor fall back to the DEFAULT_NAME file, so a key stored
			// under another name is only found when that same name is passed back.
			var preferences = context.GetSharedPreferences(name, FileCreationMode.Private);
			// Commit writes synchronously, so the removal is on disk when this returns.
			preferences.Edit().Remove(key).Commit();
        }

	    /// <summary>
	    /// Retrieves a String value by the given key
	    /// if key is not found an empty string is returned
	    /// </summary>
	    /// <param name="key">the key of the value</param>
	    /// <param name="name">shared preferences file name</param>
	    /// <returns>retrieved String value, or empty string</returns>
		public static String GetString(string key, string name = DEFAULT_NAME)
		{
			return GetString(StorageContext, key, name);
		}

	    /// <summary>
	    /// Retrieves a String value by the given key
	    /// if key is not found an empty string is returned
	    /// </summary>
	    /// <param name="context">current context</param>
	    /// <param name="key">the key of the value</param>
	    /// <param name="name">shared preferences file name</param>
	    /// <returns>retrieved String value, or empty string</returns>
	    public static String GetString(Context context, string key, string name = DEFAULT_NAME)
		{
			if (context == null) {
				// An empty string means "not stored" to callers, so it cannot be told apart from a
				// stored empty value.
				return "";
			}
			var preferences = context.GetSharedPreferences(name, FileCreationMode.Private);
			return preferences.GetString(key, "");
		}

	    /// <summary>
	    /// Stores a String value in local storage indexed by the given key
	    /// </summary>
	    /// <param name="value">the value to store</param>
	    /// <param name="key">the key to store the data with</param>
	    /// <param name="name">shared preferences file name</param>
		public static void StoreString(string value, string key, string name = DEFAULT_NAME)
		{
			StoreString(StorageContext, value, key, name);
		}

	    /// <summary>
	    /// Stores a String value in local storage indexed by the given key
	    /// </summary>
	    /// <param name="context">current context</param>
	    /// <param name="value">the value to store</param>
	    /// <param name="key">the key to store the data with</param>
	    /// <param name="name">shared preferences file name</param>
		public static void StoreString(Context context, string value, string key, string name = DEFAULT_NAME)
		{
			if (context != null) {
				var preferences = context.GetSharedPreferences(name, FileCreationMode.Private);
				preferences.Edit().PutString(key, value).Commit();
			}
		}

	    /// <summary>
	    /// Retrieves a boolean value by the given key
	    /// if key is not found false is returned
	    /// </summary>
	    /// <param name="key">the key of the value</param>
	    /// <param name="name">shared preferences file name</param>
	    /// <returns>retrieved bool value, or false</returns>
		public static bool GetBoolean(string key, string name = DEFAULT_NAME)
		{
			return GetBoolean(StorageContext, key, name);
		}


	    /// <summary>
	    /// Retrieves a boolean value by the given key
	    /// if key is not found false is returned
	    /// </summary>
	    /// <param name="context">current context</param>
	    /// <param name="key">the key of the value</param>
	    /// <param name="name">shared preferences file name</param>
	    /// <returns>retrieved bool value, or false</returns>
	    public static bool GetBoolean(Context context, string key, string name = DEFAULT_NAME)
		{
			if (context == null) {
				return false;
			}
			var preferences = context.GetSharedPreferences(name, FileCreationMode.Private);
			return preferences.GetBoolean(key, false);
		}

	    /// <summary>
	    /// Stores a boolean value in local storage indexed by the given key
	    /// </summary>
	    /// <param name="value">the value to store</param>
	    /// <param name="key">the key to store the data with</param>
	    /// <param name="name">shared preferences file name</param>
		public static void StoreBoolean(bool value, string key, string name = DEFAULT_NAME)
		{
			StoreBoolean(StorageContext, value, key, name);
		}

	    /// <summary>
	    /// Stores a boolean value in local storage indexed by the given key
	    /// </summary>
	    /// <param name="context">current context</param>
	    /// <param name="value">the value to store</param>
	    /// <param name="key">the key to store the data with</param>
	    /// <param name="name">shared preferences file name</param>
	    public static void StoreBoolean(Context context, bool value, string key, string name)
		{
			if (context != null) {
				var preferences = context.GetSharedPreferences(name, FileCreationMode.Private);
				preferences.Edit().PutBoolean(key, value).Commit();
			}
		}

		static string _writeFolder;
		static string _writeFile;
		static WriteQueue<string> _writeQueue;
		static int _writing = 0;

		/// <summary>
		/// Returns at once; the text is written later on a pool thread, in enqueue order, with an
		/// "HH:mm" prefix.
		/// </summary>
		public static void SendToFile(string text)
		{
			_writeQueue.Enqueue(text);
		}

		static async void OnWriteEnqueue(object sender, string item)
		{
			// A drain already in progress also picks up items enqueued during it, because its loop
			// re-checks Count.
			// The flag is checked and set in one step, so only one drain runs at a time.
			if (System.Threading.Interlocked.Exchange(ref _writing, 1) == 1)
				return; // reset once the queue has been written out
			if (_drainQueue == null)
			{
				_drainQueue = () =>
				{
					string message = "";
					// Keeps going until the queue is empty, including items added after this drain
					// began.
					while (_writeQueue.Count > 0)
					{
						if (_writeQueue.TryDeQueue(out message))
							File.AppendAllText(_writeFolder + "/" + _writeFile, DateTime.Now.ToString("HH:mm") + message + System.Environment.NewLine);
					}

				};
			}
				
			try
			{
				await Task.Run(_drainQueue);
			}
			catch (Exception)
			{
				// A log file that cannot be written (no storage) loses the line, not the app.
			}
			// Cleared only after the drain finishes, so the next enqueue starts a new drain; a line
			// enqueued while the drain was ending starts one here.
			_writing = 0;
			if (!_writeQueue.IsEmpty)
				OnWriteEnqueue(sender, item);
		}

		static Action _drainQueue;

		/// <summary>
		/// ConcurrentQueue with a notification on each Enqueue; the handler runs synchronously on
		/// the enqueuing thread.
		/// </summary>
		internal class WriteQueue<T>
		{
			ConcurrentQueue<T> _queue;

			public WriteQueue()
			{
				_queue = new ConcurrentQueue<T>();
			}

			public event EventHandler<T> OnEnqueue;

			public bool IsEmpty
			{
				get { return _queue.IsEmpty; }
			}

			public int Count
			{
				get { return _queue.Count; }
			}
			public void Enqueue(T item)
			{

				// The item is queued before handlers run, so a handler always sees it in Count.
				_queue.Enqueue(item);
				if (OnEnqueue != null)
				{
					OnEnqueue(this, item);
				}
			}

			public bool TryPeek(out T result)
			{
				return _queue.TryPeek(out result);
			}

			public bool TryDeQueue(out T result)
			{
				return _queue.TryDequeue(out result);
			}
		}

	}
}
