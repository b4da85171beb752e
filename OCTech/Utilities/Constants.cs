namespace OCTech.Utilities;

/// <summary>
/// Values the app's pages share.
/// </summary>
public static class Constants
{
    /// <summary>Gets the heading that a trouble code's self-help rows are grouped under.</summary>
    public static string GetAssignedTo() => "Enthusiast self-help";
}
