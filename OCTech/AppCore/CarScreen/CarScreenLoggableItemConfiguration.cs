/*
 * Models a car-screen configuration as two item lists, plus PID items that hold their latest
 * response. AddCarScreenConfigurationItem and RemoveLoggableItem change both AllItems and
 * LoggableItems and then raise the internal Changed callback. AddLoggableItem touches only
 * LoggableItems and raises nothing. The Task-returning methods finish synchronously.
 */
using Foundation;
using OCTech.AppCore.PIDs;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Parameters.Responses;
using UIKit;

namespace OCTech.AppCore.CarScreen;

public interface ICarScreenLoggableItemConfiguration
{
    bool IsActiveOnScanTool { get; }
}

public enum ConfigurationType
{
    DtcRead,
    DtcClear,
    ScanTool,
}

public sealed record CarScreenConfigurationKind(ConfigurationType ConfigurationType);

public sealed class CarScreenConfigurationObject
{
    public UIImage Image { get; set; } = new("gauge");
}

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
        // List.Remove drops the first match and does nothing when the item is absent; Changed is
        // raised either way.
        AllItems.Remove(item);
        LoggableItems.Remove(item);
        Changed?.Invoke();
        return Task.CompletedTask;
    }
}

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

    /// <summary>
    /// Returns true only when it actually drops a response. With maxAge 5 s, a 7 s-old response is
    /// cleared, while a 3 s-old one or no response returns false. Age is measured against
    /// DateTime.UtcNow.
    /// </summary>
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
