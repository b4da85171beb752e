namespace OBDFusion;

/// <summary>
/// Values the app's pages and navigation share.
/// </summary>
public static class Constants
{
    public static string GetAssignedTo() => "Enthusiast self-help";

    public static class Routes
    {
        public const string Dashboard = nameof(Dashboard);
    }
}
