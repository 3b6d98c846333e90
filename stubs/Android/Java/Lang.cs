// Stand-in for Java.Lang (Mono.Android's Java interop base types), written for the myDepartures app on the stand-in phone; not the real library.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
    // Base of every Java-side type. A value boxed from int/string/array keeps that value.
    public partial class Object : IJavaObject, IDisposable
    {
        static long nextHandle;
        object value;

        public Object()
        {
            // Handles come from a shared counter (1, 2, 3 and on) and have no Java peer behind
            // them, unlike Mono.Android, where the handle is a JNI reference.
            Handle = new IntPtr(Interlocked.Increment(ref nextHandle));
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            // The transfer flag is ignored, and no JNI reference is taken or released; a zero
            // handle gets the next counter value.
            Handle = handle == IntPtr.Zero ? new IntPtr(Interlocked.Increment(ref nextHandle)) : handle;
        }

        public IntPtr Handle { get; private set; }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only marks the object; in Mono.Android, Dispose releases the Java reference.
            IsDisposed = true;
        }

        /// <summary>
        /// Wraps the int in a plain Object, where Mono.Android makes a Java.Lang.Integer. ToString,
        /// Equals and GetHashCode below then use the held value.
        /// </summary>
        public static implicit operator Object(int value) => new Object { value = value };

        public static implicit operator Object(string value) => value == null ? null : new Object { value = value };

        public static explicit operator string(Object value) => value?.value as string ?? value?.ToString();

        public static Object FromArray<T>(T[] value) => value == null ? null : new Object { value = value };

        public T[] ToArray<T>()
        {
            if (value is T[] same)
            {
                return same;
            }
            if (value is IEnumerable items)
            {
                return items.Cast<T>().ToArray();
            }
            throw new InvalidCastException("This object does not hold an array.");
        }

        public override string ToString() => value != null ? value.ToString() : base.ToString();

        public override bool Equals(object obj)
        {
            if (value != null && obj is Object other && other.value != null)
            {
                return value.Equals(other.value);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode() => value != null ? value.GetHashCode() : base.GetHashCode();
    }

    // A Java class token; Name is the Java name the type is registered under.
    public partial class Class : Object
    {
        Class(System.Type type)
        {
            Type = type;
        }

        public System.Type Type { get; }

        public string Name => RegisteredName(Type);

        public static Class FromType(System.Type type) => new Class(type);

        public static string RegisteredName(System.Type type)
        {
            var name = type.GetCustomAttribute<RegisterAttribute>(false)?.Name
                ?? type.GetCustomAttribute<Android.App.ActivityAttribute>(false)?.Name
                ?? type.GetCustomAttribute<Android.App.ServiceAttribute>(false)?.Name
                ?? type.GetCustomAttribute<Android.App.ApplicationAttribute>(false)?.Name
                ?? type.GetCustomAttribute<Android.Content.BroadcastReceiverAttribute>(false)?.Name;
            if (name != null)
            {
                return name.Replace('/', '.');
            }
            // With no registration attribute, My.App.MainActivity gives my.app.MainActivity;
            // Mono.Android's default name puts a hash-based package in front instead.
            return (type.Namespace == null ? "" : type.Namespace.ToLowerInvariant() + ".") + type.Name;
        }
    }

    public partial interface ICharSequence : IJavaObject, System.Collections.Generic.IEnumerable<char>
    {
    }
}
