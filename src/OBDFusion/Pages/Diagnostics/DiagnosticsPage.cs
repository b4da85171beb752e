using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using OBDFusion.Pages.Common;
using OCTech.Resources.Localisation.Constants;

namespace OBDFusion.Pages.Diagnostics;

/// <summary>
/// Tabbed host presenting troubles, freeze frame, PID values, and diagnostic report pages.
/// </summary>
public sealed class DiagnosticsPage : StyledTabbedPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DiagnosticsPage"/> with the supplied child pages.
    /// </summary>
    /// <param name="troubleCodesPage">Tab displaying diagnostic trouble codes.</param>
    /// <param name="freezeFramePage">Tab showing freeze frame data when available.</param>
    /// <param name="pidValuesPage">Tab showing live PID readings.</param>
    /// <param name="diagnosticReportPage">Tab showing the diagnostic report.</param>
    public DiagnosticsPage(TroubleCodesPage troubleCodesPage, FreezeFramePage freezeFramePage, PIDValuesPage pidValuesPage, DiagnosticReportPage diagnosticReportPage)
    {
        Title = "Diagnostics";
        // Tabs appear in the order they are added: trouble codes, freeze frame, PID values, then
        // the report. Reordering these calls reorders the tabs.
        Children.Add(troubleCodesPage);
        Children.Add(freezeFramePage);
        Children.Add(pidValuesPage);
        Children.Add(diagnosticReportPage);
    }
}
