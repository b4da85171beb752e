// Stand-in for Microsoft.AppCenter, Analytics and Crashes: nothing is sent; the started services, events and errors are kept in memory and each is handed as a JSON line to an optional sink.
using System.Text.Json;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly List<Type> started = new();

        public static List<string> Log { get; } = new();

        public static Action<string>? Sink { get; set; }

        public static bool Configured { get; private set; }

        /// <summary>
        /// The app secret is ignored in this stub; the real SDK uses it to identify the app.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            lock (started)
            {
                Configured = true;
                started.AddRange(services.Except(started));
            }
        }

        internal static bool Record<T>(List<T> list, T entry, Type service, string type, string name, IDictionary<string, string>? properties, string? message = null)
        {
            lock (started)
            {
                if (!started.Contains(service))
                    return false;
            }

            var line = JsonSerializer.Serialize(new { time = DateTimeOffset.UtcNow, type, name, message, properties });
            lock (Log)
            {
                list.Add(entry);
                Log.Add(line);
            }

            Sink?.Invoke(line);
            return true;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static List<(string Name, IDictionary<string, string>? Properties)> TrackedEvents { get; } = new();

        public static void TrackEvent(string name, IDictionary<string, string>? properties = null)
        {
            var copy = properties == null ? null : new Dictionary<string, string>(properties);
            // Names and properties are kept whole here, while the real Analytics cuts long names
            // and values and keeps only a limited number of properties.
            AppCenter.Record(TrackedEvents, (name, copy), typeof(Analytics), "event", name, copy);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
    }
}
