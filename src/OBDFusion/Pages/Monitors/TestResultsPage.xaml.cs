/*
 * Lists monitor test results and switches between an empty-state view and the list as the view
 * model's MonitorTests collection changes.
 */
using OCTech.Mvvm.ViewModels.Monitors;
using OBDFusion.Resources.Styles;

namespace OBDFusion.Pages.Monitors;

public sealed partial class TestResultsPage : ContentPage
{
    internal TestResultsPage(TestResultsViewModel viewModel)
    {
        InitializeComponent();

        // Visibility is recomputed only on collection changes, so both views keep their XAML
        // defaults until the first change.
        viewModel.MonitorTests.CollectionChanged += (_, _) =>
        {
            EmptyContentView.IsVisible = viewModel.MonitorTests.Count == 0;
            MonitorTestSfListView.IsVisible = viewModel.MonitorTests.Count > 0;
        };
    }

    /// <summary>
    /// Only this overload sets the title and binding context, and it closes the view model with
    /// true once the page unloads.
    /// </summary>
    internal TestResultsPage(TestResultsViewModel viewModel, string title) : this(viewModel)
    {
        Title = title;
        BindingContext = viewModel;
        Unloaded += (_, _) => viewModel.Close(true);
    }
}
