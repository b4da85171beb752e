/*
 * Lists trouble codes with buttons to read and clear them, and opens a detail page for a tapped
 * code.
 */
using Microsoft.Maui.Controls;
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels.Diagnostics;

namespace OBDFusion.Pages.Diagnostics;

public sealed partial class TroubleCodesPage : LifecycleContentPage
{
    public TroubleCodesPage(TroubleCodesViewerViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
        ReadButton.Clicked += async (_, _) => await viewModel.RefreshAsync();
        ClearButton.Clicked += async (_, _) =>
        {
            // DisplayAlert returns true only for the Clear button, so Cancel leaves the vehicle
            // untouched.
            if (await DisplayAlert("Clear trouble codes", "Clear the trouble codes, freeze frame and monitor results in the vehicle?", "Clear", "Cancel"))
            {
                await viewModel.ClearAsync();
            }
        };
        Codes.SelectionChanged += async (_, e) =>
        {
            // Resetting the selection allows re-tapping a code; the empty selection event this
            // raises is ignored by the type check.
            Codes.SelectedItem = null;
            if (e.CurrentSelection.FirstOrDefault() is TroubleCodeModel code)
            {
                await Navigation.PushAsync(new TroubleCodeDetailPage(code, App.ErrorService!) { Title = code.FullCode });
            }
        };
    }
}
