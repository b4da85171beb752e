/*
 * Setting Waypoints rebuilds the pins, and a null value counts as empty. The map then centres on
 * the first pin with a 1000 m radius. ToString's summary is shown as the map's only visible child,
 * as a label. OMapPin adds an icon and colour, and Assumption throws when a value is null.
 */
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Maps;
using OCTech.Mvvm.ViewModels.Maps;

namespace OBDFusion.Maps;

/// <summary>
/// The app's map: it shows waypoints as pins, around its first one.
/// </summary>
public class OMap : Microsoft.Maui.Controls.Maps.Map
{
    public static readonly BindableProperty WaypointsProperty = BindableProperty.Create(nameof(Waypoints), typeof(IEnumerable<MapWaypoint>), typeof(OMap),
        propertyChanged: (b, o, n) => ((OMap)b).Show((IEnumerable<MapWaypoint>?)n ?? []));

    public IEnumerable<MapWaypoint>? Waypoints
    {
        get => (IEnumerable<MapWaypoint>?)GetValue(WaypointsProperty);
        set => SetValue(WaypointsProperty, value);
    }

    public OCTech.Utilities.Locations.Location? InitialLocation
    {
        set
        {
            if (value != null)
            {
                // A null location leaves the current region unchanged.
                MoveToRegion(MapSpan.FromCenterAndRadius(new Microsoft.Maui.Devices.Sensors.Location(value.Latitude, value.Longitude), Distance.FromMeters(1000)));
            }
        }
    }

    public OMap Map => this;

    protected override IEnumerable<Element> VisibleChildren => [new Label { Text = ToString() }];

    void Show(IEnumerable<MapWaypoint> waypoints)
    {
        Pins.Clear();
        foreach (var waypoint in waypoints)
        {
            Pins.Add(new OMapPin { Label = waypoint.Label, Location = new(waypoint.Latitude, waypoint.Longitude), Color = waypoint.Color });
        }

        // With no waypoints there is no first pin, so null is set and the map keeps its region.
        InitialLocation = Pins.FirstOrDefault() is { } first ? new(first.Location.Latitude, first.Location.Longitude) : null;
    }

    /// <summary>
    /// At most six pins are listed: with 8 pins, six lines follow and then a line with an ellipsis.
    /// When VisibleRegion is null, its numbers come out empty.
    /// </summary>
    public override string ToString() => Pins.Count == 0 ? "Map: no waypoints" :
        FormattableString.Invariant($"Map around {VisibleRegion?.Center.Latitude:0.0000}, {VisibleRegion?.Center.Longitude:0.0000}: {Pins.Count} pins")
        + string.Concat(Pins.Take(6).Select(p => "\n  " + p)) + (Pins.Count > 6 ? "\n  ..." : string.Empty);
}

/// <summary>
/// A pin of the app's map, with its own icon or colour.
/// </summary>
public class OMapPin : Pin
{
    public ImageSource? Icon { get; set; }

    public Color? Color { get; set; }

    public override string ToString() => base.ToString() + (Color != null ? " " + Color.ToArgbHex() : string.Empty);
}

/// <summary>Checks what the code assumes.</summary>
public static class Assumption
{
    public static void AssertIsNotNull(object? value, string name) => ArgumentNullException.ThrowIfNull(value, name);
}
