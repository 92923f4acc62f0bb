// Stand-in for Android.Views, Android.Widget, Android.Text and Android.Graphics of Xamarin.Android:
// views inflated from the app's layout files, with the events the host raises as taps and keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidStandIn;

namespace Android.Views
{
    /// <summary>
    /// Imitates Android views: LayoutInflater builds a ViewGroup tree from the app's layout XML and
    /// maps ids to the app's Resource class by reflection. The host raises focus, taps and keys by
    /// calling PerformClick and PerformKey. Callbacks run through the main looper's queue.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum KeyEventActions { Down = 0, Up = 1 }
    public enum Keycode { Enter = 66 }
    public enum SoftInput { StateUnspecified = 0, AdjustNothing = 48 }
    public enum SurfaceOrientation { Rotation_0 = 0, Rotation_90 = 1, Rotation_180 = 2, Rotation_270 = 3 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public class View : Java.Lang.Object
    {
        IOnKeyListener keyListener;
        public View(Context context) { Context = context; }

        public int Id { get; internal set; }
        /// <summary>The id's name in the app's Resource.Id, as the layout names it.</summary>
        public string IdName { get; internal set; }
        internal ViewGroup Parent;
        public Context Context { get; }
        public ViewStates Visibility { get; set; }
        public bool Focusable { get; set; } = true;
        public bool Clickable { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public IBinder WindowToken { get; } = new Android.OS.Binder();

        public event EventHandler Click;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        /// <summary>
        /// Focusable is not checked here, so the view always takes the focus and the call gives
        /// true, where Android returns false for a view that cannot be focused.
        /// </summary>
        public bool RequestFocusFromTouch() { Focus(); return true; }
        public void SetOnKeyListener(IOnKeyListener l) => keyListener = l;
        public bool Post(Java.Lang.IRunnable action) { Looper.MainLooper.Queue.Post(action.Run, 0, null); return true; }

        internal bool Shown => Visibility == ViewStates.Visible && (Parent == null || Parent.Shown);

        /// <summary>Gives this view the focus of its window, as a touch does.</summary>
        public void Focus()
        {
            var root = this;
            while (root.Parent != null) root = root.Parent;
            var previous = root.All().FirstOrDefault(v => v.focused);
            if (previous == this) return;
            if (previous != null) { previous.focused = false; previous.FocusChange?.Invoke(previous, new FocusChangeEventArgs(false)); }
            focused = true;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
        }
        bool focused;

        /// <summary>A tap: focus, then the click.</summary>
        public void PerformClick()
        {
            // Android's PerformClick only runs the click listener and returns whether one ran;
            // this one also moves the focus first and returns nothing.
            Focus();
            Click?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A key pressed and let go while this view has the focus.</summary>
        public void PerformKey(Keycode code)
        {
            keyListener?.OnKey(this, code, new KeyEvent(KeyEventActions.Down, code));
            keyListener?.OnKey(this, code, new KeyEvent(KeyEventActions.Up, code));
        }

        internal virtual IEnumerable<View> All() { yield return this; }
        internal View Find(int id) => All().FirstOrDefault(v => v.Id == id);

        public virtual string Describe() => GetType().Name + (IdName != null ? " #" + IdName : "");

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class LongClickEventArgs : EventArgs { }

        public interface IOnKeyListener : Android.Runtime.IJavaObject
        {
            bool OnKey(View v, Keycode keyCode, KeyEvent e);
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();
        public ViewGroup(Context context) : base(context) { }

        public virtual void AddView(View child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        public void RemoveView(View child)
        {
            Children.Remove(child);
            child.Parent = null;
        }

        internal override IEnumerable<View> All() => base.All().Concat(Children.SelectMany(c => c.All()));
    }

    /// <summary>Builds the views of a layout file of the app, named as its Resource.Layout constant.</summary>
    internal static class LayoutInflater
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        static Type ResourceClass(string nested)
        {
            var designer = Phone.App.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
            return Phone.App.GetType(designer.FullName + "+" + nested, true);
        }

        static string NameOf(string nested, int value) =>
            ResourceClass(nested).GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == value)?.Name
            ?? throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + value.ToString("x"));

        internal static View Inflate(Context context, int layoutId)
        {
            var path = System.IO.Path.Combine(Phone.AppFolder, "Resources", "layout", NameOf("Layout", layoutId) + ".xml");
            if (!File.Exists(path))
                throw new Android.Content.Res.Resources.NotFoundException("layout file " + path);
            return Build(context, XDocument.Load(path).Root);
        }

        static View Build(Context context, XElement e)
        {
            // Only these element names are built and any other throws, where Android's inflater
            // builds any view class the layout names.
            View view = e.Name.LocalName switch
            {
                "LinearLayout" => new Widget.LinearLayout(context),
                "FrameLayout" => new Widget.FrameLayout(context),
                "ImageView" => new Widget.ImageView(context),
                "TextView" => new Widget.TextView(context),
                "EditText" => new Widget.EditText(context),
                "Button" => new Widget.Button(context),
                "WebView" => new Webkit.WebView(context),
                "View" => new View(context),
                _ => throw new InvalidDataException("unknown view " + e.Name.LocalName),
            };
            var id = (string)e.Attribute(AndroidNs + "id");
            if (id != null)
            {
                view.IdName = id.Substring(id.IndexOf('/') + 1);
                view.Id = (int)ResourceClass("Id").GetField(view.IdName).GetRawConstantValue();
            }
            var tag = (string)e.Attribute(AndroidNs + "tag");
            if (tag != null) view.Tag = tag;
            if (view is Widget.TextView text) text.Text = (string)e.Attribute(AndroidNs + "text") ?? "";
            view.Visibility = (string)e.Attribute(AndroidNs + "visibility") switch
            {
                "gone" => ViewStates.Gone,
                "invisible" => ViewStates.Invisible,
                _ => ViewStates.Visible,
            };
            if (view is ViewGroup group)
                foreach (var child in e.Elements())
                    group.AddView(Build(context, child));
            return view;
        }
    }

    public class WindowManagerLayoutParams : Java.Lang.Object
    {
        public SoftInput SoftInputMode { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();
        public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = mode;
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// Always 90 degrees whatever the screen, where Android reports the display's current
        /// rotation.
        /// </summary>
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation_90;
    }

    public interface IWindowManager { Display DefaultDisplay { get; } }

    internal class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Surface : Java.Lang.Object { }

    public interface ISurfaceHolder : Android.Runtime.IJavaObject
    {
        void AddCallback(ISurfaceHolderCallback callback);
        void RemoveCallback(ISurfaceHolderCallback callback);
        Surface Surface { get; }
    }

    public interface ISurfaceHolderCallback : Android.Runtime.IJavaObject
    {
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceDestroyed(ISurfaceHolder holder);
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
    }

    /// <summary>A view with a drawing surface: made when the view is added to the screen.</summary>
    public class SurfaceView : View
    {
        readonly SurfaceHolder holder = new SurfaceHolder();
        public SurfaceView(Context context) : base(context) { }
        public ISurfaceHolder Holder => holder;

        internal void Attached() => Looper.MainLooper.Queue.Post(() =>
        {
            holder.Surface = new Surface();
            foreach (var c in holder.Callbacks.ToList()) c.SurfaceCreated(holder);
            // The format and size are fixed at Rgb565 and 640 by 480, where Android passes the
            // surface's real ones.
            foreach (var c in holder.Callbacks.ToList()) c.SurfaceChanged(holder, Format.Rgb565, 640, 480);
        }, 0, null);

        class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            internal readonly List<ISurfaceHolderCallback> Callbacks = new List<ISurfaceHolderCallback>();
            public void AddCallback(ISurfaceHolderCallback callback) => Callbacks.Add(callback);
            public void RemoveCallback(ISurfaceHolderCallback callback) => Callbacks.Remove(callback);
            public Surface Surface { get; internal set; }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0 }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Hides nothing and always gives true, where Android asks the input method to hide the
        /// soft keyboard.
        /// </summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public class NotFoundException : Java.Lang.Throwable
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; } = "";
        public Color CurrentTextColor { get; private set; } = Color.Black;
        public void SetTextColor(Color color) => CurrentTextColor = color;
        public Color HighlightColor { get; set; } = new Color(0x6633B5E5);
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public override string Describe() => base.Describe() + (string.IsNullOrEmpty(Text) ? "" : " \"" + Text + "\"");
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }
    public class ImageView : View { public ImageView(Context context) : base(context) { } }
    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public override void AddView(View child)
        {
            base.AddView(child);
            (child as SurfaceView)?.Attached();
        }
    }
}

namespace Android.Text
{
    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }
    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod { }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) { Argb = argb; }
        public Color(int r, int g, int b) { Argb = unchecked((int)0xFF000000) | (r << 16) | (g << 8) | b; }
        public int Argb { get; }
        public static Color Black => new Color(0, 0, 0);
        public override string ToString() => "#" + Argb.ToString("X8");
    }

    public class Bitmap : Java.Lang.Object { }

    public enum Format { Rgba8888 = 1, Rgb565 = 4 }
}
