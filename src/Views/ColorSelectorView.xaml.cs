namespace OBDFusion.Views;

public sealed partial class ColorSelectorView : Microsoft.Maui.Controls.ContentView
{
    /// <summary>
    /// TwoWay by default, so picks made here flow back to the bound source. The callback keeps the
    /// swatch and hex text in step.
    /// </summary>
    public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ColorSelectorView), Colors.White, BindingMode.TwoWay,
        propertyChanged: (b, _, n) => ((ColorSelectorView)b).ShowColor((Color)n));

    public ColorSelectorView()
    {
        InitializeComponent();
        // The callback does not run for the default White, because nothing changed, so the initial
        // colour is shown explicitly.
        ShowColor(Color);
    }

    /// <summary>Gets or sets the colour shown.</summary>
    public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }

    /// <summary>Gets the saturation of the colour, from 0 to 1.</summary>
    public float Saturation => (float)OCTech.Mvvm.ViewModels.Color.ColorPickerViewModel.ToHsba(Color).Saturation;

    /// <summary>Gets the brightness of the colour, from 0 to 1.</summary>
    public float Brightness => (float)OCTech.Mvvm.ViewModels.Color.ColorPickerViewModel.ToHsba(Color).Brightness;

    private void ShowColor(Color color)
    {
        Swatch.Color = color;
        ColorText.Text = color.ToHex();
    }
}
