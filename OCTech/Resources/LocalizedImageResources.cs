namespace OCTech.Resources;

/// <summary>The image files of the pages.</summary>
public static class LocalizedImageResources
{
    public const string MapMarker = "map_marker.png";
}
