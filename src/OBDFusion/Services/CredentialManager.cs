namespace OBDFusion.Services;

/// <summary>
/// The keys the app identifies itself with to outside services.
/// </summary>
internal static class CredentialManager
{
    static readonly Dictionary<string, string> Credentials = new()
    {
        ["AppCenterApiKey"] = "obdfusion-appcenter-stand-in",
    };

    internal static string? GetCredential(string name) => Credentials.GetValueOrDefault(name);
}

/// <summary>
/// The keys and defaults of the app's privacy settings.
/// </summary>
internal static class PreferenceConstants
{
    internal const string SendAnalyticsEnabled = nameof(SendAnalyticsEnabled);
    internal const bool DefaultSendAnalyticsEnabled = true;
}
