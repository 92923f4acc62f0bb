/*
 * Mirrors the Java Modifier class, exposing its two values as C# const ints along with the usual
 * class lookup, threshold pair and constructors. Because the values are const, they are built into
 * calling code and reading them makes no JNI call; the Register attributes only tie each one to
 * its Java field name.
 */
using System;
using Android.Runtime;

namespace Net.Sourceforge.Zbar
{
    [Register("net/sourceforge/zbar/Modifier", DoNotGenerateAcw = true)]
    public class Modifier : Java.Lang.Object
    {
        /// <summary>
        /// No code here reads the Java field at run time, so these numbers change only when this
        /// source is edited.
        /// </summary>
        [Register("AIM")]
        public const int Aim = 1;

        [Register("GS1")]
        public const int Gs1 = 0;

        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref
        {
            get { return JNIEnv.FindClass("net/sourceforge/zbar/Modifier", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(Modifier); }
        }

        protected Modifier(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        static IntPtr id_ctor;
        [Register(".ctor", "()V", "")]
        public Modifier() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // An already-set handle means a Java object is bound, so no second instance is
            // created.
            if (Handle != IntPtr.Zero)
                return;

            // A C# subclass gets a Java object of its own registered type so that Java calls can
            // reach its overrides.
            if (GetType() != typeof(Modifier))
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
