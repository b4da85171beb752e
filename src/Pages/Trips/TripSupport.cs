using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Maps;
using OBDFusion.Maps;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Trips;

namespace OBDFusion.Pages.Trips;

/// <summary>Gets the app's services where no constructor can take them.</summary>
public static class ServiceManager
{
    public static T GetRequiredService<T>() where T : notnull => App.Services!.GetRequiredService<T>();
}

/// <summary>The map layers of the trip map.</summary>
public enum ArcGisLayerName { WorldTopographicMap, WorldImagery, WorldStreetMap }

/// <summary>
/// A picker of the map layer: topographic, imagery or streets.
/// </summary>
public sealed class ArcGisMapLayerSelector
{
    public ArcGisMapLayerSelector(OMap map, ArcGisLayerName layer)
    {
        var picker = new Picker { Title = "Map layer", ItemsSource = Enum.GetNames<ArcGisLayerName>(), SelectedIndex = (int)layer };
        picker.SelectedIndexChanged += (_, _) => map.MapType = (ArcGisLayerName)picker.SelectedIndex switch
        {
            ArcGisLayerName.WorldImagery => MapType.Satellite,
            ArcGisLayerName.WorldStreetMap => MapType.Street,
            _ => MapType.Hybrid,
        };
        Layout = picker;
    }

    public View Layout { get; }
}

/// <summary>
/// Chooses which values the trip meter shows.
/// </summary>
public sealed class TripMeterSettingsPage : ContentPage
{
    TripMeterSettingsPage(TripMeterModel model, string caption)
    {
        Title = "Trip Meter";
        var layout = new VerticalStackLayout { new Label { Text = caption } };
        foreach (var criterion in model.ConfigurationCriteria)
        {
            var toggle = new Switch { AutomationId = $"{criterion.Name} ({criterion.Value})", BindingContext = criterion };
            toggle.SetBinding(Switch.IsToggledProperty, nameof(MeterCriterion.IsShown));
            layout.Add(toggle);
        }

        Content = layout;
    }

    public static void Show(TripMeterModel model, string caption) =>
        _ = Application.Current!.Windows[0].Page!.Navigation.PushModalAsync(new TripMeterSettingsPage(model, caption));
}

/// <summary>The colours of the app's pages.</summary>
public sealed class ColorService
{
    public static ColorService Instance { get; } = new();

    public Color ProminentPageColor { get; } = Color.FromRgb(4, 140, 241);

    public ScreenMetrics ScreenMetrics { get; } = new();
}

/// <summary>The sizes of the screen.</summary>
public sealed class ScreenMetrics
{
    public (double Widths, double Heights) DensityFactor => (1, 1);
}

/// <summary>Sizes and pauses shared by the lists.</summary>
public static class Shared
{
    public const double ItemHeight = 40;

    public static readonly TimeSpan BriefPauseDuration = TimeSpan.FromMilliseconds(250);
}

/// <summary>The indicator a list shows while it loads.</summary>
public sealed class StandardLoadingIndicator : ActivityIndicator
{
    public StandardLoadingIndicator() => IsRunning = true;
}

/// <summary>
/// Makes the rows of a radio list: one radio button per option, checked for the current one.
/// </summary>
public sealed class RadioListItemTemplateConverter(INavigationService navigationService, Color color)
{
    public DataTemplate ItemTemplate { get; } = new(() =>
    {
        var radio = new RadioButton { TextColor = color };
        radio.SetBinding(RadioButton.ContentProperty, nameof(TripTagOption.Tag));
        radio.SetBinding(RadioButton.IsCheckedProperty, new Binding(nameof(TripTagOption.IsSelected), BindingMode.OneWay));
        radio.CheckedChanged += (_, e) =>
        {
            for (Element? parent = radio.Parent; parent != null; parent = parent.Parent)
            {
                if (e.Value && parent is Syncfusion.Maui.ListView.SfListView list)
                {
                    list.SelectedItem = radio.BindingContext;
                    return;
                }
            }
        };
        return radio;
    });
}

/// <summary>A row of the trip's event timeline.</summary>
public sealed record TripViewModel(string Text, bool UseArrowHead)
{
    public override string ToString() => Text;
}
