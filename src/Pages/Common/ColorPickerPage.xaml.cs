using Microsoft.Maui.Controls;
using OBDFusion.Resources.Localization;
using OBDFusion.Wrappers;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Color;
using OCTech.Resources.Extensions;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace OBDFusion.Pages.Common;

public sealed partial class ColorPickerPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ColorPickerPage(ColorPickerViewModel viewModel, INavigationService navigationService, IErrorService errorService)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Title = Localization.ColorPicker;
        MyNavigationService = navigationService;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UnsubscribeEvents()
    {
        ColSelection.PropertyChanged -= new PropertyChangedEventHandler(ViewModel_ColorChanged).Invoke;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ViewModel_ColorChanged(object sender, EventArgs e)
    {
        ColSelection.Color = Microsoft.Maui.Graphics.Color.FromRgba(ColSelection.Color.Red, ColSelection.Color.Green, ColSelection.Color.Blue, ColSelection.Opacity);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void HueSelector_HueChanged(object sender, EventArgs e)
    {
        var color = Microsoft.Maui.Graphics.Color.FromHsla(HueSelector.DisplayColor.Hue, 1.0, ColSelection.Brightness, ColSelection.Opacity);
        SatBrightnessSelector.DisplayColor = color;
        ColSelection.Color = color;
    }
}
