/*
 * Registers the app's main-menu launcher entries, each with a title, an icon path and the page
 * type to open. The icon paths come from a nested table that maps local names to shared icon
 * resources. "Data Logging" and "Playback" both open LogsPage with the same icon and differ only
 * in title.
 */
using OBDFusion.Pages.Diagnostics;
using OBDFusion.Pages.Monitors;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.Resources;

namespace OBDFusion.Pages.Main
{
    /// <summary>
    /// Subclass of LauncherPageManager, specific to the OBD Fusion app
    /// </summary>
    public sealed class MauiLauncherPageManager : LauncherPageManager
    {
        /// <summary>
        /// Adds the main-menu entries of the pages the app offers
        /// </summary>
        public MauiLauncherPageManager()
        {
            // The entries are registered in this order, which is the order in which Add receives
            // them.
            Add("Settings", ImageFiles.Images32.DefaultSettings, typeof(Settings.PreferencesPage));
            Add("About / Help", ImageFiles.Images80.AboutHelp, typeof(Settings.HelpPage));
            Add("Trouble Codes", ImageFiles.Images80.TroubleCodes, typeof(DiagnosticsPage));
            // The Monitors entry uses the icon that the table names InstrumentCluster, which
            // points to the shared ErrorsSmall image.
            Add("Monitors", ImageFiles.Images80.InstrumentCluster, typeof(MonitorsPage));
            Add("Dyno", ImageFiles.Images80.DynoHelp, typeof(Pages.Performance.PerformancePage));
            Add("Customize", ImageFiles.Images80.WirelessCameras, typeof(Pages.Customize.CustomizePage));
            Add("Live Data", ImageFiles.Images80.LiveData, typeof(Dashboards.DashboardPage));
            Add("Data Logging", ImageFiles.Images32.DataLogging, typeof(Logs.LogsPage));
            // This shares LogsPage with the previous entry, so the two can only be told apart by
            // their titles.
            Add("Playback", ImageFiles.Images32.PlaybackDataLogging, typeof(Logs.LogsPage));
            Add("Test Drive", ImageFiles.Images80.TestDrive, typeof(Trips.TripsPage));
            Add("Maps", ImageFiles.Images80.MapsPage, typeof(Maps.MapsPage));
            Add("Vehicle Device", ImageFiles.Images80.VehicleDevice, typeof(Pages.Setup.VehicleDevicePage));
            Add("Garage", ImageFiles.Images80.Garage, typeof(Pages.Settings.VehicleEditorPage));
        }

        static class ImageFiles
        {
            public static class Images80
            {
                /// <summary>
                /// These fields are static and mutable. Each one copies a shared icon path under a
                /// name used by the constructor.
                /// </summary>
                public static string Garage = IconImageFiles.Launcher.Images80.Garage;
                public static string WirelessCameras = IconImageFiles.Launcher.Images80.WirelessCameras;
                public static string DynoHelp = IconImageFiles.Launcher.Images80.DynoHelp;
                public static string LiveData = IconImageFiles.Launcher.Images80.LiveData;
                public static string AboutHelp = IconImageFiles.Launcher.Images80.AboutHelp;
                public static string TroubleCodes = IconImageFiles.Launcher.Images80.TroubleCodes;
                public static string VehicleDevice = IconImageFiles.Launcher.Images80.VehicleDevice;
                public static string InstrumentCluster = IconImageFiles.Launcher.Images80.ErrorsSmall;
                public static string MapsPage = IconImageFiles.Launcher.Images80.MapImage;
                /// <summary>
                /// Unlike its neighbours, TestDrive is taken from the shared menu-items icon set
                /// rather than the launcher set.
                /// </summary>
                public static string TestDrive = IconImageFiles.MenuItems.Images80.TestDrive;
            }

            public static class Images32
            {
                public static string VehicleDevice = IconImageFiles.Launcher.Images32.VehicleDevice;
                public static string DefaultSettings = IconImageFiles.Launcher.Images32.DefaultSettings;
                public static string DataLogging = IconImageFiles.Launcher.Images32.DataLogging;
                /// <summary>
                /// Static fields initialise in text order, so DataLogging is already set here.
                /// Moving this line above DataLogging would leave it null.
                /// </summary>
                public static string PlaybackDataLogging = DataLogging;
            }
        }
    }
}
