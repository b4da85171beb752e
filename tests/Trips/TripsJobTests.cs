/*
 * Covers trip recording after driving a CarSession: distance, time, fuel, speed alerts and the
 * map, tags, statistics and event filtering. It also covers the trip meter and its configuration,
 * the filter and selection view models on their own, the maps page colouring, and the location
 * service with and without permission. DriveAsync(13) yields a trip with between 10 and 19 seconds
 * of driving, as the checks show. The tests read that trip from the trip manager or through the
 * pages.
 */
using Microsoft.Maui.ApplicationModel;
using OBDFusion.Services;
using OCTech.Core.Logging;
using OCTech.Mvvm.ViewModels.Trips;
using OCTech.Utilities.TripManagement;

namespace OBDFusion.Tests;

public sealed class TripsJobTests
{
    [Fact]
    public async Task Trip_records_distance_time_fuel_path_and_events_and_shows_on_its_map()
    {
        using var car = new CarSession();
        // A 5 km/h threshold makes the drive raise a SpeedAlert event, which is pinned on the map
        // in red.
        car.Get<TripManager>().SpeedAlertKmh = 5;
        await car.DriveAsync(13);
        var trip = Assert.Single(car.Get<ITripManager>().Trips);
        Assert.True(trip.DistanceKm > 0 && trip.FuelUsedL > 0 && trip.MaxSpeedKmh > 5 && trip.DrivingTime > TimeSpan.FromSeconds(10));
        // With 13 s of driving, the list shows a time of 00:00:1x, a distance under 1 km and under
        // 1 L of fuel.
        Assert.Matches(@"\* .+\n\s+0\.\d\d km in 00:00:1\d, [\d.]+ km/h average, 0\.\d\d L", car.Send("tap Test Drive"));
        var screen = car.Send("tap km");
        Assert.Contains("OBDConnectionChanged: Trip ended: Disconnected", screen);
        Assert.Matches(@"Map around [\d.]+, [\d.]+: 1 pins\n\s+SpeedAlert: Speed over 5 km/h \([\d.]+, [\d.]+\) #FF0000", screen);
        Assert.Matches(@"Path: \d+ points from", screen);
        car.Send("tap Tag", "tap Errands");
        car.WaitFor("*   Err");
        Assert.Contains("(o) Errands", car.SendThenWaitFor("tap Tag", "== Trip Tag =="));
        car.SendThenWaitFor("back", "== Trip Tag ==", shown: false);
        // Adding a day to the trip makes the total read by Statistics 24:00:1x.
        trip.DrivingTime += TimeSpan.FromDays(1);
        Assert.Matches(@"Total driving time: 24:00:1\d[\s\S]+Errands: 1 trips", car.Send("tap Statistics"));
        // Opens the event type picker, taps each given type to toggle it, then goes back so the
        // trip list filters again.
        void Events(params string[] types)
        {
            car.SendThenWaitFor("tap Events", "] HighGForce");
            car.Send([.. types.Select(type => "tap " + type), "back"]);
        }

        car.Send("tap Trips");
        // Toggles accumulate. First SpeedAlert goes on, hiding the disconnection event. Then
        // SpeedAlert goes off and HighGForce goes on, which the trip lacks, so it disappears.
        // Last, HighGForce goes off, leaving no type selected, and the trip shows again.
        Events("SpeedAlert");
        car.WaitFor("OBDConnectionChanged:", shown: false);
        Events("SpeedAlert", "HighGForce");
        car.WaitFor("km in", shown: false);
        Events("HighGForce");
        car.WaitFor("km in");
        // A From date in 2099 is later than the trip, so the list empties.
        car.Send("tap Filter", "set From 2099-01-01", "tap Apply");
        car.WaitFor("km in", shown: false);
    }

    [Fact]
    public async Task Trip_ends_after_standing_still_for_the_continuation_time()
    {
        using var car = new CarSession();
        car.Send("tap Settings", "tap General", "set Trip continuation Never");
        await car.DriveAsync(3);
        // With continuation set to Never, the trip's last event records that it ended because the
        // car stopped.
        Assert.Equal("Trip ended: Stopped", Assert.Single(car.Get<ITripManager>().Trips).Events[^1].Description);
    }

    [Fact]
    public void Trip_meter_shows_the_live_values_configured()
    {
        using var car = new CarSession().Connect();
        car.Send("tap Test Drive", "tap Trip Meter");
        Assert.Matches(@"Driving time: 00:00:0\d", car.WaitFor("Driving time:"));
        car.Send("tap Trips", "tap km in");
        // All six values are shown by default, and unticking Fuel used removes it from the meter.
        Assert.Contains("6 of 6 values shown", car.Send("tap Configure"));
        car.Send("tap Fuel used", "back");
        Assert.DoesNotContain("Fuel used", car.Send("tap Trip Meter"));
    }

    [Fact]
    public void Filter_event_selection_and_tags_pick_what_the_trips_show()
    {
        // The trip has two events. The filter below keeps only Custom events, so only the second
        // event is listed.
        var trip = new Trip { Start = new DateTime(2025, 5, 1), Tag = TripTag.Work, Events = [new(DateTime.UtcNow, TripEventType.SpeedAlert, "fast", 0, 0), new(DateTime.UtcNow, TripEventType.Custom, "here", 0, 0)] };
        var filter = new TripFilter { Tag = TripTag.Work, From = new DateTime(2025, 1, 1) };
        Assert.True(filter.Matches(trip));
        Assert.False(new TripFilter { Tag = TripTag.Vacation }.Matches(trip));
        var selection = new TripEventSelectionViewModel();
        selection.InitializeAsync([TripEventType.SpeedAlert, TripEventType.Custom]);
        // Toggle takes the option's display text and flips its box. Both boxes start unticked.
        selection.ToggleCommand.Execute("[ ] Custom");
        Assert.Equal(["[ ] SpeedAlert", "[x] Custom"], selection.Options);
        filter.EventTypes.UnionWith(selection.SelectedEventTypes);
        // Each event line is the local time in T format, then the type and description.
        Assert.Equal([trip.Events[1].Time.ToLocalTime().ToString("T") + " Custom: here"], new TripModel(trip, filter).Events);
        var tags = new TripTagSelectorViewModel { SelectedTag = TripTag.Work };
        Assert.Equal(TripTag.Work, tags.TripTagOptions[0].Single(o => o.IsSelected).Tag);
        // The last option of the first group is Personal, and selecting it replaces Work.
        tags.Select(tags.TripTagOptions[0].Last());
        Assert.Equal(TripTag.Personal, tags.SelectedTag);
    }

    [Fact]
    public async Task Maps_page_colours_the_waypoints_of_a_data_log_on_its_scale()
    {
        using var car = new CarSession();
        await car.DriveAsync(2);
        var screen = car.Send("tap Maps", "set Data log 0");
        Assert.Matches(@"Scale \(blue to red\): [\d.]+ \| ", screen);
        // Waypoints are pinned with their rpm value and a six-digit hex colour taken from the
        // blue-to-red scale.
        Assert.Matches(@"Map around [\d.]+, [\d.]+: \d+ pins\n\s+[\d.]+ rpm \([\d.]+, [\d.]+\) #[0-9A-F]{6}", screen);
    }

    [Fact]
    public async Task Location_comes_from_the_gps_unless_denied_which_the_message_log_shows()
    {
        using (var car = new CarSession())
        {
            var location = car.Get<GeoLocationService>();
            await location.StartAsync();
            Assert.True(SpinWait.SpinUntil(() => location.CurrentLocation != null, 5000));
            await location.StopAsync();
        }

        // The denied permission is process-wide, so finally resets it to granted even if an
        // assertion fails.
        Permissions.SetStandInStatus<Permissions.LocationWhenInUse>(PermissionStatus.Denied);
        try
        {
            using var denied = new CarSession();
            await denied.Get<GeoLocationService>().StartAsync();
            // While location is denied, start logs that location is not available and sets no
            // location. After permission is granted, starting again yields one.
            Assert.True(SpinWait.SpinUntil(() => denied.Get<IMessageLogService>().GetMessages().Any(m => m.Contains("Location not available")), 5000));
            Assert.Null(denied.Get<GeoLocationService>().CurrentLocation);
            Permissions.SetStandInStatus<Permissions.LocationWhenInUse>(PermissionStatus.Granted);
            await denied.Get<GeoLocationService>().StartAsync();
            Assert.True(SpinWait.SpinUntil(() => denied.Get<GeoLocationService>().CurrentLocation != null, 5000));
        }
        finally
        {
            Permissions.SetStandInStatus<Permissions.LocationWhenInUse>(PermissionStatus.Granted);
        }
    }
}
