// Stand-in for Android.Bluetooth and Android.Hardware of Xamarin.Android: the phone's Bluetooth
// adapter with the remote devices the host sets up (their streams are the remote ends), and a
// camera whose preview delivers the host's grey image frame after frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidStandIn;

namespace Android.Bluetooth
{
    public enum Bond { None = 10, Bonding = 11, Bonded = 12 }
    public enum MajorDeviceClass { Phone = 512, AudioVideo = 1024, Uncategorized = 7936 }

    public class BluetoothClass : Java.Lang.Object
    {
        public MajorDeviceClass MajorDeviceClass { get; internal set; } = MajorDeviceClass.Uncategorized;
    }

    public class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
        public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
        public const string ExtraState = "android.bluetooth.adapter.extra.STATE";

        readonly List<BluetoothDevice> devices = new List<BluetoothDevice>();
        internal readonly List<BluetoothSocket> Sockets = new List<BluetoothSocket>();

        /// <summary>The phone's adapter, or null on a phone without Bluetooth.</summary>
        public static BluetoothAdapter DefaultAdapter { get; internal set; }

        /// <summary>Gives the phone an adapter.</summary>
        public static BluetoothAdapter Install(string name, string address, bool enabled) =>
            DefaultAdapter = new BluetoothAdapter { Name = name, Address = address, IsEnabled = enabled };

        public string Name { get; private set; }
        public string Address { get; private set; }
        public bool IsEnabled { get; private set; }

        public static bool CheckBluetoothAddress(string address) =>
            address != null && Regex.IsMatch(address, "^([0-9A-F]{2}:){5}[0-9A-F]{2}$");

        /// <summary>A remote device the phone can see; open gives its streams (input, output), or null when out of reach.</summary>
        public BluetoothDevice AddDevice(string name, string address, bool bonded, bool discoverable, Func<Stream[]> open)
        {
            var device = new BluetoothDevice(address) { Name = name, BondState = bonded ? Bond.Bonded : Bond.None, Discoverable = discoverable, Open = open };
            lock (devices) devices.Add(device);
            return device;
        }

        /// <summary>The user switches Bluetooth on or off; the phone broadcasts the change.</summary>
        public void SetEnabled(bool enabled)
        {
            if (IsEnabled == enabled) return;
            IsEnabled = enabled;
            if (!enabled)
                lock (Sockets) foreach (var socket in Sockets.ToList()) socket.Close();
            // The state jumps straight to on or off here, and the intent carries only the new
            // state (12 or 10); Android first broadcasts the turning-on or turning-off state and
            // adds the previous state as an extra.
            Phone.SendBroadcast(new Intent(ActionStateChanged).PutExtra(ExtraState, enabled ? 12 : 10));
        }

        /// <summary>The system's enable dialog, accepted: Bluetooth comes on and the activity gets its result.</summary>
        internal static void AnswerEnableRequest(Activity caller, int requestCode)
        {
            var adapter = DefaultAdapter;
            adapter?.SetEnabled(true);
            caller.ActivityResult(requestCode, adapter != null ? Result.Ok : Result.Canceled, null);
        }

        /// <summary>
        /// Discovery is over within this call in this stub: each found broadcast is sent
        /// synchronously and no discovery-started or discovery-finished broadcast is sent, whereas
        /// Android searches asynchronously for several seconds.
        /// </summary>
        public bool StartDiscovery()
        {
            if (!IsEnabled) return false;
            List<BluetoothDevice> found;
            lock (devices) found = devices.Where(d => d.Discoverable).ToList();
            foreach (var d in found)
                Phone.SendBroadcast(new Intent(BluetoothDevice.ActionFound).PutExtra(BluetoothDevice.ExtraDevice, d));
            return true;
        }

        /// <summary>
        /// Only reports whether Bluetooth is on, since discovery has already ended inside
        /// StartDiscovery.
        /// </summary>
        public bool CancelDiscovery() => IsEnabled;

        public ICollection<BluetoothDevice> BondedDevices
        {
            get { lock (devices) return IsEnabled ? devices.Where(d => d.BondState == Bond.Bonded).ToList() : new List<BluetoothDevice>(); }
        }

        public BluetoothDevice GetRemoteDevice(string address)
        {
            if (!CheckBluetoothAddress(address))
                throw new Java.Lang.IllegalArgumentException(address + " is not a valid Bluetooth address");
            lock (devices) return devices.FirstOrDefault(d => d.Address == address) ?? new BluetoothDevice(address);
        }
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        public const string ActionFound = "android.bluetooth.device.action.FOUND";
        public const string ActionAclDisconnected = "android.bluetooth.device.action.ACL_DISCONNECTED";
        public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
        public const string ExtraBondState = "android.bluetooth.device.extra.BOND_STATE";

        internal BluetoothDevice(string address) { Address = address; }
        internal bool Discoverable;
        internal Func<Stream[]> Open;

        public string Name { get; internal set; }
        public string Address { get; }
        public Bond BondState { get; internal set; } = Bond.None;
        public BluetoothClass BluetoothClass { get; } = new BluetoothClass();

        void SetBond(Bond state)
        {
            BondState = state;
            Phone.SendBroadcast(new Intent(ActionBondStateChanged).PutExtra(ExtraDevice, this).PutExtra(ExtraBondState, (int)state));
        }

        /// <summary>
        /// Bonding completes at once here, with one bonded broadcast sent before this returns;
        /// Android bonds asynchronously, passes through the bonding state and adds the previous
        /// state to each broadcast.
        /// </summary>
        public bool CreateBond()
        {
            if (BondState != Bond.None || Open == null) return false;
            SetBond(Bond.Bonded);
            return true;
        }

        [Register("removeBond", "()Z", "")]
        bool removeBond()
        {
            if (BondState == Bond.None) return false;
            SetBond(Bond.None);
            return true;
        }

        [Register("createRfcommSocket", "(I)Landroid/bluetooth/BluetoothSocket;", "")]
        BluetoothSocket createRfcommSocket(int channel) => new BluetoothSocket(this);

        /// <summary>
        /// The UUID is ignored; no service lookup takes place.
        /// </summary>
        public BluetoothSocket CreateInsecureRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);

        public override string ToString() => Address;
    }

    public class BluetoothSocket : Java.Lang.Object
    {
        readonly BluetoothDevice device;
        internal BluetoothSocket(BluetoothDevice device) { this.device = device; }

        public Stream InputStream { get; private set; }
        public Stream OutputStream { get; private set; }
        public bool IsConnected => InputStream != null;

        public void Connect()
        {
            var adapter = BluetoothAdapter.DefaultAdapter;
            var streams = adapter != null && adapter.IsEnabled ? device.Open?.Invoke() : null;
            if (streams == null)
                throw new Java.IO.IOException("read failed, socket might closed or timeout, read ret: -1");
            InputStream = new LinkStream(streams[0]);
            OutputStream = new LinkStream(streams[1]);
            lock (adapter.Sockets) adapter.Sockets.Add(this);
        }

        public void Close()
        {
            if (!IsConnected) return;
            InputStream.Dispose();
            OutputStream.Dispose();
            InputStream = OutputStream = null;
            var adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter != null) lock (adapter.Sockets) adapter.Sockets.Remove(this);
            // Every socket close sends a disconnected broadcast for the device in this stub, while
            // Android sends it when the link to the device drops.
            Phone.SendBroadcast(new Intent(BluetoothDevice.ActionAclDisconnected).PutExtra(BluetoothDevice.ExtraDevice, device));
        }

        /// <summary>One direction of the link: the remote end's stream until the link closes, then "socket closed".</summary>
        class LinkStream : Stream
        {
            readonly Stream remote;
            volatile bool closed;
            public LinkStream(Stream remote) { this.remote = remote; }

            Stream Remote => closed ? throw new Java.IO.IOException("socket closed") : remote;
            public override bool CanRead => !closed;
            public override bool CanWrite => !closed;
            public override bool CanSeek => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override int ReadTimeout { get => remote.ReadTimeout; set => remote.ReadTimeout = value; }
            public override bool CanTimeout => remote.CanTimeout;
            public override int Read(byte[] buffer, int offset, int count) => Remote.Read(buffer, offset, count);
            public override void Write(byte[] buffer, int offset, int count) => Remote.Write(buffer, offset, count);
            public override void Flush() => Remote.Flush();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();

            protected override void Dispose(bool disposing)
            {
                if (!closed) { closed = true; remote.Dispose(); }
                base.Dispose(disposing);
            }
        }
    }
}

namespace Android.Hardware
{
    public class Camera : Java.Lang.Object
    {
        readonly Parameters parameters;
        IPreviewCallback previewCallback;
        System.Threading.Timer frames;
        bool released;

        Camera(int width, int height)
        {
            parameters = new Parameters { PreviewSize = new Size(width, height) };
            parameters.SupportedPreviewSizes = new List<Size> { parameters.PreviewSize };
        }

        /// <summary>Opens the phone's camera; a phone without one fails as Android does.</summary>
        public static Camera Open()
        {
            var image = Phone.CameraImage ?? throw new Java.Lang.RuntimeException("Fail to connect to camera service");
            return new Camera(image.Item1, image.Item2);
        }

        public Parameters GetParameters() => parameters;
        /// <summary>
        /// The argument is ignored in this stub; since GetParameters hands out the camera's own
        /// object, SetPreviewSize on it takes effect without this call, unlike Android.
        /// </summary>
        public void SetParameters(Parameters p) { }
        public void SetDisplayOrientation(int degrees) { }
        public void SetPreviewDisplay(Android.Views.ISurfaceHolder holder) { }
        public void SetPreviewCallback(IPreviewCallback cb) => previewCallback = cb;

        /// <summary>Delivers the camera's image to the preview callback on the UI thread, ten frames a second.</summary>
        public void StartPreview()
        {
            if (released) throw new Java.Lang.RuntimeException("Camera is being used after Camera.release() was called");
            frames?.Dispose();
            // Each frame is a clone of the host's image, whatever preview size was set.
            frames = new System.Threading.Timer(_ => Looper.MainLooper.Queue.Post(() =>
            {
                var image = Phone.CameraImage;
                if (!released && frames != null && image != null)
                    previewCallback?.OnPreviewFrame((byte[])image.Item3.Clone(), this);
            }, 0, null), null, 100, 100);
        }

        public void StopPreview() { frames?.Dispose(); frames = null; }

        public void AutoFocus(IAutoFocusCallback cb) => Looper.MainLooper.Queue.Post(() => cb.OnAutoFocus(true, this), 300, null);

        public void Release() { StopPreview(); released = true; }

        public class Size : Java.Lang.Object
        {
            public Size(int width, int height) { Width = width; Height = height; }
            public int Width { get; }
            public int Height { get; }
        }

        public class Parameters : Java.Lang.Object
        {
            public Size PreviewSize { get; internal set; }
            public IList<Size> SupportedPreviewSizes { get; internal set; }
            public IList<string> SupportedFocusModes { get; } = new List<string> { "auto", "fixed" };
            public void SetPreviewSize(int width, int height) => PreviewSize = new Size(width, height);
        }

        public interface IAutoFocusCallback : IJavaObject { void OnAutoFocus(bool success, Camera camera); }
        public interface IPreviewCallback : IJavaObject { void OnPreviewFrame(byte[] data, Camera camera); }
    }
}
