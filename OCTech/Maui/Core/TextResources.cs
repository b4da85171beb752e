namespace OCTech.Maui.Core.Localization;

/// <summary>Texts of the shared controls.</summary>
public static class TextResources
{
    public const string Normal = "Normal";
}
