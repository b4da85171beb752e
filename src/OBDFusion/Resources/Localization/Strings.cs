namespace OBDFusion.Resources.Localization;

/// <summary>
/// The app's texts.
/// </summary>
public static partial class Strings
{
    /// <summary>Gets the title of a storage failure.</summary>
    public static string StorageError => "Storage error";
}
