using System.Reflection;
using Elm327Simulator;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using OBDFusion.Extensions;
using OBDFusion.Pages.Dashboards;
using OBDFusion.Pages.Dashboards.Configuration;
using OBDFusion.Pages.Dashboards.Management;
using OBDFusion.Pages.Dashboards.Style;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Dashboards;
using OCTech.Dashboards.Bindable.Gauges;
using OCTech.Dashboards.Gauges;
using OCTech.Mvvm.ViewModels.Dashboards;
using OCTech.Mvvm.ViewModels.Dashboards.Configuration;
using OCTech.Mvvm.ViewModels.Dashboards.Management;
using OCTech.Mvvm.ViewModels.Dashboards.Style;
using OCTech.OBD2;
using OCTech.OBD2.Communications;
using OCTech.Utilities.VehicleManagement;
using AppColor = OCTech.Core.Graphics.Color;

namespace OBDFusion.Tests;

/// <summary>The dashboard jobs, opened as NavigationService opens them, with the car simulator for live values.</summary>
public sealed class DashboardJobTests : IDisposable
{
    readonly Elm327Server server = new();
    AppSession app;

    public DashboardJobTests()
    {
        server.Start(0);
        app = Start();
    }

    Page Top => ((FlyoutPage)app.Screen.Window.Page!).Detail.Navigation.NavigationStack[^1];

    List<DashboardItem> Dashboards => Get<IDashboardService>().GetDashboards("Civic");

    OCTech.Dashboards.SingleDashboardPage Page => Dashboards[0].Page;

    AppSession Start()
    {
        var session = new AppSession(s =>
        {
            s.AddSingleton<IVehicleManagementService>(new Garage());
            s.AddSingleton(DispatchProxy.Create<IDialogService, ColorPicker>());
        });
        session.Send("tap OK");
        return session;
    }

    T Get<T>() where T : notnull => app.Screen.Services.GetRequiredService<T>();

    T Ui<T>(Func<T> func) => Dispatcher.Main.Invoke(func);

    string Push(Func<Page> page, bool modal = false)
    {
        Ui(() => ((FlyoutPage)app.Screen.Window.Page!).Detail.Navigation is var n && modal ? n.PushModalAsync(page()) : n.PushAsync(page()));
        return app.Send("show");
    }

    string OpenDashboard() => Push(() => new Pages.Dashboards.SingleDashboardPage(Page, Get<IItemDetailsViewModel>()) { Title = "Dashboard 1" });

    public void Dispose()
    {
        app.Dispose();
        server.Stop();
    }

    [Fact]
    public async Task Live_data_lists_the_dashboards_and_a_dashboard_shows_every_gauge_type_live()
    {
        Assert.Contains("== Dashboards ==", app.Send("tap Live Data"));
        Assert.Contains("[Displays] [Copy / Link]", app.Send("tap Got It"));
        app.Send("back");
        Assert.DoesNotContain("Got It", app.Send("tap Live Data"));

        Page.Gauges.AddRange(new[] { GaugeType.Graph, GaugeType.PushButton, GaugeType.Map, GaugeType.Clock, GaugeType.Compass }.Select(t => new GaugeConfiguration { GaugeType = t, PidId = 0x11 }));
        Get<ScanToolSettings>().Port = server.Port;
        await Get<ScanTool>().ConnectAsync();
        OpenDashboard();
        var screen = app.Screen.WaitFor("peak");
        foreach (var text in new[] { @"Engine speed: \S \d+ rpm \(0 2000 4000 6000 8000\)", @"Vehicle speed: \d+ km/h", @"Engine coolant temperature: \d+ °C \[#*-*\]", @"Throttle position: \d+ % [▁-█]+",
            @"\(Throttle position\) \d+ % peak \d+", @"Map: 37\.3\d+, -122\.0\d+ Street", @"Clock: \d\d:\d\d:\d\d \(Round\)", @"Compass: [NESW]+" })
        {
            Assert.Matches(text, screen);
        }

        var layout = Ui(() => (DashboardLayout)((Pages.Dashboards.SingleDashboardPage)Top).TabContentView.Content!);
        Assert.True(Ui(() => layout.ChildrenAsViews<GridLinesView>()[0].ShowGridLines));
        var hud = Ui(() => ((Pages.Dashboards.SingleDashboardPage)Top).ToolbarItems.First(t => t.Text == "HUD").Command!);
        Assert.Contains("mpr", app.Send("tap HUD"));
        SpinWait.SpinUntil(() => Ui(() => hud.CanExecute(null)), 5000);
        Assert.DoesNotContain("mpr", app.Send("tap HUD"));

        Assert.Contains("[Style]", app.Send("tap Engine speed"));
        Assert.True(Ui(() => layout.Dashboard.TabContentView.WideScrollLock));
        app.Send("tap Front");
        Assert.Equal(0x0C, Page.Gauges[^1].PidId);
        Assert.DoesNotContain("Engine speed", app.Send("tap Delete"));
        Assert.Equal(7, Page.Gauges.Count);
    }

    [Fact]
    public void The_add_display_wizard_asks_for_what_the_type_needs_and_adds_the_gauge()
    {
        var state = new AddNewDisplayState { Page = Page };
        var completed = false;
        state.Completed += (_, _) => completed = true;
        var vm = Get<SelectNewDisplayTypeViewModel>();
        Push(() =>
        {
            vm.Configure(state);
            return new SelectNewDisplayTypePage(vm);
        }, modal: true);
        Assert.Contains("Choose a display type.", app.Send("tap Next"));
        app.Send("tap Arc: an arc");
        app.Send("set Value 0105 Engine coolant temperature");
        Assert.Contains("Race", app.Send("tap Next"));
        app.Send("tap Race");
        Assert.Contains("[Next] [Skip]", app.Send("tap Next"));
        Assert.DoesNotContain("Next", app.Send("tap Skip"));
        var gauge = Page.Gauges[^1];
        Assert.True(completed);
        Assert.Equal((GaugeType.Arc, 0x05, -40d, 1, ArcLocation.Top), (gauge.GaugeType, gauge.PidId, gauge.Minimum, gauge.Style.DecimalPlaces, gauge.Style.ArcLocation));
    }

    [Fact]
    public void Gauge_settings_are_checked_then_saved_on_leaving_and_the_gauge_shows_them()
    {
        OpenDashboard();
        Push(() => new RadialGaugeConfigurationPage(Configure<RadialGaugeConfigurationViewModel>(Page.Gauges[0])));
        Assert.Contains("psi cannot show Engine speed.", app.Send("type Units psi"));
        app.Send("type Label RPM");
        app.Send("type Maximum 7000");
        Assert.Contains("RPM: -- (0 1750 3500 5250 7000)", app.Send("back"));
        Assert.Contains("\"Label\": \"RPM\"", File.ReadAllText(Path.Combine(app.DataDirectory, "Dashboards", "Civic.json")));

        Push(() => new RadialGaugeConfigurationPage(Configure<RadialGaugeConfigurationViewModel>(Page.Gauges[0])));
        app.Send("type Minimum 9000");
        Assert.Contains("The minimum must be below the maximum", app.Send("back"));
        Assert.Equal((0d, 7000d), (Page.Gauges[0].Minimum, Page.Gauges[0].Maximum));

        var map = GaugeRenderingProvider.MapProviderFactory!()!;
        var vm = Configure<MapGaugeConfigurationViewModel>(new GaugeConfiguration { GaugeType = GaugeType.Map });
        vm.SetMapProvider(map);
        Push(() => new MapGaugeConfigurationPage(vm));
        Assert.Contains("The map type is one of", app.Send("type Map type Moon"));
        app.Send("type Map type satellite");
        Assert.Equal(Microsoft.Maui.Maps.MapType.Satellite, Ui(() => ((Microsoft.Maui.Controls.Maps.Map)((Layout)((ContentView)map).Content!)[0]).MapType));
    }

    T Configure<T>(GaugeConfiguration gauge) where T : ConfigurationViewModel
    {
        var vm = Get<T>();
        vm.SetGaugeConfiguration(gauge);
        return vm;
    }

    [Fact]
    public void Displays_are_added_renamed_reordered_deleted_and_kept_after_a_restart()
    {
        var vm = Get<DashboardManagementViewModel>();
        vm.SetVehicle(new Vehicle { Name = "Civic" });
        Push(() => new DashboardManagementPage(vm));
        app.Send("tap Civic: Dashboard 1");
        Assert.Contains("A vehicle keeps at least one display.", app.Send("tap Delete"));
        app.Send("tap Add");
        app.Send("type Name Trip");
        Assert.Contains("A display is already called Dashboard 1.", app.Send("type Name Dashboard 1"));
        app.Send("tap Up");
        app.Send("tap Civic: Dashboard 1");
        app.Send("tap Delete");
        Assert.Equal(["Trip"], Dashboards.Select(d => d.Name));

        var saved = File.ReadAllText(Path.Combine(app.DataDirectory, "Dashboards", "Civic.json"));
        app.Dispose();
        app = Start();
        Directory.CreateDirectory(Path.Combine(app.DataDirectory, "Dashboards"));
        File.WriteAllText(Path.Combine(app.DataDirectory, "Dashboards", "Civic.json"), saved);
        app.Send("tap Live Data");
        Assert.Contains("Trip", app.Send("tap Got It"));
    }

    [Fact]
    public void Dashboards_of_another_vehicle_are_copied_or_linked()
    {
        Get<IDashboardService>().GetDashboards("Camry").Add(new DashboardItem { Name = "Sport" });
        var vm = Get<CopyAndLinkDashboardsViewModel>();
        vm.Configure(new Vehicle { Name = "Civic" });
        Push(() => new CopyAndLinkDashboardsPage(vm));
        Assert.Contains("Pick a display of another vehicle.", app.Send("tap Copy"));
        app.Send("tap Camry: Dashboard 1");
        Assert.Contains("already has a display called Dashboard 1", app.Send("tap Link"));
        app.Send("tap Copy");
        app.Send("tap Camry: Sport");
        Assert.Contains("Civic: Sport (0 gauges, linked to Camry)", app.Send("tap Link"));
        Assert.Equal(["Dashboard 1", "Dashboard 1 2", "Sport"], Dashboards.Select(d => d.Name));
        Assert.Same(Get<IDashboardService>().GetDashboards("Camry")[1].Page, Dashboards[2].Page);
    }

    [Fact]
    public void Settings_pick_the_background_and_the_editor_moves_gauges_in_each_layout()
    {
        var settings = Get<DashboardSettingsViewModel>();
        settings.ColorPageBackground = Page.PageBackgroundColor;
        Assert.Contains("Background: #000000", Push(() => new DashboardSettingsPage(settings)));
        Assert.Contains("Background: #FF0000", app.Send("tap Choose Colour"));

        OpenDashboard();
        Assert.Contains("Portrait layout", app.Send("tap Layout"));
        app.Send("type X 0.5");
        Ui(() => { Top.Layout(new(0, 0, 844, 390)); return 0; });
        Assert.Contains("Landscape layout", app.Send("type Y 0.75"));
        Assert.Equal((0.5, 0d, 0d, 0.75), (Page.Gauges[0].Portrait.X, Page.Gauges[0].Portrait.Y, Page.Gauges[0].Landscape.X, Page.Gauges[0].Landscape.Y));
    }

    [Fact]
    public void Designers_preview_edits_and_hand_the_style_back_only_when_applied()
    {
        var style = Page.Gauges[0].Style;
        var radial = Get<RadialGaugeDesignerViewModel>();
        radial.DashboardGaugeStyle.CopyFrom(style);
        bool? applied = null;
        radial.Closed += (_, e) => applied = e.DialogResult;
        Push(() => new RadialGaugeDesignerPage(radial));
        app.Send("tap Warning");
        app.Send("set Top zone Critical");
        Assert.Contains("Preview: ↘ 95 % (0 25 50 75 100) !Critical", app.Send("type Preview value % 95"));
        app.Send("tap Range");
        Assert.Contains("At 80%: → 80 % (0 25 50 75 100) !Caution", app.Send("type Middle zone from % 80"));
        Assert.DoesNotContain("Apply", app.Send("tap Apply"));
        Assert.True(applied);
        Assert.Equal(GaugeWarningStatus.Critical, radial.DashboardGaugeStyle.WarningFor(95, 0, 100));
        Assert.Equal(GaugeWarningStatus.Warning, style.WarningFor(95, 0, 100));

        var digital = Get<DigitalGaugeDesignerViewModel>();
        Push(() => new DigitalGaugeDesignerPage(digital));
        Assert.Contains("Preview: 50.00 %", app.Send("type Decimal places 2"));
        app.Send("back");
        Assert.Equal(0, style.DecimalPlaces);

        var templates = new LoadTemplateViewModel { Templates = new(DashboardGaugeStyle.Templates()) };
        templates.Closed += (_, e) => applied = e.DialogResult && templates.SelectedDashboardGaugeStyleRow?.Name == "Race";
        applied = null;
        Push(() => (Page)Activator.CreateInstance(typeof(LoadTemplatePage), BindingFlags.NonPublic | BindingFlags.Instance, null, [templates], null)!);
        Assert.DoesNotContain("Quiet", app.Send("tap Race"));
        Assert.True(applied);

        foreach (var (page, panel) in new (Func<Page>, string)[]
        {
            (() => new PushButtonGaugeDesignerPage(Get<PushButtonGaugeDesignerViewModel>()), "Show peak"), (() => new GraphGaugeDesignerPage(Get<GraphGaugeDesignerViewModel>()), "Values shown"),
            (() => new CompassGaugeDesignerPage(Get<CompassGaugeDesignerViewModel>()), "Compass points"), (() => new ArcGaugeDesignerPage(Get<ArcGaugeDesignerViewModel>()), "Arc location"),
            (() => new MapGaugeDesignerPage(Get<MapGaugeDesignerViewModel>()), "Show path"), (() => new ClockGaugeDesignerPage(Get<ClockGaugeDesignerViewModel>()), "Clock shape"),
        })
        {
            Assert.Contains(panel, Push(page));
        }
    }

    sealed class Garage : IVehicleManagementService
    {
        public Vehicle? ActiveVehicle { get; } = new() { Name = "Civic" };

        public IReadOnlyList<Vehicle> Vehicles => [ActiveVehicle!];

        public event EventHandler? NewEnhancedDiagnosticLoaded;

        public event EventHandler? VehiclesChanged;

        public void AddVehicle(Vehicle vehicle) => throw new NotSupportedException();

        public void SaveVehicle(Vehicle vehicle) => throw new NotSupportedException();

        public void SelectVehicle(Vehicle vehicle) => throw new NotSupportedException();

        public void DeleteVehicle(Vehicle vehicle) => throw new NotSupportedException();
    }

    public class ColorPicker : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? method, object?[]? args) => Task.FromResult<AppColor?>(new AppColor(1, 0, 0));
    }
}
