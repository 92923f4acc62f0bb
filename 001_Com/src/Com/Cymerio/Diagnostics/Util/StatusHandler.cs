/*
 * Abstract Android Handler that sends each message, by its What code, to one of four abstract
 * callbacks: start, success, closed or error. Subclasses implement the callbacks, and the Looper
 * constructor chooses the thread the messages are handled on. Messages with codes outside 0 to 3
 * are ignored.
 */
using Android.OS;
using Android.Content;

namespace Com.Cymerio.Diagnostics.Util {
	public abstract class StatusHandler : Handler {	
        public const int DID_START = 0;
        public const int DID_ERROR = 1;
		public const int DID_SUCCEED = 2;
		public const int DID_CLOSED = 3;
		public const string MSG = "msg";
		public abstract void onDidStart(Message message);
		public abstract void onDidSucceed(Message message);
		public abstract void onDidClosed(Message message);
		public abstract void onDidError(Message message);

		public StatusHandler() {}
		public StatusHandler(Looper looper) : base(looper) {}

		public override void HandleMessage(Message message) {
			
			switch (message.What) {
				case DID_START:
					onDidStart(message);
					break;
				case DID_SUCCEED:
					onDidSucceed(message);
					break;
				case DID_CLOSED:
					onDidClosed(message);
					break;
				case DID_ERROR:
					onDidError(message);
					break;
			}
		}
		
	}}
