/*
 * Holds shared display-text constants; Normal holds its own name as text.
 */
namespace OCTech.Maui.Core.Localization;

public static class TextResources
{
    public const string Normal = "Normal";
}
