/*
 * Mirrors the Java Orientation class, exposing five named orientation values as C# const ints next
 * to the standard class lookup, threshold pair and constructors. The constants are built into
 * calling code, so using them never touches JNI; only the constructors and class_ref make JNI
 * calls, with the class handle cached in a static field after the first lookup.
 */
using System;
using Android.Runtime;

namespace Net.Sourceforge.Zbar
{
    [Register("net/sourceforge/zbar/Orientation", DoNotGenerateAcw = true)]
    public class Orientation : Java.Lang.Object
    {
        /// <summary>
        /// Values are fixed in this source; nothing reads the Java fields at run time.
        /// </summary>
        [Register("DOWN")]
        public const int Down = 2;

        [Register("LEFT")]
        public const int Left = 3;

        [Register("RIGHT")]
        public const int Right = 1;

        /// <summary>
        /// Unknown is -1, outside the 0 to 3 range taken by the other four constants.
        /// </summary>
        [Register("UNKNOWN")]
        public const int Unknown = -1;

        [Register("UP")]
        public const int Up = 0;

        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref
        {
            get { return JNIEnv.FindClass("net/sourceforge/zbar/Orientation", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(Orientation); }
        }

        protected Orientation(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        static IntPtr id_ctor;
        [Register(".ctor", "()V", "")]
        public Orientation() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means a Java object is already bound, so creation is skipped.
            if (Handle != IntPtr.Zero)
                return;

            // A C# subclass is built from its own registered Java type so that Java calls can
            // reach its overrides.
            if (GetType() != typeof(Orientation))
            {
                SetHandle(JNIEnv.StartCreateInstance(GetType(), "()V", new JValue[0]), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance(Handle, "()V", new JValue[0]);
                return;
            }

            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID(class_ref, "<init>", "()V");
            // The object is allocated and bound to this wrapper before the Java constructor runs
            // in FinishCreateInstance.
            SetHandle(JNIEnv.StartCreateInstance(class_ref, id_ctor, new JValue[0]), JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor, new JValue[0]);
        }
    }
}
