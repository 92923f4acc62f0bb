/*
 * Wraps the Java ImageScanner class through JNI so C# code can create a scanner, configure it,
 * scan an Image and read the resulting SymbolSet. Each Java method is bound by three parts: a
 * static method ID looked up lazily against class_ref, a public virtual C# method that calls into
 * Java, and a static n_ callback with a cached delegate through which Java reaches a C# override.
 * The class handle and all method IDs are static fields, so they are shared by every instance and
 * filled on first use. Every call dispatches virtually when the runtime type is ImageScanner and
 * non-virtually otherwise.
 */
using System;
using Android.Runtime;

namespace Net.Sourceforge.Zbar
{
    [Register("net/sourceforge/zbar/ImageScanner", DoNotGenerateAcw = true)]
    public class ImageScanner : Java.Lang.Object
    {
        /// <summary>
        /// Zero until class_ref is first read, then holds the class reference that FindClass stored
        /// through the ref argument.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref
        {
            // Passing the field by ref lets FindClass store the lookup there, so later reads reuse
            // the handle instead of searching again.
            get { return JNIEnv.FindClass("net/sourceforge/zbar/ImageScanner", ref java_class_handle); }
        }

        /// <summary>
        /// Together with ThresholdType, this is compared against the runtime type in every method
        /// to pick virtual or non-virtual dispatch.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(ImageScanner); }
        }

        /// <summary>
        /// Used when wrapping an existing Java object; transfer decides whether this wrapper takes
        /// ownership of javaReference.
        /// </summary>
        protected ImageScanner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        static IntPtr id_ctor;
        [Register(".ctor", "()V", "")]
        public ImageScanner() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means a Java object is already bound, so creating a second one
            // would leave two Java objects for one wrapper.
            if (Handle != IntPtr.Zero)
                return;

            // For a C# subclass, the Java object is created from the subclass's own registered
            // type so that Java calls can reach its overrides; building from class_ref would give
            // a plain ImageScanner with no link back.
            if (GetType() != typeof(ImageScanner))
            {
                SetHandle(JNIEnv.StartCreateInstance(GetType(), "()V", new JValue[0]), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance(Handle, "()V", new JValue[0]);
                return;
            }

            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID(class_ref, "<init>", "()V");
            // The object is allocated and bound to this wrapper before FinishCreateInstance runs
            // the Java constructor.
            SetHandle(JNIEnv.StartCreateInstance(class_ref, id_ctor, new JValue[0]), JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor, new JValue[0]);
        }

        static Delegate cb_getResults;
        /// <summary>
        /// The delegate is built once and reused; the Register attribute names this method as the
        /// handler for getResults.
        /// </summary>
        static Delegate GetGetResultsHandler()
        {
            if (cb_getResults == null)
                cb_getResults = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_GetResults));
            return cb_getResults;
        }

        /// <summary>
        /// Java calls this when getResults is invoked on a Java object whose wrapper is a C#
        /// subclass; DoNotTransfer leaves native__this owned by the caller.
        /// </summary>
        static IntPtr n_GetResults(IntPtr jnienv, IntPtr native__this)
        {
            ImageScanner __this = Java.Lang.Object.GetObject<ImageScanner>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // A new local reference is returned because Java takes ownership of what a native
            // method returns.
            return JNIEnv.ToLocalJniHandle(__this.Results);
        }

        static IntPtr id_getResults;
        /// <summary>
        /// Each read calls Java getResults again and wraps the returned local reference with
        /// TransferLocalRef, so the wrapper becomes its owner.
        /// </summary>
        public virtual SymbolSet Results
        {
            [Register("getResults", "()Lnet/sourceforge/zbar/SymbolSet;", "GetGetResultsHandler")]
            get
            {
                if (id_getResults == IntPtr.Zero)
                    id_getResults = JNIEnv.GetMethodID(class_ref, "getResults", "()Lnet/sourceforge/zbar/SymbolSet;");

                // When a subclass overrides this and calls the base getter, a virtual Java call
                // would route back to the override and recurse forever; the non-virtual call on
                // ThresholdClass runs the Java ImageScanner body directly.
                if (GetType() == ThresholdType)
                    return Java.Lang.Object.GetObject<SymbolSet>(JNIEnv.CallObjectMethod(Handle, id_getResults), JniHandleOwnership.TransferLocalRef);
                else
                    return Java.Lang.Object.GetObject<SymbolSet>(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "getResults", "()Lnet/sourceforge/zbar/SymbolSet;")), JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_destroy;
        static Delegate GetDestroyHandler()
        {
            if (cb_destroy == null)
                cb_destroy = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr>(n_Destroy));
            return cb_destroy;
        }

        static void n_Destroy(IntPtr jnienv, IntPtr native__this)
        {
            ImageScanner __this = Java.Lang.Object.GetObject<ImageScanner>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Runs the C# Destroy, which for a subclass may be an override.
            __this.Destroy();
        }

        static IntPtr id_destroy;
        [Register("destroy", "()V", "GetDestroyHandler")]
        public virtual void Destroy()
        {
            if (id_destroy == IntPtr.Zero)
                id_destroy = JNIEnv.GetMethodID(class_ref, "destroy", "()V");

            // Same dispatch rule as Results: non-virtual for subclasses so a base call from an
            // override does not recurse.
            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_destroy);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "destroy", "()V"));
        }

        static Delegate cb_enableCache_Z;
        static Delegate GetEnableCache_ZHandler()
        {
            if (cb_enableCache_Z == null)
                cb_enableCache_Z = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, bool>(n_EnableCache_Z));
            return cb_enableCache_Z;
        }

        /// <summary>
        /// The JNI boolean arrives already converted to a C# bool.
        /// </summary>
        static void n_EnableCache_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            ImageScanner __this = Java.Lang.Object.GetObject<ImageScanner>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.EnableCache(p0);
        }

        static IntPtr id_enableCache_Z;
        [Register("enableCache", "(Z)V", "GetEnableCache_ZHandler")]
        public virtual void EnableCache(bool p0)
        {
            if (id_enableCache_Z == IntPtr.Zero)
                id_enableCache_Z = JNIEnv.GetMethodID(class_ref, "enableCache", "(Z)V");

            // Arguments go into a JValue array in the order of the "(Z)V" signature.
            JValue[] __args = new JValue[1];
            __args[0] = new JValue(p0);

            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_enableCache_Z, __args);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "enableCache", "(Z)V"), __args);
        }

        static Delegate cb_parseConfig_Ljava_lang_String_;
        static Delegate GetParseConfig_Ljava_lang_String_Handler()
        {
            if (cb_parseConfig_Ljava_lang_String_ == null)
                cb_parseConfig_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_ParseConfig_Ljava_lang_String_));
            return cb_parseConfig_Ljava_lang_String_;
        }

        static void n_ParseConfig_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            ImageScanner __this = Java.Lang.Object.GetObject<ImageScanner>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The Java string is copied into a managed string; DoNotTransfer leaves native_p0
            // owned by Java, so nothing is deleted here.
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ParseConfig(p0);
        }

        static IntPtr id_parseConfig_Ljava_lang_String_;
        [Register("parseConfig", "(Ljava/lang/String;)V", "GetParseConfig_Ljava_lang_String_Handler")]
        public virtual void ParseConfig(string p0)
        {
            if (id_parseConfig_Ljava_lang_String_ == IntPtr.Zero)
                id_parseConfig_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "parseConfig", "(Ljava/lang/String;)V");

            // NewString creates a local reference that this method owns and must release.
            IntPtr native_p0 = JNIEnv.NewString(p0);
            JValue[] __args = new JValue[1];
            __args[0] = new JValue(native_p0);

            try
            {
                if (GetType() == ThresholdType)
                    JNIEnv.CallVoidMethod(Handle, id_parseConfig_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "parseConfig", "(Ljava/lang/String;)V"), __args);
            }
            finally
            {
                // Deleting the reference, even when the call throws, avoids filling the JNI local
                // reference table when this is called many times on one thread.
                JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        static Delegate cb_scanImage_Lnet_sourceforge_zbar_Image_;
        static Delegate GetScanImage_Lnet_sourceforge_zbar_Image_Handler()
        {
            if (cb_scanImage_Lnet_sourceforge_zbar_Image_ == null)
                cb_scanImage_Lnet_sourceforge_zbar_Image_ = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr, int>(n_ScanImage_Lnet_sourceforge_zbar_Image_));
            return cb_scanImage_Lnet_sourceforge_zbar_Image_;
        }

        static int n_ScanImage_Lnet_sourceforge_zbar_Image_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            ImageScanner __this = Java.Lang.Object.GetObject<ImageScanner>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The Image argument is wrapped without taking ownership, since the reference belongs
            // to the Java caller.
            Image p0 = Java.Lang.Object.GetObject<Image>(native_p0, JniHandleOwnership.DoNotTransfer);
            int __ret = __this.ScanImage(p0);
            return __ret;
        }

        static IntPtr id_scanImage_Lnet_sourceforge_zbar_Image_;
        [Register("scanImage", "(Lnet/sourceforge/zbar/Image;)I", "GetScanImage_Lnet_sourceforge_zbar_Image_Handler")]
        public virtual int ScanImage(Image p0)
        {
            if (id_scanImage_Lnet_sourceforge_zbar_Image_ == IntPtr.Zero)
                id_scanImage_Lnet_sourceforge_zbar_Image_ = JNIEnv.GetMethodID(class_ref, "scanImage", "(Lnet/sourceforge/zbar/Image;)I");

            JValue[] __args = new JValue[1];
            // The JValue carries the Image wrapper's Java handle.
            __args[0] = new JValue(p0);

            int __ret;
            if (GetType() == ThresholdType)
                __ret = JNIEnv.CallIntMethod(Handle, id_scanImage_Lnet_sourceforge_zbar_Image_, __args);
            else
                __ret = JNIEnv.CallNonvirtualIntMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "scanImage", "(Lnet/sourceforge/zbar/Image;)I"), __args);
            // The int is passed through unchanged from Java scanImage.
            return __ret;
        }

        static Delegate cb_setConfig_III;
        static Delegate GetSetConfig_IIIHandler()
        {
            if (cb_setConfig_III == null)
                cb_setConfig_III = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, int, int, int>(n_SetConfig_III));
            return cb_setConfig_III;
        }

        static void n_SetConfig_III(IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2)
        {
            ImageScanner __this = Java.Lang.Object.GetObject<ImageScanner>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetConfig(p0, p1, p2);
        }

        static IntPtr id_setConfig_III;
        [Register("setConfig", "(III)V", "GetSetConfig_IIIHandler")]
        public virtual void SetConfig(int p0, int p1, int p2)
        {
            if (id_setConfig_III == IntPtr.Zero)
                id_setConfig_III = JNIEnv.GetMethodID(class_ref, "setConfig", "(III)V");

            // The three ints are packed in p0, p1, p2 order to match the "(III)V" signature.
            JValue[] __args = new JValue[3];
            __args[0] = new JValue(p0);
            __args[1] = new JValue(p1);
            __args[2] = new JValue(p2);

            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_setConfig_III, __args);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "setConfig", "(III)V"), __args);
        }
    }
}
