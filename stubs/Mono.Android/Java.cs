// Stand-in for the Java API of Xamarin.Android (java.lang, java.util, java.io, java.interop):
// managed peers, boxed values, threads and the Java reflection the app uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject, IDisposable
    {
        internal object Boxed;

        public Object() { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }

        public IntPtr Handle { get; private set; }
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) { Handle = value; }
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();

        /// <summary>The Java class: of the Java-side object behind the handle, else of this peer.</summary>
        public Class Class => new Class(Handle != IntPtr.Zero ? JNIEnv.Target(Handle).GetType() : Boxed?.GetType() ?? GetType());

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
            => GetObject<T>(handle, transfer);

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            if (handle == IntPtr.Zero)
                return null;
            var ctor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            return (T)ctor.Invoke(new object[] { handle, transfer });
        }

        internal static Object Box(object value) => value == null ? null : value as Object ?? new Object { Boxed = value };

        public static implicit operator Object(string value) => Box(value);
        public static implicit operator Object(int value) => Box(value);
        public static explicit operator string(Object value) => value?.Boxed as string ?? value?.ToString();
        public static explicit operator bool(Object value) => (bool)value.Boxed;

        public override string ToString() => Boxed?.ToString() ?? (Handle != IntPtr.Zero ? JNIEnv.Target(Handle).ToString() : base.ToString());

        public void Dispose() { Dispose(true); }
        /// <summary>
        /// Does nothing in this stub, so the handle is released only when the finalizer runs,
        /// whereas Xamarin.Android's Dispose releases it at once.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }

        /// <summary>A peer let go of releases the Java-side object behind its handle.</summary>
        ~Object()
        {
            if (Handle != IntPtr.Zero)
                JNIEnv.DeleteLocalRef(Handle);
        }
    }

    public interface IRunnable { void Run(); }

    public class Runnable : Object, IRunnable
    {
        readonly Action action;
        public Runnable(Action handler) { action = handler; }
        public void Run() => action();
    }

    public class Thread : Object
    {
        readonly IRunnable runnable;
        public Thread(IRunnable runnable) { this.runnable = runnable; }
        protected Thread() { }
        /// <summary>
        /// Runs on a background thread, which does not keep the process alive, unlike a Java
        /// thread, which is not a daemon by default.
        /// </summary>
        public virtual void Start() => new System.Threading.Thread(() => runnable.Run()) { IsBackground = true }.Start();
    }

    public static class JavaSystem
    {
        /// <summary>Native libraries are the phone's: the host registers their Java-side classes with JNIEnv.</summary>
        public static void LoadLibrary(string libName) => Android.Util.Log.Verbose("JavaSystem", "loadLibrary " + libName);
    }

    /// <summary>A Java class; its methods are those marked [Register] with their Java names.</summary>
    public class Class : Object
    {
        internal readonly Type Type;
        internal Class(Type type) { Type = type; }

        public Reflect.Method[] GetMethods() =>
            Type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Select(m => new { m, r = m.GetCustomAttribute<RegisterAttribute>() })
                .Where(x => x.r != null)
                .Select(x => new Reflect.Method(x.r.Name, x.m)).ToArray();

        /// <summary>
        /// Matches only the name and the number of parameters, not their types, and takes the first
        /// match; Java matches the exact parameter types.
        /// </summary>
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes) =>
            GetMethods().FirstOrDefault(m => m.Name == name && m.Info.GetParameters().Length == (parameterTypes?.Length ?? 0))
            ?? throw new NoSuchMethodException(name);
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(System.Exception cause) : base(cause?.Message, cause) { }
        public Throwable(string message, System.Exception cause) : base(message, cause) { }
    }

    public class RuntimeException : Throwable
    {
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(Throwable cause) : base(cause) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class NoSuchMethodException : Throwable
    {
        public NoSuchMethodException(string message) : base(message) { }
    }

    public class NoClassDefFoundError : Throwable
    {
        public NoClassDefFoundError(string message) : base(message) { }
    }
}

namespace Java.Lang.Reflect
{
    public class Method : Java.Lang.Object
    {
        internal readonly MethodInfo Info;
        internal Method(string name, MethodInfo info) { Name = name; Info = info; }
        public string Name { get; }

        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            object target = obj.Handle != IntPtr.Zero ? JNIEnv.Target(obj.Handle) : obj;
            var parameters = Info.GetParameters();
            var values = new object[parameters.Length];
            for (int i = 0; i < values.Length; i++)
                values[i] = args[i]?.Boxed ?? args[i];
            try
            {
                return Java.Lang.Object.Box(Info.Invoke(target, values));
            }
            catch (TargetInvocationException e)
            {
                // The method's own exception is rethrown unwrapped, whereas Java's Method.invoke
                // wraps it in InvocationTargetException.
                throw e.InnerException;
            }
        }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Java.Util
{
    public class UUID : Java.Lang.Object
    {
        readonly Guid value;
        UUID(Guid value) { this.value = value; }
        public static UUID RandomUUID() => new UUID(Guid.NewGuid());
        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public override string ToString() => value.ToString();
    }

    public static class Collections
    {
        public static void Sort(IList list)
        {
            // Orders by ordinal comparison of ToString results, where Java sorts by the elements'
            // natural ordering through compareTo.
            var sorted = list.Cast<object>().OrderBy(x => x, Comparer<object>.Create((a, b) => string.CompareOrdinal(a?.ToString(), b?.ToString()))).ToList();
            for (int i = 0; i < sorted.Count; i++)
                list[i] = sorted[i];
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
        public string AbsolutePath { get; }
    }

    public class IOException : Java.Lang.Throwable
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class InterruptedIOException : IOException
    {
        public InterruptedIOException(string message) : base(message) { }
    }

    public class UnsupportedEncodingException : IOException
    {
        public UnsupportedEncodingException(string message) : base(message) { }
    }
}

namespace Java.Nio.Charset
{
    /// <summary>Character sets; the app imports the namespace and uses none of it.</summary>
    internal static class Charsets { }
}
