namespace OCTech.Mvvm.ViewModels.Dialogs;

/// <summary>The title and message of an alert.</summary>
public class AlertViewModel
{
    public string Title { get; set; } = string.Empty;

    public string Message { get; set; } = string.Empty;
}
