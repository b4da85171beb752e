using Microsoft.Maui.Controls;
using OBDFusion.Pages.Logs;
using OCTech.Mvvm.ViewModels.Logs;

namespace OBDFusion.Pages.Logs
{
    /// <summary>
    /// Provides the UI for viewing a specific log file's details.
    /// </summary>
    public sealed partial class LogFileDetailsPage : BaseLogFileDetailsPage
    {
    }
}
