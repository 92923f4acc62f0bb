/*
 * Runs a camera preview that feeds each frame to the ZBar image scanner and returns a 17-character
 * vehicle identification number to the calling activity. OnResume opens the camera, configures the
 * scanner, attaches a CameraPreview and starts a one-second countdown timer. OnPause stops the
 * timer and releases the camera, so the two calls stay paired. Every outcome is returned with
 * Result.Ok and a single KEY_SCAN_RESULT extra, which holds the VIN or one of the
 * CAMERA_UNAVAILABLE and TIME_OUT markers.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Hardware;

using Net.Sourceforge.Zbar;

using Android.Widget;
using Android.Views;
using Java.Util;
using Java.Lang.Reflect;
using Java.Lang;
using Android.Content.PM;

using System.Timers;
namespace Com.Cymerio.Diagnostics
{
    [Activity(Label = "VIN Scanner", MainLauncher = false, ScreenOrientation = ScreenOrientation.SensorLandscape, Theme = "@android:style/Theme.NoTitleBar")]
    public class ScannerActivity : Activity, Camera.IAutoFocusCallback, Camera.IPreviewCallback
    {
        public const string KEY_SCAN_RESULT = "KEY_SCAN_RESULT";
        public const string CAMERA_UNAVAILABLE = "CAMERA_UNAVAILABLE";
        public const string TIME_OUT = "TIME_OUT";
        /// <summary>
        /// Milliseconds left before the scan gives up; reset to 10000 on every OnResume and cut by
        /// 1000 on each timer tick.
        /// </summary>
        private int _timeLeft = COUNTDOWN_START_TIME;
        private const int COUNTDOWN_START_TIME = 10000;
        private const int COUNTDOWN_INTERVAL = 1000;
        /// <summary>
        /// Counts only frames where ZBar decoded at least one symbol that gave no 17-character
        /// value; frames with no symbol are never counted.
        /// </summary>
        private const int MAX_TRIES = 20;
        /// <summary>
        /// Used as config keys passed to ImageScanner.SetConfig with value 3 in OnResume.
        /// </summary>
        private const int CONFIG_X_DENSITY = 256;
        private const int CONFIG_Y_DENSITY = 257;

        private Camera _camera;
        private CameraPreview _viewer;
        private ImageScanner _scanner;
        private Handler _autoFocusHandler;
        private FrameLayout cameraPreview;

        private System.Timers.Timer _countDownTimer;
        private int _tryCount;

        /// <summary>
        /// Returns null instead of throwing when Camera.Open fails, and OnResume turns that into a
        /// CAMERA_UNAVAILABLE result.
        /// </summary>
        public static Android.Hardware.Camera GetDeviceCamera()
        {
            try
            {
                return Camera.Open();
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.scanner);
            // The native libraries are loaded here, before OnResume constructs the ImageScanner.
            JavaSystem.LoadLibrary("iconv");
            JavaSystem.LoadLibrary("zbarjni");
            // The timer is created once and only started and stopped afterwards, so its Elapsed
            // handler is attached a single time.
            _countDownTimer = new System.Timers.Timer(COUNTDOWN_INTERVAL);
            _countDownTimer.Elapsed += new ElapsedEventHandler(_countDownTimer_Elapsed);
        }

        protected override void OnResume()
        {
            base.OnResume();
            _tryCount = 0;
            cameraPreview = FindViewById<FrameLayout>(Resource.Id.cameraPreview);
            _camera = GetDeviceCamera();
            if (null == _camera)
            {
                // Finish returns before the scanner, viewer and timer are set up; _camera stays
                // null, so ReleaseCamera skips its body in OnPause.
                SetResult(Result.Ok, CreateScannerIntent(CAMERA_UNAVAILABLE));
                Finish();
                return;
            }
            _scanner = new ImageScanner();
            _scanner.SetConfig(0, CONFIG_X_DENSITY, 3);
            _scanner.SetConfig(0, CONFIG_Y_DENSITY, 3);

            _autoFocusHandler = new Handler();
            // The activity is passed as both the autofocus and the preview callback, so
            // OnAutoFocus and OnPreviewFrame receive this camera's events.
            _viewer = new CameraPreview(this, _camera, this, this);
            cameraPreview.AddView(_viewer);
            _timeLeft = COUNTDOWN_START_TIME;
            _countDownTimer.Start();

        }
        protected override void OnPause()
        {
            base.OnPause();
            _countDownTimer.Stop();
            ReleaseCamera();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        public void OnAutoFocus(bool success, Camera camera)
        {
            // Schedules DoAutoFocus one second after each focus attempt ends, whether it succeeded
            // or not, which keeps focusing in a loop.
            _autoFocusHandler.PostDelayed(DoAutoFocus, 1000);
        }

        public void OnPreviewFrame(byte[] data, Camera camera)
        {
            // Only two orientations are used: Rotation_0 and Rotation_90 map to 0 degrees, and
            // Rotation_180 and Rotation_270 map to 180.
            switch (this.WindowManager.DefaultDisplay.Rotation)
            {

                case SurfaceOrientation.Rotation_0:
                    camera.SetDisplayOrientation(0);
                    break;
                case SurfaceOrientation.Rotation_180:
                    camera.SetDisplayOrientation(180);
                    break;
                case SurfaceOrientation.Rotation_90:
                    camera.SetDisplayOrientation(0);
                    break;
                case SurfaceOrientation.Rotation_270:
                    camera.SetDisplayOrientation(180);
                    break;
            }          
            
            Camera.Parameters parameters = _camera.GetParameters();
            Camera.Size size = parameters.PreviewSize;
            // Wraps the raw preview bytes as an image of the current preview size; when ScanImage
            // returns 0, no symbol was found and the frame is skipped.
            Image barcode = new Image(size.Width, size.Height, "Y800");
            barcode.SetData(data);
            int result = _scanner.ScanImage(barcode);
            
            if (result != 0)
            {
                // No frames are delivered while results are processed; the callback is set again
                // below only if scanning goes on.
                _camera.SetPreviewCallback(null);
                foreach (Java.Lang.Object symbol in _scanner.Results.ToArray())
                {
                    //This is basically symbol.getData(). Unfortunately java classes 
                    //that are not inherited from java.lang.Object in the binding project
                    //cannot be access programatically
                    Method method = symbol.Class.GetMethod("getData", null);
                    Java.Lang.Object value = method.Invoke(symbol, null);
                    string numString = value.ToString();
                    if (numString.Length > 17 && numString.Substring(0, 1) == "I")
                    {
                        numString = numString.Substring(1);
                    }
                    // The first symbol of exactly 17 characters wins, and any later symbols in the
                    // same frame are ignored.
                    if (numString.Length == 17)
                    {
                        _camera.StopPreview();
                        _countDownTimer.Stop();
                        SetResult(Result.Ok, CreateScannerIntent(numString));
                        Finish();
                        return;
                    }

                }
                _tryCount++;
                // After 20 frames that decoded something but gave no 17-character value, the scan
                // ends with TIME_OUT, the same marker the countdown uses.
                if (_tryCount >= MAX_TRIES)
                {
                    SetResult(Result.Ok, CreateScannerIntent(TIME_OUT));
                    Finish();
                    return;
                }
                _camera.SetPreviewCallback(this);
            }
        }

        private void ReleaseCamera()
        {
            // _viewer is always set whenever _camera is non-null, because OnResume creates both
            // only after the camera opened.
            if (_camera != null)
            {
                _camera.SetPreviewCallback(null);
                _viewer.Holder.RemoveCallback(_viewer);
                cameraPreview.RemoveView(_viewer);
                _camera.Release();
                // Setting the field to null makes any pending DoAutoFocus post do nothing.
                _camera = null;
            }
        }

        private void DoAutoFocus()
        {
            if (_camera != null)
            {
                try
                {
                    _camera.AutoFocus(this);
                }
                catch
                {
                    //ignors the exception, since this exception shouldn't matter to users.
                }
            }
        }

        private Intent CreateScannerIntent(string value)
        {
            var intent = new Intent();
            intent.PutExtra(KEY_SCAN_RESULT, value);
            return intent;
        }

        private void _countDownTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _timeLeft = _timeLeft - COUNTDOWN_INTERVAL;
            // Starting from 10000 and dropping 1000 per tick, the tenth tick brings _timeLeft to 0
            // and returns TIME_OUT.
            if (_timeLeft <= 0)
            {
                _countDownTimer.Stop();
                SetResult(Result.Ok, CreateScannerIntent(TIME_OUT));
                Finish();
            }
        }
    }
}
