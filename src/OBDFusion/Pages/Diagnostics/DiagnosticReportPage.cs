/*
 * Builds the report page in code as a status label stacked above a list of rows, each bound by
 * property name to the view-model that is also passed to the base lifecycle page.
 */
using OCTech.Mvvm.ViewModels.Diagnostics;
using OBDFusion.Pages.Common;
using OBDFusion.Utilities;
namespace OBDFusion.Pages.Diagnostics;

/// <summary>
/// Displays diagnostics metadata and loads vehicle report rows in a dedicated page.
/// </summary>
public sealed partial class DiagnosticReportPage : LifecycleContentPage
{
    public DiagnosticReportPage(DiagnosticReportViewModel viewModel) : base(viewModel)
    {
        Title = "Report";
        BindingContext = viewModel;
        var status = new Label();
        // The property-name path is resolved against the BindingContext set above.
        status.SetBinding(Label.TextProperty, nameof(viewModel.Status));
        var rows = new CollectionView();
        rows.SetBinding(ItemsView.ItemsSourceProperty, nameof(viewModel.Rows));
        Content = new VerticalStackLayout { status, rows };
    }
}
