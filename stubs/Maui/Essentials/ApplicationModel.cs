// Stand-in for Microsoft.Maui.ApplicationModel permissions, the browser and the clipboard: permissions granted unless a test denies one, browser requests recorded, text kept in memory.
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.ApplicationModel
{
    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted, Limited }

    public static class Permissions
    {
        static readonly Dictionary<Type, PermissionStatus> StandInStatuses = new();

        public static void SetStandInStatus<TPermission>(PermissionStatus status) where TPermission : BasePermission
        {
            lock (StandInStatuses)
            {
                StandInStatuses[typeof(TPermission)] = status;
            }
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            /// <summary>
            /// Every permission reports Granted unless SetStandInStatus stored another status for
            /// its exact type, unlike MAUI, which asks the platform.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync()
            {
                lock (StandInStatuses)
                {
                    return Task.FromResult(StandInStatuses.TryGetValue(GetType(), out var status) ? status : PermissionStatus.Granted);
                }
            }

            /// <summary>
            /// No prompt is shown; the check is repeated, so a stored Denied stays Denied.
            /// </summary>
            public virtual Task<PermissionStatus> RequestAsync() => CheckStatusAsync();

            public virtual bool ShouldShowRationale() => false;
        }

        public class Bluetooth : BasePermission
        {
        }

        public class LocationWhenInUse : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class PostNotifications : BasePermission
        {
        }
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static List<Uri> Opened { get; } = new();

        /// <summary>
        /// Nothing opens: the address is only added to Opened, and the result is always true.
        /// </summary>
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            StandIn.Record(Opened, new Uri(uri ?? throw new ArgumentNullException(nameof(uri))));
            return Task.FromResult(true);
        }
    }

    static class StandIn
    {
        internal static readonly System.Diagnostics.Stopwatch Clock = System.Diagnostics.Stopwatch.StartNew();

        internal static void Post(Action action)
        {
            if (Dispatcher.Main.IsRunning)
            {
                Dispatcher.Main.Dispatch(action);
            }
            else
            {
                action();
            }
        }

        internal static void Record<T>(List<T> list, T item)
        {
            lock (list)
            {
                list.Add(item);
            }
        }
    }
}

namespace Microsoft.Maui.ApplicationModel.DataTransfer
{
    public static class Clipboard
    {
        static string? text;

        public static bool HasText => !string.IsNullOrEmpty(text);

        public static event EventHandler<EventArgs>? ClipboardContentChanged;

        /// <summary>
        /// The text lives only in this static field, and ClipboardContentChanged fires at once on
        /// the caller's thread.
        /// </summary>
        public static Task SetTextAsync(string? text)
        {
            Clipboard.text = text;
            ClipboardContentChanged?.Invoke(null, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public static Task<string?> GetTextAsync() => Task.FromResult(text);
    }
}

namespace Microsoft.Maui.ApplicationModel.Communication
{
    public class EmailMessage
    {
        public string? Subject { get; set; }
        public string? Body { get; set; }
        public List<string>? To { get; set; }
    }

    public interface IEmail
    {
        bool IsComposeSupported { get; }
        Task ComposeAsync(EmailMessage? message);
    }

    public static class Email
    {
        public static IEmail Default { get; } = new EmailImplementation();

        public static List<EmailMessage> Composed { get; } = new();

        sealed class EmailImplementation : IEmail
        {
            public bool IsComposeSupported => true;

            public Task ComposeAsync(EmailMessage? message)
            {
                lock (Composed) Composed.Add(message ?? new());
                return Task.CompletedTask;
            }
        }
    }
}
