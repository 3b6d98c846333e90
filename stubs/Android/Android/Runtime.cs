// Stand-in for Android.Runtime (Mono.Android's interop layer), written for the myDepartures app on the stand-in phone; not the real library.
using System;

namespace Android.Runtime
{
    public partial interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    // The Java name of a type; the phone maps layout element names and manifest names through it.
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed partial class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed partial class GeneratedEnumAttribute : Attribute
    {
    }

    // Names the app's Resource class; the phone finds the app's resource ids through it.
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed partial class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }

    public static partial class ResourceIdManager
    {
        // Called by the generated Resource class; the ids already have their final values here.
        public static void UpdateIdValues()
        {
            IdValuesUpdated = true;
        }

        public static bool IdValuesUpdated { get; private set; }
    }

    public static partial class Extensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject
        {
            if (instance == null)
            {
                return null;
            }
            return instance as T ?? throw new InvalidCastException($"{instance.GetType().FullName} cannot be cast to {typeof(T).FullName}.");
        }
    }
}
