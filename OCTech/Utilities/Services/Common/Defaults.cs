/*
 * Holds fixed starting widths for portrait and landscape layouts as constants.
 */
namespace OCTech.Utilities.Services.Common;

public static class Defaults
{
    public const double InitialPortraitHalfWidth = 180;

    public const double InitialLandscapeHalfWidth = 320;

    public const double InitialLandscapeWidth = 640;
}
