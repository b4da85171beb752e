/*
 * Hosts the customization history page. The constructor stores the navigation service and builds
 * the XAML tree, then assigns the view model as the page's binding context. It then registers a
 * binding manager for the grouped history list read back from that context and picks the
 * collection view's item sizing per platform. The short constructor resolves the navigation
 * service from the static service provider, so that provider must be filled before this page is
 * built.
 */
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Services;
using OCTech.AppCore.DataBinding;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Customize;
using System.Diagnostics.CodeAnalysis;
using Syncfusion.Maui.Toolkit.Sliders;

namespace OBDFusion.Pages.Customize;

[SuppressMessage("Minor Code Smell", "S1144:Unused private types or members should be removed", Justification =
    "Created using XAML creation wizard.")]
public sealed partial class CustomizeHistoryPage : ContentPage
{
    public CustomizeHistoryPage(CustomizeHistoryViewModel viewModel)
        : this(viewModel, StaticServiceProvider.Services!.GetRequiredService<INavigationService>())
    {
    }

    public CustomizeHistoryPage(CustomizeHistoryViewModel viewModel, INavigationService navigationService)
    {
        NavigationService = navigationService;
        InitializeComponent();
        ViewModel = viewModel;
        // The lambda casts BindingContext to the history view model, so it depends on ViewModel
        // having been assigned on the line above.
        BindingHelper
            .CreateBindingManagerForPublicProperty<CustomizeHistoryPage, List<CustomizeHistoryItemsGroupedByModule>>(
                this, x => ((CustomizeHistoryViewModel)x.BindingContext).GroupedCustomizesByModuleCategory);
        // Android measures every item, while other platforms measure the first item and reuse its
        // size for all rows.
        _collectionView.ItemSizingStrategy =
            DeviceInfo.Platform == DevicePlatform.Android
                ? ItemSizingStrategy.MeasureAllItems
                : ItemSizingStrategy.MeasureFirstItem;
    }

    private INavigationService NavigationService { get; }

    private CustomizeHistoryViewModel ViewModel
    {
        // Explicit cast of the binding context, so it throws if some other object has been
        // assigned to it.
        get => (CustomizeHistoryViewModel)BindingContext;
        set => BindingContext = value;
    }
}
