namespace OBDFusion.Resources.Localization;

/// <summary>
/// The app's texts.
/// </summary>
public static partial class Strings
{
    public static string StorageError => "Storage error";
}
