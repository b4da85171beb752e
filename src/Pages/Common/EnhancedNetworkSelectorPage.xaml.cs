/*
 * Page for selecting an OBD network in enhanced mode. It builds its XAML content, binds the
 * injected view model, keeps the navigation service in a property and sets a localized title.
 */
using Microsoft.Maui.Controls;
using OBDFusion.Resources.Localization;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Enhanced;
using System.Runtime.CompilerServices;

namespace OBDFusion.Pages.Common;

public sealed partial class EnhancedNetworkSelectorPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EnhancedNetworkSelectorPage(EnhancedNetworkSelectorViewModel viewModel, INavigationService navigationService)
    {
        InitializeComponent();
        BindingContext = viewModel;
        MyNavigationService = navigationService;
        Title = Localization.SelectOBDNetwork;
    }

    private INavigationService MyNavigationService { get; }
}
