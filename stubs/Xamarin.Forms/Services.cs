// Stand-in for Xamarin.Forms (DependencyService, Device), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    /// <summary>
    /// A registry of implementation types. Get&lt;T&gt; answers with the type registered for T, or else with the first
    /// registered type that implements T; GlobalInstance hands out one shared instance per implementation type,
    /// NewInstance a fresh one. Nothing registered: null.
    /// </summary>
    public static class DependencyService
    {
        static readonly object gate = new object();
        static readonly List<Type> registered = new List<Type>();
        static readonly Dictionary<Type, Type> implementations = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> globalInstances = new Dictionary<Type, object>();

        public static void Register<T>() where T : class => Register(typeof(T), typeof(T));

        /// <summary>Host hook: forgets every registration and instance, as a new start of the app's process does.</summary>
        public static void Reset()
        {
            lock (gate)
            {
                registered.Clear();
                implementations.Clear();
                globalInstances.Clear();
            }
        }

        public static void Register<T, TImpl>() where T : class where TImpl : class, T => Register(typeof(T), typeof(TImpl));

        static void Register(Type service, Type implementation)
        {
            lock (gate)
            {
                implementations[service] = implementation;
                registered.Remove(implementation);
                registered.Add(implementation);
            }
        }

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            Type implementation;
            lock (gate)
            {
                if (!implementations.TryGetValue(typeof(T), out implementation))
                    implementation = registered.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
                if (implementation == null) return null;
                if (fetchTarget == DependencyFetchTarget.GlobalInstance && globalInstances.TryGetValue(implementation, out var existing))
                    return (T)existing;
            }
            // created outside the lock: constructors often fetch other services
            var instance = Activator.CreateInstance(implementation);
            if (fetchTarget == DependencyFetchTarget.NewInstance) return (T)instance;
            lock (gate)
            {
                if (globalInstances.TryGetValue(implementation, out var raced)) return (T)raced;
                globalInstances[implementation] = instance;
                return (T)instance;
            }
        }
    }

    /// <summary>
    /// The device the app runs on. Host hooks (the phone program sets them): RuntimePlatform (default Android)
    /// and OpenUriHandler, which receives every Device.OpenUri call (default: nothing happens).
    /// </summary>
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";

        public static string RuntimePlatform { get; set; } = Android;

        public static Action<Uri> OpenUriHandler { get; set; }

        public static void OpenUri(Uri uri) => OpenUriHandler?.Invoke(uri);

        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Body: return 16;
                case NamedSize.Subtitle: return 18;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 22;
                case NamedSize.Header: return 24;
                default: return 14;
            }
        }
    }
}
