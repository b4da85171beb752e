/*
 * Lists PID responses; tapping one pushes a results page for that single response.
 */
using Microsoft.Maui.Controls;
using OBDFusion.Pages.Common;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.ViewModels.Diagnostics;
using OCTech.OBD2.Parameters.Responses;

namespace OBDFusion.Pages.Diagnostics;

public sealed partial class PIDValuesPage : LifecycleContentPage
{
    public PIDValuesPage(PIDValuesViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
        Values.SelectionChanged += async (_, e) =>
        {
            // Clearing the selection lets the same row be tapped again; the empty selection event
            // this raises fails the type check and navigates nowhere.
            Values.SelectedItem = null;
            if (e.CurrentSelection.FirstOrDefault() is PIDResponse response)
            {
                await Navigation.PushAsync(new PIDResultsPage(new PIDResultsViewModel([response])) { Title = response.Name });
            }
        };
    }
}
