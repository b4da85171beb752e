using Elm327Simulator;
using OCTech.OBD2;
using OCTech.OBD2.CommunicationStrategies;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Exceptions;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.PIDs;
using OCTech.OBD2.Services;
using OCTech.OBD2.TroubleCodes;
using OCTech.OBD2.Type;
using OCTech.OBD2.Units;

namespace OBDFusion.Tests;

public sealed class ScanToolJobTests : IDisposable
{
    readonly Elm327Server server = new();
    readonly UnitSystemProvider units = new();

    public ScanToolJobTests() => server.Start(0);

    public void Dispose() => server.Stop();

    async Task<ScanTool> ConnectAsync(ConnectionType type = ConnectionType.WiFi, PollingStrategy polling = PollingStrategy.Standard)
    {
        var tool = new ScanTool(new ScanToolSettings { ConnectionType = type, Port = server.Port, PollingStrategy = polling }, units);
        await tool.ConnectAsync();
        return tool;
    }

    [Fact]
    public async Task Connect_reads_vin_make_protocol_and_supported_pids()
    {
        var tool = await ConnectAsync();
        Assert.Equal(server.Car.Vin, tool.VehicleVIN);
        Assert.Equal("Chevrolet", tool.VehicleMake);
        Assert.Equal("ISO 15765-4 (CAN 11/500)", tool.AdapterConnectionState!.Protocol.Protocol);
        Assert.True(BasicScanTool.IsRealConnection(tool.Status.ConnectionStatus));
        Assert.Contains(tool.SupportedPIDs, p => p.Id == 0x5E);
    }

    [Fact]
    public async Task Bluetooth_le_reaches_the_adapter_through_the_radio()
    {
        Environment.SetEnvironmentVariable("ELM327_SIMULATOR", $"127.0.0.1:{server.Port}");
        var tool = await ConnectAsync(ConnectionType.BluetoothLE);
        Assert.StartsWith("Bluetooth LE", tool.AdapterConnectionState!.Link);
        Assert.Equal(server.Car.Vin, tool.VehicleVIN);
    }

    [Fact]
    public async Task Simulated_vehicle_connects_without_adapter()
    {
        var tool = await ConnectAsync(ConnectionType.Simulated);
        Assert.Equal(ConnectionStatus.Simulated, tool.Status.ConnectionStatus);
        Assert.False(BasicScanTool.IsRealConnection(tool.Status.ConnectionStatus));
        Assert.Equal("Volkswagen", tool.VehicleMake);
        Assert.Contains("P0133", (await tool.ReadTroubleCodesAsync()).Codes.Select(c => c.Code));
    }

    [Fact]
    public async Task Reads_codes_per_ecu()
    {
        var codes = await (await ConnectAsync()).ReadTroubleCodesAsync(ReadCodeOptions.DefaultForRead);
        Assert.Equal(["7E8", "7E9"], codes.Ecus.Select(e => e.Ecu));
        Assert.Equal(["P0301", "P0420"], codes.GetCodes(TroubleCodeType.Stored).Select(c => c.Code));
        Assert.Equal("P0171", Assert.Single(codes.GetCodes(TroubleCodeType.Pending)).Code);
        Assert.Equal("Catalyst system efficiency below threshold (Bank 1)", Assert.Single(codes.GetCodes(TroubleCodeType.Permanent)).Description);
        Assert.Empty(codes.Ecus[1].Codes);
    }

    [Fact]
    public async Task Clear_removes_codes_and_freeze_frame_and_resets_monitors()
    {
        var tool = await ConnectAsync();
        Assert.True(await tool.ClearTroubleCodesAsync());
        var codes = await tool.ReadTroubleCodesAsync();
        Assert.Equal(["P0420"], codes.Codes.Select(c => c.Code));
        Assert.Null(await tool.ReadFreezeFrameAsync());
        var status = await tool.ReadMonitorStatusAsync();
        Assert.False(status!.MilOn);
        Assert.Equal(5, status.Incomplete.Count());
    }

    [Fact]
    public async Task Freeze_frame_names_its_code_and_values()
    {
        var frame = await (await ConnectAsync()).ReadFreezeFrameAsync();
        Assert.Equal("P0301", frame!.Code.Code);
        Assert.Equal(2449, frame.Values.Single(v => v.FullPID == "020C").Value);
        Assert.Equal(72, frame.Values.Single(v => v.FullPID == "020D").Value);
    }

    [Fact]
    public async Task Live_values_arrive_through_the_monitor_in_imperial_units()
    {
        units.UnitSystem = UnitSystem.Imperial;
        var tool = await ConnectAsync(polling: PollingStrategy.Fast);
        using var monitor = new PIDMonitor(tool);
        var values = new Dictionary<string, string>();
        var frame = new TaskCompletionSource();
        monitor.NewPIDResponseArrived += (_, e) => { lock (values) values[e.PIDData.FullPID] = e.PIDData.Unit; };
        monitor.PIDFrameCompleted += (_, e) => { if (e.FrameNumber == 2) frame.TrySetResult(); };
        monitor.Register(new Reader([.. new[] { 0x0C, 0x0D, 0x05, 0x10, 0x2F, 0x31, 0x1F }.Select(p => StandardPIDs.Get(p)!)]));
        await frame.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal("mph", values["010D"]);
        Assert.Equal("°F", values["0105"]);
        Assert.Equal("lb/min", values["0110"]);
        Assert.Equal("mi", values["0131"]);
        Assert.Equal(7, values.Count);
        await tool.DisconnectAsync();
        Assert.False(monitor.IsMonitoring);
    }

    [Fact]
    public async Task Monitors_o2_tests_mode_06_and_vehicle_information()
    {
        var tool = await ConnectAsync();
        var status = await tool.ReadMonitorStatusAsync();
        Assert.True(status!.MilOn);
        Assert.Equal(2, status.DtcCount);
        Assert.Equal("Evaporative system", Assert.Single(status.Incomplete).Name);
        Assert.NotEmpty(await tool.ReadOxygenSensorTestsAsync());
        var tests = await tool.ReadOnBoardTestsAsync();
        Assert.Equal(["Catalyst monitor Bank 1", "Misfire cylinder 1"], tests.Where(t => !t.Passed).Select(t => t.MonitorName));
        var info = await tool.ReadVehicleInformationAsync();
        Assert.Equal(["ECM-EngineControl", "TCM-TransmissionCtl"], info.Ecus.Select(e => e.Name));
        Assert.Equal("12690552AB", info.Ecus[0].CalibrationIds.Single());
    }

    [Fact]
    public async Task Wrong_port_gives_a_connection_error()
    {
        server.Stop();
        var tool = new ScanTool(new ScanToolSettings { Port = server.Port, ConnectionRetries = 0 }, units);
        bool? result = null;
        tool.ConnectResultObtained += (_, e) => result = e.Success;
        var error = await Assert.ThrowsAsync<ObdConnectionException>(() => tool.ConnectAsync());
        Assert.Equal(ConnectionFailure.AdapterNotFound, error.Reason);
        Assert.Contains($"127.0.0.1:{server.Port}", error.Message);
        Assert.False(result);
        Assert.False(tool.IsConnected);
    }

    sealed class Reader(PID[] pids) : IReadPIDs
    {
        public IEnumerable<PID> RequiredPIDs => pids;
        public event EventHandler? RequiredPIDsChanged;
    }
}
