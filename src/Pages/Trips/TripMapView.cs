/*
 * Rebuilds the map pins, the path summary and the event timeline each time the Trip property
 * changes, but only once GpsControlMap exists.
 */
using OCTech.Mvvm.ViewModels.Maps;
using OCTech.Utilities.TripManagement;

namespace OBDFusion.Pages.Trips;

public sealed partial class TripMapView
{
    bool _initialized;

    BaseTripLog? _gpsTripLog => (Trip?)GetValue(TripProperty);

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == TripProperty.PropertyName && GpsControlMap != null)
        {
            var trip = (Trip?)GetValue(TripProperty);
            // An event becomes a pin only when the PinImage for its event type is visible.
            GpsControlMap.Waypoints = [.. (trip?.Events ?? []).Select(e => (Event: e, Pin: new PinImage { EventType = e.Type })).Where(p => p.Pin.IsVisible)
                .Select(p => new MapWaypoint(p.Event.Latitude, p.Event.Longitude, $"{p.Event.Type}: {p.Event.Description}", p.Pin.TintColor))];
            // For example, a 120-point path gives "Path: 120 points from 51.5000, -0.1200 to …",
            // using the first and last points with four decimals.
            PathLabel.Text = trip?.Path is { Count: > 0 } path
                ? FormattableString.Invariant($"Path: {path.Count} points from {path[0].Latitude:0.0000}, {path[0].Longitude:0.0000} to {path[^1].Latitude:0.0000}, {path[^1].Longitude:0.0000}")
                : "Path: none";
            // Times are converted to local time, and every row except the first gets an arrow
            // head.
            Timeline.ItemsSource = trip?.Events.Select((e, i) => new TripViewModel($"{e.Time.ToLocalTime():T} {e.Description}", i > 0)).ToList();
        }
    }
}
