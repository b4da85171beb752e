/*
 * Colour picker page that keeps a hue control, a saturation/brightness square and a selection
 * swatch in step. The constructor seeds both controls from the view model and then wires their
 * events. A hue change builds a new colour from that hue plus the swatch's current saturation,
 * brightness and opacity, and pushes it to both the square and the swatch. A change in the square
 * copies its colour straight to the swatch.
 */
using Microsoft.Maui.Controls;
using OBDFusion.Resources.Localization;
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
        // Both selectors share one error service.
        HueSelector.ErrorService = SatBrightnessSelector.ErrorService = errorService;
        // The view model's hue is a double, narrowed to float for the control.
        HueSelector.Hue = (float)viewModel.Hue;
        SatBrightnessSelector.DisplayColor = viewModel.Color;
        HueSelector.HueChanged += HueSelector_HueChanged;
        SatBrightnessSelector.SelectedColorChanged += (_, _) => ColSelection.Color = SatBrightnessSelector.DisplayColor;
    }

    private INavigationService MyNavigationService { get; }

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
        // Only the hue comes from the hue control, so with the swatch at saturation 1 and
        // brightness 0.8, those two values survive and only the hue changes.
        var color = Microsoft.Maui.Graphics.Color.FromHsva(HueSelector.DisplayColor.Hue, ColSelection.Saturation, ColSelection.Brightness, (float)ColSelection.Opacity);
        SatBrightnessSelector.DisplayColor = color;
        ColSelection.Color = color;
    }
}
