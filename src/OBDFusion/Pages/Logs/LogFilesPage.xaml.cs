using Microsoft.Maui.Controls;
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels.Logs;

namespace OBDFusion.Pages.Logs
{
    /// <summary>
    /// Displays available log files.
    /// </summary>
    public sealed partial class LogFilesPage : LifecycleContentPage
    {
    }
}
