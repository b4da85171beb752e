using Microsoft.Maui.Controls;
using OBDFusion.Utilities;
using OCTech.Core.Primitives;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Resources.Localisation.Constants;
namespace OBDFusion.Pages.Diagnostics;
/// <summary>
/// Shows detailed readouts for a collection of PIDs within a standard content page.
/// </summary>
public sealed partial class PIDResultsPage : ContentPage
{
    internal PIDResultsPage( PIDResultsViewModel viewModel )
    {
        BindingContext = viewModel;
        InitializeComponent();
        // This must come after InitializeComponent, because the results control exists only once
        // the XAML has been loaded.
        results.ItemsSource = viewModel.Results;
    }
}
