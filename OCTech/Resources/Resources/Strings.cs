/*
 * English texts for error dialogs, alerts, dismissal and loading; the class is partial, so more
 * members can be declared elsewhere.
 */
namespace OCTech.Resources.Resources;

public static partial class Strings
{
    public const string Error_Exception_Title = "Error.";
    public const string Error_Exception_Message = "Something went wrong:";
    public const string Title_Alert = "Alert";
    public const string Dismiss = "Dismiss";
    public const string Alert = "Alert";
    public const string Loading = "Loading...";
}
