/*
 * Edits a color as hue, saturation and brightness in the 0 to 1 range and exposes the combined
 * MAUI color for binding. When closed as selected, it returns the app's own color type. Component
 * setters clamp their value and re-announce Color, while setting Color converts back through
 * ToHsba and refreshes every binding. Result is cleared both when the dialog is initialized and
 * when it is cleaned up.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using OCTech.Core.Graphics;
using AppColor = OCTech.Core.Graphics.Color;
using MauiColor = Microsoft.Maui.Graphics.Color;

namespace OCTech.Mvvm.ViewModels.Color;

public class ColorPickerViewModel : ModalViewModel
{
    double hue;
    double saturation;
    /// <summary>
    /// Brightness and alpha start at 1 while hue and saturation start at 0, so an uninitialized
    /// picker shows opaque white.
    /// </summary>
    double brightness = 1;
    float alpha = 1;

    public double Hue { get => hue; set => SetComponent(ref hue, value); }

    public double Saturation { get => saturation; set => SetComponent(ref saturation, value); }

    public double Brightness { get => brightness; set => SetComponent(ref brightness, value); }

    public MauiColor Color
    {
        get => MauiColor.FromHsva((float)hue, (float)saturation, (float)brightness, alpha);
        set
        {
            // Comparing 8-digit ARGB hex strings skips the conversion when the new color rounds to
            // the current one. Hue and saturation are then left untouched; converting a grey would
            // otherwise reset hue to 0.
            if (value.ToArgbHex(true) != Color.ToArgbHex(true))
            {
                (hue, saturation, brightness, alpha) = ToHsba(value);
                OnPropertyChanged(string.Empty);
            }
        }
    }

    public ICommand SelectCommand => new RelayCommand(() => Close(true, Color.ToAppCoreColor()));

    public ICommand CancelCommand => new RelayCommand(() => Close(false));

    public Task InitializeAsyncForDialog(AppColor initialColor)
    {
        Result = null;
        Color = initialColor.ToMauiColor();
        return Task.CompletedTask;
    }

    public Task CleanupForDialogAsync()
    {
        Result = null;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Standard RGB-to-HSV conversion with hue scaled to [0,1). For (1, 0, 0.5), max is 1 and delta
    /// is 1; red is largest, so hue is -0.5, and (-0.5/6 + 1) % 1 gives about 0.917. Saturation is
    /// delta/max = 1 and brightness is max = 1.
    /// </summary>
    public static (double Hue, double Saturation, double Brightness, float Alpha) ToHsba(MauiColor color)
    {
        var max = Math.Max(color.Red, Math.Max(color.Green, color.Blue));
        var delta = max - Math.Min(color.Red, Math.Min(color.Green, color.Blue));
        double hue = delta == 0 ? 0
            : max == color.Red ? (color.Green - color.Blue) / delta
            : max == color.Green ? 2 + (color.Blue - color.Red) / delta
            : 4 + (color.Red - color.Green) / delta;
        // Black has max 0, so saturation is set to 0 instead of dividing by zero.
        return ((hue / 6 + 1) % 1, max == 0 ? 0 : delta / max, max, color.Alpha);
    }

    void SetComponent(ref double field, double value, [CallerMemberName] string? name = null)
    {
        // Values are clamped to [0,1] before storing, and Color is re-announced only when the
        // stored component actually changed.
        if (SetProperty(ref field, Math.Clamp(value, 0, 1), name))
        {
            OnPropertyChanged(nameof(Color));
        }
    }
}
