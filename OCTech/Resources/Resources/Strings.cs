namespace OCTech.Resources.Resources;

/// <summary>
/// The texts of the app's dialogs.
/// </summary>
public static partial class Strings
{
    public const string Title_Alert = "Alert";

    public const string Dismiss = "Dismiss";

    public const string Alert = "Alert";

    public const string Loading = "Loading...";
}
