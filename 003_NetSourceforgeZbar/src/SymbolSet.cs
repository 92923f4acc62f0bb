using System;
using Android.Runtime;

namespace Net.Sourceforge.Zbar
{
    /// <summary>
    /// Managed peer for the Java SymbolSet class, the collection of symbols decoded by the last
    /// scan. Its elements are Java Symbol objects with no managed binding of their own.
    /// </summary>
    [Register("net/sourceforge/zbar/SymbolSet", DoNotGenerateAcw = true)]
    public class SymbolSet : Java.Lang.Object
    {
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref
        {
            get { return JNIEnv.FindClass("net/sourceforge/zbar/SymbolSet", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(SymbolSet); }
        }

        protected SymbolSet(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        static IntPtr id_toArray;
        /// <summary>
        /// The symbols as a Java object array; each element is reached through Java reflection.
        /// </summary>
        [Register("toArray", "()[Ljava/lang/Object;", "")]
        public virtual Java.Lang.Object[] ToArray()
        {
            if (id_toArray == IntPtr.Zero)
                id_toArray = JNIEnv.GetMethodID(class_ref, "toArray", "()[Ljava/lang/Object;");

            IntPtr __ret;
            if (GetType() == ThresholdType)
                __ret = JNIEnv.CallObjectMethod(Handle, id_toArray);
            else
                __ret = JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "toArray", "()[Ljava/lang/Object;"));
            // The array reference is local and owned here, so it is freed after its elements are
            // wrapped.
            Java.Lang.Object[] __result = (Java.Lang.Object[])JNIEnv.GetArray(__ret, JniHandleOwnership.TransferLocalRef, typeof(Java.Lang.Object));
            JNIEnv.DeleteLocalRef(__ret);
            return __result;
        }
    }
}
