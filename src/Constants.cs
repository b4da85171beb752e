namespace OBDFusion;

/// <summary>
/// Values the app's pages and navigation share.
/// </summary>
public static class Constants
{
    /// <summary>Gets the heading that a trouble code's self-help rows are grouped under.</summary>
    public static string GetAssignedTo() => "Enthusiast self-help";

    /// <summary>The routes of the app's pages.</summary>
    public static class Routes
    {
        /// <summary>The main menu, with the dashboards' launcher.</summary>
        public const string Dashboard = nameof(Dashboard);
    }
}
