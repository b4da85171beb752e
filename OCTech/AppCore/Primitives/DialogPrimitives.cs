namespace OCTech.AppCore.Primitives;

/// <summary>How urgently an alert asks for an answer.</summary>
public enum AlertPriority
{
    Normal,

    High,
}

/// <summary>The button the user chose on an action sheet.</summary>
public sealed record ActionSheetResult(string? Button)
{
    public bool IsCancelled => Button == null;

    public override string ToString() => Button ?? string.Empty;

    public static implicit operator string?(ActionSheetResult? result) => result?.Button;
}

/// <summary>What the user entered to contact support.</summary>
public sealed class ContactSupportInformation
{
    public string Email { get; set; } = string.Empty;

    public string Message { get; set; } = string.Empty;

    public bool WasSent { get; set; }
}

/// <summary>The kind of vehicle network to select.</summary>
public enum NetworkType
{
    Enhanced,

    Obd2,
}

/// <summary>The network the user selected.</summary>
public sealed record EnhancedNetworkSelectionResult(string NetworkName, NetworkType NetworkType);

/// <summary>Options of the single-selection dialog.</summary>
public sealed class SingleOptionSelectorDialogOptions
{
    public bool AllowsFiltering { get; set; } = true;
}

/// <summary>The page hosts that show dialogs.</summary>
public enum BasicServices
{
    BasicPages,
}

/// <summary>The answer to a yes/no question.</summary>
public enum ConfirmResult
{
    Yes,
    No,
}

/// <summary>The button the user chose on a three-button alert.</summary>
public enum ThreeButtonAlertResult
{
    Positive,
    Neutral,
    Negative,
}
