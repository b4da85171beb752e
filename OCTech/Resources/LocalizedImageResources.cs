/*
 * Holds the file name of the map marker image as a constant.
 */
namespace OCTech.Resources;

public static class LocalizedImageResources
{
    public const string MapMarker = "map_marker.png";
}
