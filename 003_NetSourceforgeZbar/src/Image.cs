/*
 * Binds the Java Image class of the ZBar library to managed code through JNI: the constructor
 * builds the Java object from a width, a height and a format string, and SetData copies a managed
 * byte array into it. The constructor and method IDs are looked up on first use and cached in
 * static fields, all resolved against the class reference that class_ref finds and keeps in
 * java_class_handle. Java calls to setData come back into managed code through the delegate that
 * GetSetData_arrayBHandler supplies.
 */
using System;
using Android.Runtime;

namespace Net.Sourceforge.Zbar
{
    /// <summary>
    /// Managed peer for the Java Image class: the frame data and its format, handed to
    /// ImageScanner.ScanImage.
    /// </summary>
    [Register("net/sourceforge/zbar/Image", DoNotGenerateAcw = true)]
    public class Image : Java.Lang.Object
    {
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref
        {
            get { return JNIEnv.FindClass("net/sourceforge/zbar/Image", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(Image); }
        }

        /// <summary>
        /// Wraps an existing Java reference; the transfer value says whether this peer takes over
        /// that reference or leaves it with the caller.
        /// </summary>
        protected Image(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        static IntPtr id_ctor_IILjava_lang_String_;
        /// <summary>
        /// Width and height in pixels, and the fourcc of the data, such as "Y800" for one grey
        /// byte a pixel.
        /// </summary>
        [Register(".ctor", "(IILjava/lang/String;)V", "")]
        public Image(int p0, int p1, string p2) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A set handle means the Java object already exists and only its managed peer is being
            // built, so no second Java object is made.
            if (Handle != IntPtr.Zero)
                return;

            // The local reference to this Java string is deleted on both paths below, after the
            // Java constructor has used it.
            IntPtr native_p2 = JNIEnv.NewString(p2);
            JValue[] __args = new JValue[3];
            __args[0] = new JValue(p0);
            __args[1] = new JValue(p1);
            __args[2] = new JValue(native_p2);

            // A managed subclass needs a Java object of its own Java type, so creation starts from
            // GetType() instead of the cached Image constructor ID.
            if (GetType() != typeof(Image))
            {
                SetHandle(JNIEnv.StartCreateInstance(GetType(), "(IILjava/lang/String;)V", __args), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance(Handle, "(IILjava/lang/String;)V", __args);
                JNIEnv.DeleteLocalRef(native_p2);
                return;
            }

            if (id_ctor_IILjava_lang_String_ == IntPtr.Zero)
                id_ctor_IILjava_lang_String_ = JNIEnv.GetMethodID(class_ref, "<init>", "(IILjava/lang/String;)V");
            SetHandle(JNIEnv.StartCreateInstance(class_ref, id_ctor_IILjava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor_IILjava_lang_String_, __args);
            JNIEnv.DeleteLocalRef(native_p2);
        }

        static Delegate cb_setData_arrayB;
        /// <summary>
        /// The Register attribute on SetData names this method; the delegate is built on the first
        /// request and reused after that.
        /// </summary>
        static Delegate GetSetData_arrayBHandler()
        {
            if (cb_setData_arrayB == null)
                cb_setData_arrayB = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_SetData_arrayB));
            return cb_setData_arrayB;
        }

        /// <summary>
        /// Turns the JNI arguments back into the managed peer and a managed copy of the bytes
        /// without taking either reference, then calls the virtual SetData, so an override runs.
        /// </summary>
        static void n_SetData_arrayB(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            Image __this = Java.Lang.Object.GetObject<Image>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            byte[] p0 = (byte[])JNIEnv.GetArray(native_p0, JniHandleOwnership.DoNotTransfer, typeof(byte));
            __this.SetData(p0);
        }

        static IntPtr id_setData_arrayB;
        [Register("setData", "([B)V", "GetSetData_arrayBHandler")]
        public virtual void SetData(byte[] p0)
        {
            if (id_setData_arrayB == IntPtr.Zero)
                id_setData_arrayB = JNIEnv.GetMethodID(class_ref, "setData", "([B)V");

            // The bytes are copied into a Java array for the call, and the local reference is
            // freed once it returns.
            IntPtr native_p0 = JNIEnv.NewArray(p0);
            JValue[] __args = new JValue[1];
            __args[0] = new JValue(native_p0);

            // From a subclass, the nonvirtual call to Image's setData keeps a managed override
            // that calls base from being dispatched back to itself through Java.
            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_setData_arrayB, __args);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "setData", "([B)V"), __args);

            JNIEnv.DeleteLocalRef(native_p0);
        }
    }
}
