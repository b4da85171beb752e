/*
 * Keeps one vehicle's car-screen settings (screens with their logged PID items, enabled user
 * actions, single-option mode and trouble-code display flags) and writes them to CarScreen.json
 * under VehiclePath. Each mutating member ends in Save, which rewrites the whole file and raises
 * RequiredPIDsChanged so listeners can re-read the PID set. Screens and the trouble-code settings
 * get Save installed as their Changed callback, so edits made on them persist too.
 * LoadFromJsonFileAsync rebuilds an instance from the file through Factory and assigns fields
 * directly, so loading itself writes nothing.
 */
using Foundation;
using Newtonsoft.Json;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.PIDs;
using OCTech.Utilities.VehicleManagement;

namespace OCTech.AppCore.CarScreen;

public class CarScreenConfiguration : IReadPIDs
{
    const string FileName = "CarScreen.json";

    /// <summary>
    /// Identifiers of enabled actions other than Select; Select is tracked by singleOptionMode
    /// instead.
    /// </summary>
    readonly List<string> actions = [];
    bool singleOptionMode;

    /// <summary>
    /// Hooks the default trouble-code settings to Save; LoadFromJsonFileAsync repeats this after it
    /// replaces that object.
    /// </summary>
    public CarScreenConfiguration() => TroubleCodeConfiguration.Changed = Save;

    /// <summary>
    /// Replaceable creation hook used by LoadFromJsonFileAsync, so a subclass that overrides
    /// CreateItemConfiguration can be loaded.
    /// </summary>
    public static Func<CarScreenConfiguration> Factory { get; set; } = () => new CarScreenConfiguration();

    public string VehiclePath { get; set; } = string.Empty;

    public List<CarScreenLoggableItemConfiguration> ItemConfigurations { get; } = [];

    /// <summary>
    /// The first screen flagged active, else the first screen, else null when the list is empty.
    /// </summary>
    public CarScreenLoggableItemConfiguration? LoggableItemConfiguration => ItemConfigurations.FirstOrDefault(c => c.IsActiveOnScanTool) ?? ItemConfigurations.FirstOrDefault();

    public CarScreenTroubleCodeConfiguration TroubleCodeConfiguration { get; private set; } = new();

    public bool SingleOptionMode
    {
        get => singleOptionMode;
        set
        {
            singleOptionMode = value;
            Save();
        }
    }

    /// <summary>
    /// PID parameters of the current screen, skipping items whose parameter is not a PID; empty
    /// when there is no screen.
    /// </summary>
    public IEnumerable<PID> RequiredPIDs => LoggableItemConfiguration?.LoggableItems.Select(i => i.Parameter).OfType<PID>().ToList() ?? [];

    public event EventHandler? RequiredPIDsChanged;

    /// <summary>
    /// Select maps to singleOptionMode rather than the list, which keeps HasAction consistent with
    /// how AddAction stores it.
    /// </summary>
    public bool HasAction(UserInitiatedAction action) => action.Identifier == UserInitiatedAction.SelectIdentifier ? singleOptionMode : actions.Contains(action.Identifier);

    public void AddAction(UserInitiatedAction action)
    {
        // Adding Select turns on single-option mode through the property, which saves; other
        // identifiers are added once and save only when newly added.
        if (action.Identifier == UserInitiatedAction.SelectIdentifier)
        {
            SingleOptionMode = true;
        }
        else if (!HasAction(action))
        {
            actions.Add(action.Identifier);
            Save();
        }
    }

    public void RemoveAction(UserInitiatedAction action)
    {
        // Saves only when the identifier was actually in the list.
        if (actions.Remove(action.Identifier))
        {
            Save();
        }
    }

    public CarScreenLoggableItemConfiguration AddScreen(string name)
    {
        var screen = Attach(CreateItemConfiguration());
        screen.Name = name;
        // Next id is one past the largest, e.g. ids 1 and 3 give 4; after the highest screen is
        // removed its id can be handed out again.
        screen.Id = ItemConfigurations.Count == 0 ? 1 : ItemConfigurations.Max(c => c.Id) + 1;
        ItemConfigurations.Add(screen);
        Save();
        return screen;
    }

    public void RemoveScreen(CarScreenLoggableItemConfiguration screen)
    {
        if (ItemConfigurations.Remove(screen))
        {
            Save();
        }
    }

    public void ClearScreens()
    {
        ItemConfigurations.Clear();
        Save();
    }

    public void SetActiveScreen(CarScreenLoggableItemConfiguration screen)
    {
        // Marks exactly the given screen active and clears the flag on the rest; a screen not in
        // the list leaves none active.
        ItemConfigurations.ForEach(c => c.IsActiveOnScanTool = c == screen);
        Save();
    }

    public void Save()
    {
        // Flattens everything to plain records; an item without a parameter is stored with PID id
        // 0.
        var stored = new Stored(
            [.. ItemConfigurations.Select(c => new StoredScreen(c.Id, c.Name, c.IsActiveOnScanTool, [.. c.LoggableItems.Select(i => new StoredItem(i.DisplayName, i.Parameter?.Id ?? 0))]))],
            [.. actions],
            singleOptionMode,
            TroubleCodeConfiguration);
        // Creates the vehicle folder if missing so the write has a target; the file is replaced
        // wholesale on every save.
        Directory.CreateDirectory(VehiclePath);
        File.WriteAllText(Path.Combine(VehiclePath, FileName), JsonConvert.SerializeObject(stored, Formatting.Indented));
        // Raised after every save, whether or not the PID set actually changed.
        RequiredPIDsChanged?.Invoke(this, EventArgs.Empty);
    }

    public static Task<CarScreenConfiguration?> LoadFromJsonFileAsync(IVehicleManagementService vehicleManagementService, string vehiclePath)
    {
        var path = Path.Combine(vehiclePath, FileName);
        Stored? stored;
        try
        {
            // A missing file and malformed JSON both yield null, so callers get null rather than
            // an exception in those cases.
            stored = File.Exists(path) ? JsonConvert.DeserializeObject<Stored>(File.ReadAllText(path)) : null;
        }
        catch (JsonException)
        {
            stored = null;
        }

        if (stored == null)
        {
            return Task.FromResult<CarScreenConfiguration?>(null);
        }

        // Fields are set directly instead of through SingleOptionMode or AddAction so that loading
        // does not trigger a save.
        var configuration = Factory();
        configuration.VehiclePath = vehiclePath;
        configuration.actions.AddRange(stored.Actions);
        configuration.singleOptionMode = stored.SingleOptionMode;
        // Files without trouble-code data fall back to defaults with both flags on; the replaced
        // object then needs Save installed again, since the constructor wired only the original.
        configuration.TroubleCodeConfiguration = stored.TroubleCodes ?? new();
        configuration.TroubleCodeConfiguration.Changed = configuration.Save;
        foreach (var s in stored.Screens)
        {
            var screen = configuration.Attach(configuration.CreateItemConfiguration());
            (screen.Id, screen.Name, screen.IsActiveOnScanTool) = (s.Id, s.Name, s.Active);
            // Items whose stored id has no matching standard PID are skipped.
            foreach (var item in s.Items.Where(i => StandardPIDs.Get(i.Pid) != null))
            {
                // Order is the count before adding, so kept items are numbered 0, 1, 2 in file
                // order.
                var loggableItem = new PIDLoggableItem(item.Name, StandardPIDs.Get(item.Pid)!, new NSTimer()) { Order = screen.LoggableItems.Count };
                screen.AllItems.Add(loggableItem);
                screen.AddLoggableItem(loggableItem);
            }

            // Added straight to the list so loading does not save once per screen.
            configuration.ItemConfigurations.Add(screen);
        }

        return Task.FromResult<CarScreenConfiguration?>(configuration);
    }

    /// <summary>
    /// Overridable so a subclass can supply its own screen type; both AddScreen and loading create
    /// screens here.
    /// </summary>
    protected internal virtual CarScreenLoggableItemConfiguration CreateItemConfiguration() => new();

    CarScreenLoggableItemConfiguration Attach(CarScreenLoggableItemConfiguration screen)
    {
        // Edits reported by the screen are persisted through Save.
        screen.Changed = Save;
        return screen;
    }

    /// <summary>
    /// JSON shape of the file; TroubleCodes is nullable so files without it still deserialize.
    /// </summary>
    sealed record Stored(List<StoredScreen> Screens, List<string> Actions, bool SingleOptionMode, CarScreenTroubleCodeConfiguration? TroubleCodes);

    sealed record StoredScreen(int Id, string Name, bool Active, List<StoredItem> Items);

    sealed record StoredItem(string Name, int Pid);
}

/// <summary>
/// Trouble-code display flags; both default to on and every set calls Changed, even when the value
/// is unchanged.
/// </summary>
public sealed class CarScreenTroubleCodeConfiguration
{
    bool showPendingCodes = true;
    bool showPermanentCodes = true;

    /// <summary>
    /// Set by the owning configuration to its Save; as a non-public field, Json.NET's default
    /// settings leave it out of the file.
    /// </summary>
    internal Action? Changed;

    public bool ShowPendingCodes
    {
        get => showPendingCodes;
        set
        {
            showPendingCodes = value;
            Changed?.Invoke();
        }
    }

    public bool ShowPermanentCodes
    {
        get => showPermanentCodes;
        set
        {
            showPermanentCodes = value;
            Changed?.Invoke();
        }
    }
}

public sealed class ApplicationContext
{
    public Action? CarScreenSetConfigurationMenusCallback { get; set; }
}

/// <summary>
/// Display data for an action: title, image name and two flags telling whether a file-system
/// context or a real connection is required.
/// </summary>
public class CarScreenAction(string title, string imageSource, bool requiredFileSystemContext, bool requiredRealConnection)
{
    public string Title { get; } = title;

    public string ImageSource { get; } = imageSource;

    public bool RequiredFileSystemContext { get; } = requiredFileSystemContext;

    public bool RequiredRealConnection { get; } = requiredRealConnection;
}

public sealed class UserInitiatedAction(string identifier, string title, string imageSource, bool requiredFileSystemContext, bool requiredRealConnection)
    : CarScreenAction(title, imageSource, requiredFileSystemContext, requiredRealConnection)
{
    /// <summary>
    /// Identifier strings stored in the configuration's action list, so changing one makes saved
    /// settings stop matching.
    /// </summary>
    public const string StartStopRecordDriveIdentifier = "StartStopRecordDrive";
    public const string PauseResumeIdentifier = "PauseResume";
    public const string SendScreenshotsIdentifier = "SendScreenshots";
    public const string SelectIdentifier = "Select";

    public static UserInitiatedAction DriveRecord { get; } = new(StartStopRecordDriveIdentifier, "Record Drive", "record.circle", true, true);
    public static UserInitiatedAction PauseResume { get; } = new(PauseResumeIdentifier, "Pause/Resume", "playpause", false, true);
    public static UserInitiatedAction SendScreenshot { get; } = new(SendScreenshotsIdentifier, "Screenshot", "camera", true, false);
    /// <summary>
    /// Uses the literal Back/Next as its identifier, and saved configurations match on that exact
    /// string.
    /// </summary>
    public static UserInitiatedAction BackNext { get; } = new("Back/Next", "Back/Next", "arrow.left.arrow.right", false, false);
    public static UserInitiatedAction Select { get; } = new(SelectIdentifier, "Select", "checkmark.circle", false, false);

    /// <summary>
    /// The five predefined actions.
    /// </summary>
    public static IReadOnlyList<UserInitiatedAction> All { get; } = [DriveRecord, PauseResume, SendScreenshot, BackNext, Select];

    public string Identifier { get; } = identifier;
}
