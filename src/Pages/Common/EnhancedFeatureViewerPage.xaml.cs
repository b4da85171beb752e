/*
 * Page that shows the enhanced-feature view model. It builds its XAML content, binds the injected
 * view model and sets a localized title, and takes no navigation service.
 */
using Microsoft.Maui.Controls;
using OBDFusion.Resources.Localization;
using OCTech.Mvvm.ViewModels.Enhanced;
using OCTech.Resources.Methods;
using System.Runtime.CompilerServices;

namespace OBDFusion.Pages.Common;

public sealed partial class EnhancedFeatureViewerPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EnhancedFeatureViewerPage(EnhancedFeatureViewerViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Title = Localization.EnhancedMode;
    }
}
