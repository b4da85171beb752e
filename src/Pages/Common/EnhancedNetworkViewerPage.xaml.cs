/*
 * Page that shows the enhanced-network view model. It builds its XAML content, binds the injected
 * view model and sets a localized title.
 */
using Microsoft.Maui.Controls;
using OBDFusion.Resources.Localization;
using OCTech.Mvvm.ViewModels.Enhanced;
using System.Runtime.CompilerServices;

namespace OBDFusion.Pages.Common;

public sealed partial class EnhancedNetworkViewerPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EnhancedNetworkViewerPage(EnhancedNetworkViewerViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Title = Localization.EnhancedNetwork;
    }
}
