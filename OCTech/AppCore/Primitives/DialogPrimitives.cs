namespace OCTech.AppCore.Primitives;

/// <summary>
/// How urgently an alert asks for an answer.
/// </summary>
public enum AlertPriority
{
    /// <summary>A plain confirmation.</summary>
    Normal,

    /// <summary>An alert the user must answer.</summary>
    High,
}

/// <summary>
/// The button the user chose on an action sheet.
/// </summary>
public sealed record ActionSheetResult(string? Button)
{
    /// <summary>Gets a value indicating whether the user cancelled.</summary>
    public bool IsCancelled => Button == null;

    /// <inheritdoc />
    public override string ToString() => Button ?? string.Empty;
}

/// <summary>
/// What the user entered to contact support.
/// </summary>
public sealed class ContactSupportInformation
{
    /// <summary>Gets or sets the user's e-mail address.</summary>
    public string Email { get; set; } = string.Empty;

    /// <summary>Gets or sets the message to support.</summary>
    public string Message { get; set; } = string.Empty;

    /// <summary>Gets or sets a value indicating whether the user sent it.</summary>
    public bool WasSent { get; set; }
}

/// <summary>
/// The kind of vehicle network to select.
/// </summary>
public enum NetworkType
{
    /// <summary>The enhanced diagnostic networks of the vehicle.</summary>
    Enhanced,

    /// <summary>The OBD-II network.</summary>
    Obd2,
}

/// <summary>
/// The network the user selected.
/// </summary>
public sealed record EnhancedNetworkSelectionResult(string NetworkName, NetworkType NetworkType);

/// <summary>
/// Options of the single-selection dialog.
/// </summary>
public sealed class SingleOptionSelectorDialogOptions
{
    /// <summary>Gets or sets a value indicating whether the user can filter the items.</summary>
    public bool AllowsFiltering { get; set; } = true;
}

/// <summary>
/// The page hosts that show dialogs.
/// </summary>
public enum BasicServices
{
    /// <summary>The app's basic pages.</summary>
    BasicPages,
}

/// <summary>
/// The answer to a yes/no question.
/// </summary>
public enum ConfirmResult
{
    Yes,
    No,
}

/// <summary>
/// The button the user chose on a three-button alert.
/// </summary>
public enum ThreeButtonAlertResult
{
    Positive,
    Neutral,
    Negative,
}
