/*
 * Image file names kept as constants, grouped by the screen area their names point to and by the
 * size number in each file name. The file also holds font resource names. The class of each image
 * constant matches its file's size suffix, _80 or _32.
 */
namespace OCTech.Resources;

public static class IconImageFiles
{
    public static class Launcher
    {
        /// <summary>
        /// Every file here ends in _80, matching the class name.
        /// </summary>
        public static class Images80
        {
            public const string Garage = "launcher_garage_80.png";
            public const string WirelessCameras = "launcher_wireless_cameras_80.png";
            public const string DynoHelp = "launcher_dyno_help_80.png";
            public const string LiveData = "launcher_live_data_80.png";
            public const string AboutHelp = "launcher_about_help_80.png";
            public const string TroubleCodes = "launcher_trouble_codes_80.png";
            public const string VehicleDevice = "launcher_vehicle_device_80.png";
            public const string ErrorsSmall = "launcher_errors_small_80.png";
            public const string MapImage = "launcher_map_80.png";
        }

        /// <summary>
        /// The smaller set; VehicleDevice also exists at size 80 above.
        /// </summary>
        public static class Images32
        {
            public const string VehicleDevice = "launcher_vehicle_device_32.png";
            public const string DefaultSettings = "launcher_default_settings_32.png";
            public const string DataLogging = "launcher_data_logging_32.png";
        }
    }

    public static class MenuItems
    {
        public static class Images80
        {
            public const string TestDrive = "menu_test_drive_80.png";
        }
    }
}

/// <summary>
/// Font resource names rather than file names; none carries an extension.
/// </summary>
public static class LocalizedFontResources
{
    public const string MarquisDoodle = "MarquisDoodle";
    public const string Chalk = "Chalk";
    public const string FjallaOne = "FjallaOne";
}
