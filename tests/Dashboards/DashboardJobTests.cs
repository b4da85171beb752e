/*
 * Tests of the Live Data dashboards of the connected vehicle, whose displays are saved to
 * Dashboards/Chevrolet.json in the session's data folder. OpenDashboard connects, opens Live Data,
 * dismisses its Got It intro, adds gauges straight to the first dashboard's model and opens it.
 * Dashboards and Page read that model through the services, OnDashboard reaches the open page and
 * its layout on the UI thread, and Navigation opens designers directly. Each test drives the
 * screen with commands, then checks the model, the layout or the saved file.
 */
using Microsoft.Maui.Platform;
using OBDFusion.Extensions;
using OBDFusion.Pages.Dashboards;
using OCTech.AppCore.Interfaces;
using OCTech.Dashboards;
using OCTech.Dashboards.Bindable.Gauges;
using OCTech.Dashboards.Gauges;
using OCTech.Maui.ViewModels.Dashboards;
using OCTech.Mvvm.ViewModels.Dashboards;
using OCTech.Mvvm.ViewModels.Dashboards.Style;
using OCTech.Utilities.VehicleManagement;

namespace OBDFusion.Tests;

public sealed class DashboardJobTests
{
    /// <summary>
    /// Gauges are added to the model before the dashboard is opened, each with PidId 0x11.
    /// </summary>
    static CarSession OpenDashboard(params GaugeType[] added)
    {
        var car = new CarSession().Connect();
        car.Send("tap Live Data", "tap Got It");
        Page(car).Gauges.AddRange(added.Select(t => new GaugeConfiguration { GaugeType = t, PidId = 0x11 }));
        car.Send("tap Dashboard 1");
        return car;
    }

    /// <summary>
    /// The ! expects an active vehicle, which the connected session provides.
    /// </summary>
    static List<DashboardItem> Dashboards(CarSession car) => car.Get<IDashboardService>().GetDashboards(car.Get<IVehicleManagementService>().ActiveVehicle!);

    /// <summary>
    /// OCTech.Dashboards.SingleDashboardPage is the first dashboard's model, not the
    /// Pages.Dashboards page that OnDashboard casts to.
    /// </summary>
    static OCTech.Dashboards.SingleDashboardPage Page(CarSession car) => Dashboards(car)[0].Page;

    /// <summary>
    /// Throws InvalidCastException when another page is on top of the stack or the tab holds no
    /// DashboardLayout.
    /// </summary>
    static T OnDashboard<T>(CarSession car, Func<Pages.Dashboards.SingleDashboardPage, DashboardLayout, T> func) => car.Ui(() =>
    {
        var page = (Pages.Dashboards.SingleDashboardPage)car.CurrentPage;
        return func(page, (DashboardLayout)page.TabContentView.Content!);
    });

    static IDashboardNavigation Navigation(CarSession car) => car.Get<INavigationService>().Dashboard;

    [Fact]
    public void Live_data_lists_the_dashboards_and_a_dashboard_shows_every_gauge_type_live()
    {
        using var car = new CarSession().Connect();
        Assert.Contains("== Dashboards ==", car.Send("tap Live Data"));
        Assert.Contains("[Displays] [Copy / Link]", car.Send("tap Got It"));
        car.Send("back");
        // The Got It intro shows only the first time Live Data is opened.
        Assert.DoesNotContain("Got It", car.Send("tap Live Data"));

        Page(car).Gauges.AddRange(new[] { GaugeType.Graph, GaugeType.PushButton, GaugeType.Map, GaugeType.Clock, GaugeType.Compass }.Select(t => new GaugeConfiguration { GaugeType = t, PidId = 0x11 }));
        car.Send("tap Dashboard 1");
        // Waits for peak and Street in turn; the screen from the second wait is matched against
        // every pattern.
        car.WaitFor("peak");
        var screen = car.WaitFor(" Street");
        foreach (var text in new[] { @"Engine speed: \S \d+ rpm \(0 2000 4000 6000 8000\)", @"Vehicle speed: \d+ km/h", @"Engine coolant temperature: \d+ °C \[#*-*\]", @"Throttle position: \d+ % [▁-█]+",
            @"\(Throttle position\) \d+ % peak \d+", @"Map: -?\d+\.\d+, -?\d+\.\d+ Street", @"Clock: \d\d:\d\d:\d\d \(Round\)", @"Compass: [NESW]+" })
        {
            Assert.Matches(text, screen);
        }

        Assert.True(OnDashboard(car, (_, layout) => layout.ChildrenAsViews<GridLinesView>()[0].ShowGridLines));
        // The command is read before tapping. The first tap must mirror the screen, showing mpr,
        // rpm reversed; SpinUntil then waits up to 5 s for the command to run again before the
        // second tap.
        var hud = OnDashboard(car, (page, _) => page.ToolbarItems.First(t => t.Text == "HUD").Command!);
        Assert.Contains("mpr", car.Send("tap HUD"));
        SpinWait.SpinUntil(() => car.Ui(() => hud.CanExecute(null)), 5000);
        Assert.DoesNotContain("mpr", car.Send("tap HUD"));

        Assert.Contains("[Style]", car.Send("tap Engine speed"));
        // Selecting a gauge shows its buttons and locks wide scrolling.
        Assert.True(OnDashboard(car, (_, layout) => layout.Dashboard.TabContentView.WideScrollLock));
        car.Send("tap Front");
        // Front moves the selected Engine speed gauge, PidId 0x0C, to the end of Gauges.
        Assert.Equal(0x0C, Page(car).Gauges[^1].PidId);
        car.Send("tap Back");
        // Back moves it to the start of Gauges, while the grid-lines view stays the layout's first
        // child.
        Assert.True(Page(car).Gauges[0].PidId == 0x0C && OnDashboard(car, (_, layout) => layout.Children[0] is GridLinesView));
        Assert.DoesNotContain("Engine speed", car.Send("tap Delete"));
        // Three gauges were there before the five added, so 8 minus the deleted one leaves 7.
        Assert.Equal(7, Page(car).Gauges.Count);
    }

    [Fact]
    public void The_add_display_wizard_asks_for_what_the_type_needs_and_adds_the_gauge()
    {
        using var car = OpenDashboard();
        car.Send("tap Add Display");
        // Next with no type chosen is refused with a message.
        Assert.Contains("Choose a display type.", car.Send("tap Next"));
        car.Send("tap Arc: an arc", "set Value 0105 Engine coolant temperature");
        Assert.Contains("Race", car.Send("tap Next"));
        car.Send("tap Race");
        Assert.Contains("[Next] [Skip]", car.Send("tap Next"));
        Assert.DoesNotContain("Next", car.Send("tap Skip"));
        var gauge = Page(car).Gauges[^1];
        // The value picked as 0105 gives PidId 0x05.
        Assert.Equal((GaugeType.Arc, 0x05, -40d, 1, ArcLocation.Top), (gauge.GaugeType, gauge.PidId, gauge.Minimum, gauge.Style.DecimalPlaces, gauge.Style.ArcLocation));
    }

    [Fact]
    public void Gauge_settings_are_checked_then_saved_on_leaving_and_the_gauge_shows_them()
    {
        using var car = OpenDashboard(GaugeType.Map);
        // psi is refused for Engine speed before the label and maximum are typed.
        Assert.Contains("psi cannot show Engine speed.", car.Send("tap Engine speed", "tap Settings", "type Units psi"));
        car.Send("type Label RPM", "type Maximum 7000");
        // With maximum 7000 the five ticks step by 7000 / 4 = 1750, where the default range shows
        // 0 to 8000 in steps of 2000.
        Assert.Contains("(0 1750 3500 5250 7000)", car.Send("back"));
        // The file is written after leaving, so it is polled for up to 5 s.
        Assert.True(SpinWait.SpinUntil(() => File.ReadAllText(Path.Combine(car.App.DataDirectory, "Dashboards", "Chevrolet.json")).Contains("\"Label\": \"RPM\""), 5000));

        car.Send("tap Settings", "type Minimum 9000", "back");
        car.WaitFor("The minimum must be below the maximum");
        car.Send("tap OK");
        // A minimum of 9000 above the maximum of 7000 raises the alert and leaves both values as
        // they were.
        Assert.Equal((0d, 7000d), (Page(car).Gauges[0].Minimum, Page(car).Gauges[0].Maximum));

        Assert.Contains("The map type is one of", car.Send("tap Map:", "tap Settings #2", "type Map type Moon"));
        // Moon is refused; lower-case satellite is accepted and shown as Satellite.
        car.Send("type Map type satellite");
        Assert.Contains("Satellite", car.Send("back"));
    }

    [Fact]
    public async Task Displays_are_added_renamed_reordered_deleted_and_kept_after_a_restart()
    {
        using var car = new CarSession().Connect();
        car.Send("tap Live Data", "tap Got It", "tap Displays", "tap Chevrolet: Dashboard 1");
        // The only display cannot be deleted.
        Assert.Contains("A vehicle keeps at least one display.", car.Send("tap Delete"));
        Assert.Contains("*   Main", car.Send("type Name Main", "back"));
        // Waits up to 5 s for the Displays command to run again before reopening the list.
        Assert.True(SpinWait.SpinUntil(() => car.Ui(() => car.CurrentPage.ToolbarItems.First(t => t.Text == "Displays").Command!.CanExecute(null)), 5000));
        car.Send("tap Displays", "tap Add", "type Name Trip");
        // Names must be unique per vehicle.
        Assert.Contains("A display is already called Main.", car.Send("type Name Main"));
        // Up moves Trip above Main, then Main is deleted, leaving only Trip.
        car.Send("tap Up", "tap Chevrolet: Main", "tap Delete", "back");
        Assert.Equal(["Trip"], Dashboards(car).Select(d => d.Name));
        var saved = Path.Combine(car.App.DataDirectory, "Dashboards", "Chevrolet.json");
        Assert.True(SpinWait.SpinUntil(() => File.Exists(saved) && File.ReadAllText(saved).Contains("Trip"), 5000));

        // Disconnects and stops the app; the environment variable AppSession set still points at
        // the same data folder, so the new app reads the saved file. CarSession.Dispose later
        // finds the screen stopped and skips the disconnect.
        await car.Get<ScanTool>().DisconnectAsync();
        car.App.Screen.Dispose();
        using var again = TextScreen.Start(MauiProgram.CreateMauiApp);
        Assert.Equal(["Trip"], again.Services.GetRequiredService<IDashboardService>().GetDashboards("Chevrolet").Select(d => d.Name));
    }

    [Fact]
    public void Dashboards_of_another_vehicle_are_copied_or_linked()
    {
        using var car = new CarSession().Connect();
        // The Camry display is added to the model directly, after Camry's Dashboard 1.
        car.Get<IDashboardService>().GetDashboards("Camry").Add(new DashboardItem { Name = "Sport" });
        car.Send("tap Live Data", "tap Got It", "tap Copy / Link");
        Assert.Contains("Pick a display of another vehicle.", car.Send("tap Copy"));
        car.Send("tap Camry: Dashboard 1");
        // Link refuses a display whose name this vehicle already has.
        Assert.Contains("already has a display called Dashboard 1", car.Send("tap Link"));
        car.Send("tap Copy", "tap Camry: Sport");
        Assert.Contains("Chevrolet: Sport (0 gauges, linked to Camry)", car.Send("tap Link"));
        // Copy of Camry's Dashboard 1 went ahead under the clashing name with 2 appended,
        // Dashboard 1 2, while Link refused.
        Assert.Equal(["Dashboard 1", "Dashboard 1 2", "Sport"], Dashboards(car).Select(d => d.Name));
        // A linked display shares the other vehicle's page object itself: Camry's Sport at index 1
        // is the Chevrolet's third display.
        Assert.Same(car.Get<IDashboardService>().GetDashboards("Camry")[1].Page, Dashboards(car)[2].Page);
    }

    [Fact]
    public void Settings_pick_the_background_and_the_editor_moves_gauges_in_each_layout()
    {
        using var car = OpenDashboard();
        Assert.Contains("Background: #000000", car.Send("tap Settings"));
        car.SendThenWaitFor("tap Choose Colour", "Color Picker");
        // From black, brightness 1 and saturation 1 at hue 0 give pure red, #FF0000.
        car.Send("set Brightness 1", "set Saturation 1", "tap Select");
        car.WaitFor("Background: #FF0000");

        Assert.Contains("Portrait layout", car.Send("back", "tap Layout"));
        car.Send("type X 0.5");
        // Laying the page out 844 wide by 390 high turns it to landscape, so the next edit goes to
        // the landscape position and X 0.5 stays with portrait.
        car.Ui(() => { car.CurrentPage.Layout(new(0, 0, 844, 390)); return 0; });
        Assert.Contains("Landscape layout", car.Send("type Y 0.75"));
        var position = Page(car).Gauges[0];
        Assert.Equal((0.5, 0d, 0d, 0.75), (position.Portrait.X, position.Portrait.Y, position.Landscape.X, position.Landscape.Y));
    }

    [Fact]
    public void Designers_preview_edits_and_hand_the_style_back_only_when_applied()
    {
        using var car = OpenDashboard();
        car.Send("tap Engine speed", "tap Style", "tap Warning", "set Top zone Critical");
        Assert.Contains("Preview: ↘ 95 % (0 25 50 75 100) !Critical", car.Send("type Preview value % 95"));
        car.Send("tap Range");
        Assert.Contains("At 80%: → 80 % (0 25 50 75 100) !Caution", car.Send("type Middle zone from % 80"));
        Assert.Contains("Engine speed:", car.Send("tap Apply"));
        // Only Apply hands the style back; WarningFor(95, 0, 100) must then give Critical, checked
        // for up to 5 s.
        Assert.True(SpinWait.SpinUntil(() => Page(car).Gauges[0].Style.WarningFor(95, 0, 100) == GaugeWarningStatus.Critical, 5000));

        car.Send("tap Engine speed", "tap Vehicle speed", "tap Style");
        Assert.Contains("Preview: 50.00 %", car.Send("type Decimal places 2"));
        car.Send("back");
        // Leaving without Apply keeps the previewed 2 decimal places out of the model.
        Assert.Equal(0, Page(car).Gauges[1].Style.DecimalPlaces);
        Assert.True(SpinWait.SpinUntil(() => car.Ui(() => car.CurrentPage.GetVisualTreeDescendants().OfType<Button>().First(b => b.Text == "Style").Command!.CanExecute(null)), 5000));

        Assert.Contains("Race", car.Send("tap Style", "tap Load Template"));
        car.Send("tap Race");
        // The Race template sets one decimal place, so the 50 % preview becomes 50.0.
        Assert.Contains("Decimal places: 1", car.WaitFor("Preview: 50.0 %"));

        var style = Page(car).Gauges[0].Style;
        foreach (var (show, panel) in new (Func<Task>, string)[]
        {
            (() => Navigation(car).ShowPushButtonGaugeDesigner(style), "Show peak"), (() => Navigation(car).ShowGraphGaugeDesigner(style), "Values shown"),
            (() => Navigation(car).ShowCompassGaugeDesigner(style), "Compass points"), (() => Navigation(car).ShowArcGaugeDesigner(style), "Arc location"),
            (() => Navigation(car).ShowMapGaugeDesigner(style), "Show path"), (() => Navigation(car).ShowClockGaugeDesigner(style), "Clock shape"),
        })
        {
            // Each designer is opened on the UI thread with gauge 0's style; the returned task is
            // dropped, not awaited, and back closes the designer.
            _ = car.Ui(show);
            Assert.Contains(panel, car.Send("show"));
            car.Send("back");
        }
    }
}
