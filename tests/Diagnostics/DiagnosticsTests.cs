using Microsoft.Maui.ApplicationModel;
using OBDFusion.Pages.Diagnostics;
using OCTech.Mvvm.ViewModels.Diagnostics;
using OCTech.OBD2.Services;
using OCTech.OBD2;
using OCTech.OBD2.Units;

namespace OBDFusion.Tests;

public sealed class DiagnosticsTests
{
    [Fact]
    public void Reads_stored_pending_and_permanent_codes_per_ecu()
    {
        using var app = new VehicleAppSession().Connect();
        app.Send("tap Trouble Codes");
        var screen = app.Send("tap Read", "trouble codes.");
        Assert.Contains("Engine (7E8)", screen);
        Assert.Contains("P0301 Stored Cylinder 1 misfire detected", screen);
        Assert.Contains("P0171 Pending System too lean (Bank 1)", screen);
        Assert.Contains("P0420 Permanent Catalyst system efficiency below threshold (Bank 1)", screen);
        Assert.Contains("4 trouble codes.", screen);
    }

    [Fact]
    public void Without_an_adapter_each_read_and_clear_says_so()
    {
        using var app = new VehicleAppSession();
        app.Send("tap Trouble Codes");
        Assert.Contains(VehicleReadingViewModel.NotConnectedMessage, app.Send("tap Read"));
        app.Send("tap Clear");
        Assert.Contains(VehicleReadingViewModel.NotConnectedMessage, app.Send("tap Clear"));
        Assert.Contains(VehicleReadingViewModel.NotConnectedMessage, app.Send("tap Freeze Frame"));
    }

    [Fact]
    public void Clear_asks_first_and_the_next_read_has_only_the_permanent_code()
    {
        using var app = new VehicleAppSession().Connect();
        app.Send("tap Trouble Codes");
        app.Send("tap Read", "trouble codes.");
        Assert.Contains("---- Clear trouble codes ----", app.Send("tap Clear"));
        Assert.Contains("P0301", app.Send("tap Cancel"));
        app.Send("tap Clear");
        Assert.Contains("Trouble codes cleared", app.Send("tap Clear", "Trouble codes cleared"));
        var screen = app.Send("tap Read", "1 trouble codes.");
        Assert.DoesNotContain("P0301", screen);
        Assert.Contains("P0420 Permanent", screen);
    }

    [Fact]
    public void Memo_and_explanation_are_kept_and_a_storage_failure_is_shown()
    {
        using var app = new VehicleAppSession().Connect();
        app.Send("tap Trouble Codes");
        app.Send("tap Read", "trouble codes.");
        app.Send("tap P0301");
        app.Send("type Memo Coil 1 swapped");
        app.Send("type Explanation Misfire follows the coil");
        app.Send("back");
        var screen = app.Send("tap P0301");
        Assert.Contains("Memo: Coil 1 swapped", screen);
        Assert.Contains("Explanation: Misfire follows the coil", screen);

        var file = Path.Combine(app.App.DataDirectory, "TroubleCodeMemos.json");
        File.Delete(file);
        Directory.CreateDirectory(file);
        Assert.Contains("---- Storage error ----", app.Send("type Memo Plugs"));
    }

    [Fact]
    public async Task Viewer_page_shows_the_codes_read_last_without_asking_again()
    {
        using var app = new VehicleAppSession().Connect();
        await app.Get<ScanTool>().ReadTroubleCodesAsync();
        var viewModel = app.Get<TroubleCodesViewerViewModel>();
        viewModel.QuickEnsureInitialised();
        await MainThread.InvokeOnMainThreadAsync(() => app.App.Screen.Window.Page!.Navigation.PushModalAsync(new TroubleCodesPage(viewModel)));
        Assert.Contains("P0301 Stored", app.Send("show"));
    }

    [Fact]
    public void Freeze_frame_shows_the_code_and_values_in_the_users_units()
    {
        using var app = new VehicleAppSession();
        ((UnitSystemProvider)app.Get<IUnitSystemProvider>()).UnitSystem = UnitSystem.Imperial;
        app.Connect().Send("tap Trouble Codes");
        var screen = app.Send("tap Freeze Frame", "Engine speed");
        Assert.Contains("Freeze frame of P0301 Cylinder 1 misfire detected (Engine)", screen);
        Assert.Contains("Vehicle speed: 44.74 mph", screen);
        Assert.Contains("Engine speed: 2449 rpm", screen);
    }

    [Fact]
    public void Live_values_update_while_the_tab_is_shown_and_open_their_details()
    {
        using var app = new VehicleAppSession().Connect();
        var monitor = app.Get<IPIDMonitor>();
        app.Send("tap Trouble Codes");
        app.Send("tap PID Values");
        Assert.Contains("Engine speed:", app.App.Screen.WaitFor("Engine speed:"));
        Assert.True(monitor.IsMonitoring);
        Assert.Contains("PID 010C from Engine (7E8)", app.Send("tap Engine speed"));
        app.Send("back");
        app.Send("tap Report");
        Assert.False(monitor.IsMonitoring);
    }

    [Fact]
    public void Report_lists_vehicle_vin_protocol_codes_and_monitors()
    {
        using var app = new VehicleAppSession().Connect();
        app.Send("tap Trouble Codes");
        var screen = app.Send("tap Report", "EGR");
        Assert.Contains("Vehicle: Chevrolet", screen);
        Assert.Contains("VIN: " + app.Get<ScanTool>().VehicleVIN, screen);
        Assert.Contains("Protocol: ISO 15765-4 (CAN 11/500)", screen);
        Assert.Contains("Trouble codes: P0301 (Stored), P0420 (Stored), P0171 (Pending), P0420 (Permanent)", screen);
        Assert.Contains("MIL: On, 2 codes", screen);
        Assert.Contains("Evaporative system: Incomplete", screen);
    }
}
