/*
 * Base for car screen integrations. It loads a per-vehicle screen configuration whenever a new
 * enhanced diagnostic is loaded, and announces connection and configuration changes through
 * events. The constructor's subscription drives everything. For each loaded diagnostic, the
 * handler reads the configuration JSON for that vehicle path, but only when no configuration is
 * held or the held one belongs to another path. If no file is found it falls back to a
 * subclass-built configuration, then marks the service connected and raises ConfigurationLoaded.
 * SetAlertHandler must be called before alerts can be shown, because it both stores the handler
 * and registers for the messenger's alert messages.
 */
namespace OBDFusion.Services;

using CommunityToolkit.Mvvm.Messaging;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.Utilities.VehicleManagement;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;

public abstract partial class BaseCarScreenService : ICarScreenService
{
    readonly IVehicleManagementService vehicleManagementService;
    readonly IEnhancedDiagnosticService enhancedDiagnosticService;
    readonly IErrorService errorService;
    readonly IMessenger messenger;
    ICarScreenAlertHandler alertHandler;
    bool isConnected;
    bool isActive;

    protected BaseCarScreenService(IVehicleManagementService vehicleManagementService,
        IEnhancedDiagnosticService enhancedDiagnosticService, IErrorService errorService,
        IMessenger messenger)
    {
        this.vehicleManagementService = vehicleManagementService;
        this.enhancedDiagnosticService = enhancedDiagnosticService;
        this.errorService = errorService;
        this.messenger = messenger;

        // This subscription is what triggers configuration loading; nothing else in this class
        // loads a configuration.
        vehicleManagementService.NewEnhancedDiagnosticLoaded += this.VehicleManagementServiceOnNewEnhancedDiagnosticLoaded;
    }

    public abstract bool IsSupported { get; }
    public abstract string Name { get; }
    public abstract CarScreenConfiguration Configuration { get; protected set; }
    /// <summary>
    /// Subclasses may override the default of 10 screens.
    /// </summary>
    public virtual int MaxNumberOfScreens => 10;
    public int MaxNumberOfPIDsPerScreen { get; } = CarScreenLoggableItemConfiguration.MaxItemCount;

    public event EventHandler<BoolEventArgs> IsConnectedChanged;
    public event EventHandler ConfigurationLoaded;
    public event EventHandler ConfigurationReloaded;

    protected abstract CarScreenConfiguration CreateNewConfiguration();

    /// <summary>
    /// A diagnostic for the vehicle path already held changes nothing. Example: with path A held, a
    /// diagnostic for path B loads B's file, replaces Configuration, sets IsConnected and raises
    /// ConfigurationLoaded.
    /// </summary>
    async void VehicleManagementServiceOnNewEnhancedDiagnosticLoaded(object sender, EventArgs e)
    {
        var currentConfiguration = this.Configuration;

        var outstandingTasks = new List<Task>();

        // The null-forgiving operator assumes EnhancedDiagnostics is set whenever this event
        // fires.
        var vehiclePath = this.enhancedDiagnosticService.EnhancedDiagnostics!.VehiclePath;

        // The local function captures currentConfiguration as a variable, so it sees the freshly
        // loaded value, not the one held on entry. ConfigurationReloaded is raised on a thread
        // pool task only when a file was loaded and its VehiclePath matches. When the load
        // returned null and a new configuration was created, only ConfigurationLoaded fires.
        void onConfigurationLoaded()
        {
            if (!this.IsConnected)
            {
                return;
            }

            this.OnConfigurationLoaded();

            if (currentConfiguration is null)
            {
                return;
            }

            if (currentConfiguration.VehiclePath == vehiclePath)
            {
                outstandingTasks.Add(Task.Run(() => this.OnConfigurationReloaded()));
            }
        }

        if (currentConfiguration is null)
        {
            currentConfiguration =
                await CarScreenConfiguration.LoadFromJsonFileAsync(this.vehicleManagementService, vehiclePath);

            // Falls back to a subclass-built configuration, so Configuration is replaced even when
            // no saved file exists.
            this.Configuration = currentConfiguration ?? this.CreateNewConfiguration();
            // Must come before the callback, which returns early unless IsConnected is true.
            this.IsConnected = true;

            onConfigurationLoaded();
        }
        else
        {
            if (currentConfiguration.VehiclePath != vehiclePath)
            {
                currentConfiguration =
                    await CarScreenConfiguration.LoadFromJsonFileAsync(this.vehicleManagementService, vehiclePath);

                this.Configuration = currentConfiguration ?? this.CreateNewConfiguration();
                this.IsConnected = true;

                onConfigurationLoaded();
            }
        }
    }

    public bool IsConnected
    {
        get => this.isConnected;
        set
        {
            // The event fires only on a real change. Setting true also marks the service active,
            // while setting false leaves IsActive as it was.
            if (value != this.isConnected)
            {
                this.isConnected = value;

                if (value)
                {
                    this.SetIsActive(true);
                }

                this.IsConnectedChanged?.Invoke(this, value.GetEventArgs());
            }
        }
    }

    public bool IsActive
    {
        get => this.isActive;
        private set => this.isActive = value;
    }

    public void SetIsActive(bool value) => this.IsActive = value;

    public void SetAlertHandler(ICarScreenAlertHandler alertHander)
    {
        this.alertHandler = alertHander;
        // The type names serve as tokens, so only messages sent with these tokens reach the
        // handlers.
        this.messenger.Register<AlertMessage, string>(this, nameof(AlertMessage), this.HandleAlertMessage);
        this.messenger.Register<TwoButtonAsyncAlertMessage, string>(this,
            nameof(TwoButtonAsyncAlertMessage), this.HandleTwoButtonAlertMessage);
    }

    async void HandleAlertMessage(object sender, AlertMessage message) => await this.alertHandler.DisplayAlert(message);

    /// <summary>
    /// Whatever the alert handler returns is sent back through the messenger without being awaited
    /// here, so the sender observes the result.
    /// </summary>
    void HandleTwoButtonAlertMessage(object sender, TwoButtonAsyncAlertMessage message) =>
        this.messenger.Send(this.alertHandler.DisplayTwoButtonAlertAsync(message));

    protected void OnConfigurationLoaded() => this.ConfigurationLoaded?.Invoke(this, EventArgs.Empty);
    protected void OnConfigurationReloaded() => this.ConfigurationReloaded?.Invoke(this, EventArgs.Empty);
}
