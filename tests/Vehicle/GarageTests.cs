using Elm327Simulator;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using OBDFusion.Pages.Settings;
using OBDFusion.Pages.VehicleEditor;
using OCTech.AppCore.Connection;
using OCTech.InAppPurchasing.Services;
using OCTech.Mvvm.ViewModels.Settings;
using OCTech.OBD2;
using OCTech.OBD2.PluginModule;
using OCTech.OBD2.Type;
using OCTech.Utilities.Settings;
using OCTech.Utilities.VehicleManagement;
using OCTech.Utilities.VehicleReporting;

namespace OBDFusion.Tests;

public sealed class GarageTests : IDisposable
{
    readonly Elm327Server server = new();

    public GarageTests() => server.Start(0);

    public void Dispose() => server.Stop();

    AppSession Start(bool connect, Action<IServiceCollection>? configure = null)
    {
        var app = new AppSession(configure ?? (_ => { }));
        app.Screen.Services.GetRequiredService<Preferences>().Set(ScanToolPreferences.WiFiPort, server.Port);
        app.Screen.WaitFor("Caution");
        app.Send("tap OK");
        if (connect)
        {
            app.Send("tap Vehicle Device");
            app.Send("tap Connect");
            app.Screen.WaitFor("[Disconnect]");
            app.Send("back");
        }

        return app;
    }

    static string Push(AppSession app, Page page)
    {
        Dispatcher.Main.Dispatch(() => ((FlyoutPage)app.Screen.Window.Page!).Detail.Navigation.PushAsync(page));
        return app.Send("show");
    }

    [Fact]
    public void Garage_edits_the_connected_vehicle_keeps_it_shows_its_pids_and_deletes_it()
    {
        using var app = Start(connect: true);
        app.Send("tap Garage");
        Assert.Contains($"VIN: {server.Car.Vin}", app.Send("tap Chevrolet"));
        app.Send("type Year 20x1");
        Assert.Contains("Enter a nickname, and the year as a number", app.Send("tap Save"));
        app.Send("type Year 2021");
        app.Send("type Model Malibu");
        app.Send("type Nickname Daily");
        var screen = app.Send("tap Save");
        Assert.Contains("Daily saved.", screen);
        Assert.Contains("Malibu", screen);
        var restarted = new VehicleManagementService(app.Screen.Services.GetRequiredService<ScanTool>());
        Assert.Equal(("Daily", "Malibu"), (restarted.ActiveVehicle!.Name, restarted.ActiveVehicle.VehicleSpecificConfiguration.CarModel));

        Assert.Contains("Enhanced diagnostics is an extra", app.Send("tap Enhanced Diagnostics"));
        screen = app.Send("tap Supported PIDs");
        Assert.Contains("Engine (7E8) (33)", screen);
        Assert.Contains("0C Engine speed", screen);
        Assert.DoesNotContain("0C Engine speed", app.Send("tap Engine (7E8)"));
        app.Send("back");
        Assert.Contains("Active vehicle: none", app.Send("tap Delete"));
        Assert.Empty(new VehicleManagementService(app.Screen.Services.GetRequiredService<ScanTool>()).Vehicles);
    }

    [Fact]
    public void Manually_added_vehicle_is_saved_with_the_ticked_pids_and_made_active()
    {
        using var app = Start(connect: true);
        var viewModel = app.Screen.Services.GetRequiredService<ManuallyAddVehicleViewModel>();
        List<EcuSupportedItemsViewModel> ranges = [new(SaeErrorType.Pids_01_20), new(SaeErrorType.Pids_21_40)];
        viewModel.SetSupportedSaePids(ranges);
        var saved = new List<bool>();
        viewModel.SaveClicked += async (_, _) => saved.Add(await viewModel.SaveVehicle(ranges));
        Assert.Contains("PIDs 21-40", Push(app, new ManuallyAddVehiclePage(viewModel)));
        app.Send("tap Save");
        app.Send("type Nickname Weekend");
        app.Send("tap 0C Engine speed");
        app.Send("tap Save");
        Assert.Equal([false, true], saved);
        var garage = app.Screen.Services.GetRequiredService<IVehicleManagementService>();
        Assert.Equal([(byte)0x0C], garage.Vehicles.Single(v => v.Name == "Weekend").VehicleReport.SupportedPids["Manual"]);

        app.Send("back");
        app.Send("tap Garage");
        app.Send("tap Weekend");
        Assert.Contains("Active vehicle: Weekend", app.Send("tap Make Active"));
    }

    [Fact]
    public void Purchased_enhanced_diagnostics_needs_a_connection()
    {
        using var app = Start(connect: false, s => s.AddSingleton<IInAppPurchaseService>(new Store()));
        app.Send("tap Garage");
        Assert.Contains("Connect to the vehicle first.", app.Send("tap Enhanced Diagnostics"));
    }

    [Fact]
    public void User_defined_pid_is_checked_saved_and_read_live()
    {
        using var app = Start(connect: true);
        var editor = new UserDefinedPidEditorViewModel();
        Push(app, new UserDefinedPidEditorPage(editor));
        app.Send("type Name Engine RPM");
        app.Send("type PID 0C");
        app.Send("type Formula (A*256+B)/");
        Assert.Contains("Formula error", app.Send("tap Save"));
        app.Send("type Formula (A*256+B)/4");
        app.Send("type Units rpm");
        Assert.Contains("== OBD Fusion ==", app.Send("tap Save"));

        var module = new UserPidModule();
        module.Pids.Add(editor.AdvancedUserPID!);
        File.WriteAllText(Path.Combine(app.DataDirectory, "UserDefinedPIDs.json"), module.ToJson());
        app.Send("tap Garage");
        Assert.Contains("Engine RPM (010C: (A*256+B)/4 rpm)", app.Send("tap User-Defined PIDs"));
        Assert.Matches(@"\d+ rpm", app.Screen.WaitFor(" rpm\n"));
    }

    sealed class Store : IInAppPurchaseService
    {
        public Task<bool> IsPurchasedAsync(string productId) => Task.FromResult(productId == VehicleEditorViewModel.EnhancedDiagnosticsProductId);

        public Task PurchaseAsync(string productId) => Task.CompletedTask;
    }
}
