/*
 * Carries the title and message for an alert.
 */
namespace OCTech.Mvvm.ViewModels.Dialogs;

public class AlertViewModel
{
    public string Title { get; set; } = string.Empty;

    public string Message { get; set; } = string.Empty;
}
