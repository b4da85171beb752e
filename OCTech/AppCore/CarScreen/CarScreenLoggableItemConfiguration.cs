using Foundation;
using OCTech.AppCore.PIDs;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Parameters.Responses;
using UIKit;

namespace OCTech.AppCore.CarScreen;

/// <summary>
/// A screen as the car screen knows it: whether it is the one the scan tool reads.
/// </summary>
public interface ICarScreenLoggableItemConfiguration
{
    /// <summary>Gets a value indicating whether the scan tool reads this screen's PIDs.</summary>
    bool IsActiveOnScanTool { get; }
}

/// <summary>What a car screen shows.</summary>
public enum ConfigurationType
{
    DtcRead,
    DtcClear,
    ScanTool,
}

/// <summary>
/// The kind of a car screen.
/// </summary>
public sealed record CarScreenConfigurationKind(ConfigurationType ConfigurationType);

/// <summary>
/// The picture a screen is shown with.
/// </summary>
public sealed class CarScreenConfigurationObject
{
    /// <summary>Gets or sets the screen's image.</summary>
    public UIImage Image { get; set; } = new("gauge");
}

/// <summary>
/// One screen of the car screen: its name and the PIDs it shows.
/// </summary>
public class CarScreenLoggableItemConfiguration : ICarScreenLoggableItemConfiguration
{
    /// <summary>The most PIDs a screen shows.</summary>
    public const int MaxItemCount = 6;

    internal Action? Changed;

    /// <summary>Gets or sets the screen's name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Gets or sets the screen's number, unique in its configuration.</summary>
    public int Id { get; set; }

    /// <summary>Gets every item of the screen, shown or not.</summary>
    public List<LoggableItem> AllItems { get; } = [];

    /// <summary>Gets the items whose values the screen shows.</summary>
    public List<LoggableItem> LoggableItems { get; } = [];

    /// <summary>Gets the items the user configured.</summary>
    public IEnumerable<LoggableItem> ConfigurationItems => LoggableItems;

    /// <summary>Gets the screen's picture.</summary>
    public CarScreenConfigurationObject ConfigurationObject { get; } = new();

    /// <summary>Gets the kind of screen.</summary>
    public CarScreenConfigurationKind ConfigurationType { get; } = new(CarScreen.ConfigurationType.ScanTool);

    /// <inheritdoc />
    public bool IsActiveOnScanTool { get; internal set; }

    /// <summary>Adds an item whose value is shown.</summary>
    public void AddLoggableItem(LoggableItem item) => LoggableItems.Add(item);

    /// <summary>Adds a PID to the screen and stores the configuration.</summary>
    public Task AddCarScreenConfigurationItem(LoggableItem item)
    {
        AllItems.Add(item);
        AddLoggableItem(item);
        Changed?.Invoke();
        return Task.CompletedTask;
    }

    /// <summary>Removes a PID from the screen and stores the configuration.</summary>
    public Task RemoveLoggableItem(LoggableItem item)
    {
        AllItems.Remove(item);
        LoggableItems.Remove(item);
        Changed?.Invoke();
        return Task.CompletedTask;
    }
}

/// <summary>
/// A PID shown on the car screen with the last value read.
/// </summary>
public class PIDLoggableItem : LoggableItem
{
    /// <summary>Initializes an item that shows <paramref name="pid"/> under <paramref name="name"/>.</summary>
    public PIDLoggableItem(string name, PID pid, NSTimer timer)
    {
        DisplayName = name;
        Parameter = pid;
        Timer = timer;
    }

    /// <summary>Gets the item's name.</summary>
    public string Name => DisplayName;

    /// <summary>Gets or sets the item's place on the screen.</summary>
    public int Order { get; set; }

    /// <summary>Gets the timer of the item's refresh.</summary>
    public NSTimer Timer { get; }

    /// <summary>Gets the last value read, or null.</summary>
    public PIDResponse? Response { get; private set; }

    /// <summary>Keeps a value read.</summary>
    public void SetPidResponse(PIDResponse response) => Response = response;

    /// <summary>Forgets a value older than <paramref name="maxAge"/>; true when it did.</summary>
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
