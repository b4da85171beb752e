using Foundation;
using OCTech.AppCore.PIDs;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Parameters.Responses;
using UIKit;

namespace OCTech.AppCore.CarScreen;

/// <summary>A screen as the car screen knows it: whether it is the one the scan tool reads.</summary>
public interface ICarScreenLoggableItemConfiguration
{
    bool IsActiveOnScanTool { get; }
}

/// <summary>What a car screen shows.</summary>
public enum ConfigurationType
{
    DtcRead,
    DtcClear,
    ScanTool,
}

/// <summary>The kind of a car screen.</summary>
public sealed record CarScreenConfigurationKind(ConfigurationType ConfigurationType);

/// <summary>The picture a screen is shown with.</summary>
public sealed class CarScreenConfigurationObject
{
    public UIImage Image { get; set; } = new("gauge");
}

/// <summary>One screen of the car screen: its name and the PIDs it shows.</summary>
public class CarScreenLoggableItemConfiguration : ICarScreenLoggableItemConfiguration
{
    public const int MaxItemCount = 6;

    internal Action? Changed;

    public string Name { get; set; } = string.Empty;

    public int Id { get; set; }

    public List<LoggableItem> AllItems { get; } = [];

    public List<LoggableItem> LoggableItems { get; } = [];

    public IEnumerable<LoggableItem> ConfigurationItems => LoggableItems;

    public CarScreenConfigurationObject ConfigurationObject { get; } = new();

    public CarScreenConfigurationKind ConfigurationType { get; } = new(CarScreen.ConfigurationType.ScanTool);

    public bool IsActiveOnScanTool { get; internal set; }

    public void AddLoggableItem(LoggableItem item) => LoggableItems.Add(item);

    public Task AddCarScreenConfigurationItem(LoggableItem item)
    {
        AllItems.Add(item);
        AddLoggableItem(item);
        Changed?.Invoke();
        return Task.CompletedTask;
    }

    public Task RemoveLoggableItem(LoggableItem item)
    {
        AllItems.Remove(item);
        LoggableItems.Remove(item);
        Changed?.Invoke();
        return Task.CompletedTask;
    }
}

/// <summary>A PID shown on the car screen with the last value read.</summary>
public class PIDLoggableItem : LoggableItem
{
    public PIDLoggableItem(string name, PID pid, NSTimer timer)
    {
        DisplayName = name;
        Parameter = pid;
        Timer = timer;
    }

    public string Name => DisplayName;

    public int Order { get; set; }

    public NSTimer Timer { get; }

    public PIDResponse? Response { get; private set; }

    public void SetPidResponse(PIDResponse response) => Response = response;

    public bool ClearIfOlderThan(TimeSpan maxAge)
    {
        if (Response == null || DateTime.UtcNow - Response.Timestamp <= maxAge)
        {
            return false;
        }

        Response = null;
        return true;
    }
}
