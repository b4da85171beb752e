/*
 * Small value types and enums passed to and from dialogs.
 */
namespace OCTech.AppCore.Primitives;

public enum AlertPriority
{
    Normal,

    High,
}

public sealed record ActionSheetResult(string? Button)
{

    public override string ToString() => Button ?? string.Empty;

    /// <summary>
    /// Converts to the chosen button's text, or null when the result or its button is null;
    /// ToString gives an empty string instead.
    /// </summary>
    public static implicit operator string?(ActionSheetResult? result) => result?.Button;
}

public sealed class ContactSupportInformation
{
    public string Email { get; set; } = string.Empty;

    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// CustomerSupportService sets this once its compose call completes.
    /// </summary>
    public bool WasSent { get; set; }
}

public enum NetworkType
{
    Enhanced,

    Obd2,
}

public sealed record EnhancedNetworkSelectionResult(string NetworkName, NetworkType NetworkType);

public sealed class SingleOptionSelectorDialogOptions
{
    public bool AllowsFiltering { get; set; } = true;
}

public enum BasicServices
{
    BasicPages,
}

public enum ConfirmResult
{
    Yes,
    No,
}

public enum ThreeButtonAlertResult
{
    Positive,
    Neutral,
    Negative,
}
