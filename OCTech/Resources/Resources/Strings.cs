namespace OCTech.Resources.Resources;

/// <summary>
/// The library's texts.
/// </summary>
public static class Strings
{
    public const string Error_Exception_Title = "Error.";
    public const string Error_Exception_Message = "Something went wrong:";
}
