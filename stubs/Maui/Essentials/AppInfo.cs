// Stand-in for Microsoft.Maui.ApplicationModel app information: the app's name, version and theme, and the version history kept in Preferences.
using System.Globalization;
using System.Reflection;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.ApplicationModel;

public enum AppTheme { Unspecified, Light, Dark }

public interface IAppInfo
{
    string PackageName { get; }
    string Name { get; }
    string VersionString { get; }
    Version Version { get; }
    string BuildString { get; }
    AppTheme RequestedTheme { get; }
    void ShowSettingsUI();
}

public static class AppInfo
{
    static int settingsUIRequests;

    public static IAppInfo Current { get; } = new AppInfoImplementation();

    sealed class AppInfoImplementation : IAppInfo
    {
        /// <summary>
        /// The version comes from the entry assembly, or 1.0 without one, unlike MAUI, which reads
        /// the app package; for 1.0, Build and Revision are -1, so VersionString gives 1.0.0 and
        /// BuildString gives 0.
        /// </summary>
        static readonly Version AssemblyVersion = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0);

        public string PackageName => "com.octech.obdfusion";
        public string Name => "OBD Fusion";
        public Version Version => AssemblyVersion;
        public string VersionString => $"{Version.Major}.{Version.Minor}.{Math.Max(0, Version.Build)}";
        public string BuildString => Math.Max(0, Version.Revision).ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// The theme is always Light here, whatever the system setting.
        /// </summary>
        public AppTheme RequestedTheme => AppTheme.Light;

        /// <summary>
        /// Nothing opens; each call only increments settingsUIRequests.
        /// </summary>
        public void ShowSettingsUI() => Interlocked.Increment(ref settingsUIRequests);
    }
}

public interface IVersionTracking
{
    bool IsFirstLaunchEver { get; }
    bool IsFirstLaunchForCurrentVersion { get; }
    bool IsFirstLaunchForCurrentBuild { get; }
    string CurrentVersion { get; }
    string CurrentBuild { get; }
    string? PreviousVersion { get; }
    string? PreviousBuild { get; }
    void Track();
}

public static class VersionTracking
{
    public static IVersionTracking Default { get; } = new VersionTrackingImplementation(Preferences.Default, AppInfo.Current);

    sealed class VersionTrackingImplementation(IPreferences preferences, IAppInfo appInfo) : IVersionTracking
    {
        const string SharedName = "Microsoft.Maui.Essentials.versiontracking";
        const string VersionsKey = "VersionTracking.Versions";
        const string BuildsKey = "VersionTracking.Builds";
        State? state;

        State Current => state ??= Load();
        public bool IsFirstLaunchEver => Current.FirstEver;
        public bool IsFirstLaunchForCurrentVersion => Current.NewVersion;
        public bool IsFirstLaunchForCurrentBuild => Current.NewBuild;
        public string CurrentVersion => appInfo.VersionString;
        public string CurrentBuild => appInfo.BuildString;
        public string? PreviousVersion => Current.Versions.Count >= 2 ? Current.Versions[^2] : null;
        public string? PreviousBuild => Current.Builds.Count >= 2 ? Current.Builds[^2] : null;

        public void Track() => state = Load();

        State Load()
        {
            var firstEver = !preferences.ContainsKey(VersionsKey, SharedName) || !preferences.ContainsKey(BuildsKey, SharedName);
            var versions = Read(VersionsKey);
            var builds = Read(BuildsKey);
            var newVersion = Bump(versions, CurrentVersion);
            var newBuild = Bump(builds, CurrentBuild);
            if (newVersion || newBuild)
            {
                preferences.Set(VersionsKey, string.Join('|', versions), SharedName);
                preferences.Set(BuildsKey, string.Join('|', builds), SharedName);
            }

            return new State(firstEver, newVersion, newBuild, versions, builds);
        }

        List<string> Read(string key) => preferences.Get(key, string.Empty, SharedName).Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();

        static bool Bump(List<string> trail, string current)
        {
            if (trail.LastOrDefault() == current)
            {
                return false;
            }

            trail.Remove(current);
            trail.Add(current);
            return true;
        }

        sealed record State(bool FirstEver, bool NewVersion, bool NewBuild, List<string> Versions, List<string> Builds);
    }
}
