/*
 * Shows the on-board test results for one chosen unit test. Setting Meter clears the list and
 * reloads it in the background with every result that has the same ECU and monitor id, read from a
 * connected scan tool.
 */
using System.Collections.ObjectModel;
using Microsoft.Extensions.DependencyInjection;
using OCTech.OBD2;
using OCTech.OBD2.Exceptions;
using OCTech.OBD2.Meters;

namespace OCTech.Mvvm.ViewModels.Monitors;

public sealed class TestResultsViewModel : IClosable<ClosedEventArgs>
{
    UnitTest? meter;

    public event EventHandler<ClosedEventArgs>? Closed;

    public ObservableCollection<MonitorTestRow> MonitorTests { get; } = [];

    public UnitTest? Meter
    {
        get => meter;
        set
        {
            meter = value;
            _ = LoadAsync();
        }
    }

    public void Close(bool dialogResult) => Closed?.Invoke(this, new ClosedEventArgs(dialogResult));

    async Task LoadAsync()
    {
        MonitorTests.Clear();
        // Stops with an empty list when no meter is set, or when the scan tool from the
        // application services is missing or not connected.
        if (meter is not { } test || IPlatformApplication.Current?.Services.GetService<ScanTool>() is not { IsConnected: true } scanTool)
        {
            return;
        }

        // Connection, response and not-connected errors end the load quietly, leaving the list as
        // it stands.
        try
        {
            foreach (var result in (await scanTool.ReadOnBoardTestsAsync()).Where(t => t.Ecu == test.Ecu && t.MonitorId == test.MonitorId))
            {
                MonitorTests.Add(MonitorTestRow.From(result));
            }
        }
        catch (Exception e) when (e is ObdConnectionException or ObdResponseException or NotConnectedException)
        {
        }
    }
}
