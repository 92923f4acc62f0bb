// Stand-in for Android.Runtime of Xamarin.Android: attributes, JavaList and the JNI layer. JNIEnv
// dispatches a binding's calls (Java class name, method name, signature) to managed Java-side
// classes that the host registers, and keeps their objects behind handles.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable { IntPtr Handle { get; } }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Empty here; in Xamarin.Android it rewrites the resource ids of referenced libraries with
        /// the application's values.
        /// </summary>
        public static void UpdateIdValues() { }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }

    public class JavaList<T> : Java.Lang.Object, IEnumerable<T>
    {
        readonly List<T> items = new List<T>();
        public int Size() => items.Count;
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public struct JValue
    {
        internal readonly object Value;
        public JValue(bool value) { Value = value; }
        public JValue(int value) { Value = value; }
        public JValue(IntPtr value) { Value = value; }
        public JValue(IJavaObject value) { Value = value?.Handle ?? IntPtr.Zero; }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate unchanged, whereas Xamarin.Android wraps it so that managed
        /// exceptions are passed on to Java.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public static class JNIEnv
    {
        static readonly ConcurrentDictionary<string, Type> classes = new ConcurrentDictionary<string, Type>();
        static readonly ConcurrentDictionary<IntPtr, object> objects = new ConcurrentDictionary<IntPtr, object>();
        static readonly ConcurrentDictionary<IntPtr, MethodBase> methods = new ConcurrentDictionary<IntPtr, MethodBase>();
        static long nextHandle;

        /// <summary>Registers the Java-side classes of an assembly: those marked [Register] that are not managed peers.</summary>
        public static void RegisterJavaClasses(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                var reg = type.GetCustomAttribute<RegisterAttribute>();
                if (reg != null && !typeof(IJavaObject).IsAssignableFrom(type))
                    classes[reg.Name] = type;
            }
        }

        static IntPtr NewHandle(object target)
        {
            var handle = new IntPtr(Interlocked.Increment(ref nextHandle));
            objects[handle] = target;
            return handle;
        }

        internal static object Target(IntPtr handle) =>
            handle == IntPtr.Zero ? null : objects.TryGetValue(handle, out var o) ? o : throw new ArgumentException("stale JNI handle " + handle);

        public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
        {
            if (cachedJniClassHandle != IntPtr.Zero)
                return cachedJniClassHandle;
            if (!classes.TryGetValue(classname, out var type))
                throw new Java.Lang.NoClassDefFoundError(classname);
            return cachedJniClassHandle = NewHandle(type);
        }

        static string Signature(Type type)
        {
            if (type == typeof(void)) return "V";
            if (type == typeof(int)) return "I";
            if (type == typeof(bool)) return "Z";
            if (type == typeof(byte)) return "B";
            if (type == typeof(string)) return "Ljava/lang/String;";
            if (type.IsArray) return "[" + Signature(type.GetElementType());
            var reg = type.GetCustomAttribute<RegisterAttribute>();
            return "L" + (reg?.Name ?? "java/lang/Object") + ";";
        }

        static string Signature(MethodBase m) =>
            "(" + string.Concat(m.GetParameters().Select(p => Signature(p.ParameterType))) + ")" +
            Signature(m is MethodInfo mi ? mi.ReturnType : typeof(void));

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            var type = (Type)Target(kls);
            // Only public members are searched here, whereas JNI's GetMethodID also finds private
            // methods and constructors.
            MethodBase method = name == "<init>"
                ? type.GetConstructors().FirstOrDefault(c => Signature(c) == signature)
                : type.GetMethods().FirstOrDefault(m => m.Name == name && Signature(m) == signature);
            // JNI raises NoSuchMethodError for an unknown method; this throws
            // NoSuchMethodException instead.
            if (method == null)
                throw new Java.Lang.NoSuchMethodException(name + signature);
            var id = new IntPtr(Interlocked.Increment(ref nextHandle));
            methods[id] = method;
            return id;
        }

        static object[] Arguments(MethodBase method, JValue[] args)
        {
            var parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (int i = 0; i < values.Length; i++)
                values[i] = args[i].Value is IntPtr handle && parameters[i].ParameterType != typeof(IntPtr) ? Target(handle) : args[i].Value;
            return values;
        }

        static object Call(IntPtr jobject, IntPtr jmethod, JValue[] args)
        {
            var method = (MethodInfo)methods[jmethod];
            try
            {
                return method.Invoke(Target(jobject), Arguments(method, args ?? new JValue[0]));
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        static IntPtr Wrap(object result) => result == null ? IntPtr.Zero : NewHandle(result);

        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
        {
            var ctor = (ConstructorInfo)methods[constructorId];
            return NewHandle(ctor.Invoke(Arguments(ctor, constructorParameters)));
        }

        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) { }

        /// <summary>A managed subclass of a binding: the Java object is that of its nearest registered base class.</summary>
        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] constructorParameters)
        {
            while (!classes.ContainsKey(type.GetCustomAttribute<RegisterAttribute>(false)?.Name ?? ""))
                type = type.BaseType;
            IntPtr cls = IntPtr.Zero;
            cls = FindClass(type.GetCustomAttribute<RegisterAttribute>(false).Name, ref cls);
            return StartCreateInstance(cls, GetMethodID(cls, "<init>", jniCtorSignature), constructorParameters);
        }

        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters) { }

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) => Wrap(Call(jobject, jmethod, parms));
        /// <summary>
        /// Here and in the other nonvirtual calls, the class handle is ignored and Invoke
        /// dispatches virtually, so an override runs, whereas JNI's nonvirtual calls run the given
        /// class's own implementation.
        /// </summary>
        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) => Wrap(Call(jobject, jmethod, parms));
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) => Call(jobject, jmethod, parms);
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) => Call(jobject, jmethod, parms);
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) => (int)Call(jobject, jmethod, parms);
        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) => (int)Call(jobject, jmethod, parms);

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value?.Handle ?? IntPtr.Zero;
        /// <summary>
        /// The ownership argument is ignored and the handle stays registered, whereas
        /// Xamarin.Android releases a transferred reference after reading it.
        /// </summary>
        public static string GetString(IntPtr value, JniHandleOwnership transfer) => (string)Target(value);
        public static IntPtr NewString(string text) => Wrap(text);
        public static IntPtr NewArray(byte[] array) => Wrap(array);

        /// <summary>A Java array: each object element as a managed peer of its Java-side object.</summary>
        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            var items = ((IEnumerable)Target(array_ptr)).Cast<object>().ToArray();
            var result = Array.CreateInstance(element_type, items.Length);
            for (int i = 0; i < items.Length; i++)
                result.SetValue(!typeof(IJavaObject).IsAssignableFrom(element_type) ? items[i]
                    : Activator.CreateInstance(element_type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                        null, new object[] { Wrap(items[i]), JniHandleOwnership.TransferLocalRef }, null), i);
            return result;
        }

        public static void DeleteLocalRef(IntPtr jobject) => objects.TryRemove(jobject, out _);
    }
}
