using OCTech.Mvvm.ViewModels.Diagnostics;
using OBDFusion.Pages.Common;
using OBDFusion.Utilities;
namespace OBDFusion.Pages.Diagnostics;

/// <summary>
/// Displays diagnostics metadata and loads vehicle report rows in a dedicated page.
/// </summary>
public sealed partial class DiagnosticReportPage : LifecycleContentPage
{
}
