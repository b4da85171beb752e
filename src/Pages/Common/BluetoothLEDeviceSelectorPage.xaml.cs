/*
 * Page for choosing a Bluetooth LE device. It builds its XAML content, binds it to the injected
 * view model, keeps the navigation service in a property and sets a localized title.
 */
using Microsoft.Maui.Controls;
using OBDFusion.Resources.Localization;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Settings;
using System.Runtime.CompilerServices;

namespace OBDFusion.Pages.Common;

public sealed partial class BluetoothLEDeviceSelectorPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BluetoothLEDeviceSelectorPage(BluetoothLEDeviceSelectorViewModel viewModel, INavigationService navigationService)
    {
        InitializeComponent();
        BindingContext = viewModel;
        MyNavigationService = navigationService;
        Title = Localization.BluetoothLE_DeviceSelector;
    }

    private INavigationService MyNavigationService { get; }
}
