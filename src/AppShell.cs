namespace OBDFusion;

/// <summary>
/// The routes of the pages and dialogs that the app shows modally.
/// </summary>
public static class AppShellBasePage
{
    public enum Route
    {
        AccountPage,
        ActionSheet,
        AlertModal,
        ColorPickerModal,
        ConfirmDialog,
        ContactUsDialog,
        EnhancedNetworkSelector,
        HandshakingProgress,
        InvalidRegistrationDialog,
        LegalPageModal,
        MultipleOptionSelectorModal,
        NotAuthorizedDialog,
        ProgressBarDialog,
        ProgressDialog,
        PromptForTextDialogBox,
        ScanForDevicesModal,
        SingleOptionSelectorModal,
        TripEventSelector,
        TripFilterModal,
    }
}

/// <summary>
/// The routes of the app's own pages.
/// </summary>
public static class AppShell
{
    public enum Route
    {
        PidSelectorPage,
        StreamingPidValuesPage,
        TripTagModal,
    }
}

/// <summary>
/// Turns route values into route names.
/// </summary>
public static class RouteExtensions
{
    public static string AsRoute(this Enum route) => route.ToString();
}
