namespace OCTech.Mvvm.ViewModels.Dialogs;

/// <summary>
/// The title and message of an alert.
/// </summary>
public class AlertViewModel
{
    /// <summary>Gets or sets the alert's title.</summary>
    public string Title { get; set; } = string.Empty;

    /// <summary>Gets or sets the alert's message.</summary>
    public string Message { get; set; } = string.Empty;
}
