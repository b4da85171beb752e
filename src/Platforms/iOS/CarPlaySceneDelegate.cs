/*
 * Connects the app's car-screen service to a CarPlay scene. DidConnect stores the interface
 * controller and builds a tab bar of gauge grid and gauge list templates, adding a trouble-code
 * list and an actions grid when the service reports a CarPlay controller. While the scene is
 * active and licensed for services, it listens to configuration, adapter connection and PID
 * events; connection changes refresh the grid buttons on the main thread, and PID data is passed
 * to the car-screen service. Trouble codes are read behind a spinner template and shown by
 * refilling and pushing the trouble-code list. Alerts are shown as a pushed message list plus a
 * presented alert template, awaited through a TaskCompletionSource.
 */
using System.Runtime.CompilerServices;
using CarPlay;
using Foundation;
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Utilities;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Services;
using OCTech.OBD2;
using OCTech.OBD2.Extensions;
using OCTech.OBD2.TroubleCodes;
using OCTech.Utilities;
using OCTech.Utilities.Actions;
using ObjCRuntime;
using UIKit;
using ApplicationContext = OCTech.AppCore.CarScreen.ApplicationContext;

namespace OBDFusion.Platforms.iOS;

[Register("CarPlaySceneDelegate")]
public sealed partial class CarPlaySceneDelegate : CPTemplateApplicationSceneDelegate, ICarScreenAlertHandler
{
    /// <summary>
    /// Services resolved once from the app-wide provider in the constructor; GetService returns
    /// null for anything unregistered.
    /// </summary>
    private readonly IPIDMonitor pidMonitor;
    private readonly IErrorService errorService;
    private readonly IMainThreadService mainThreadService;
    private readonly IScanToolHelperService scanToolHelperService;
    private readonly ILicenseService licenseService;
    private readonly ICarScreenService carScreenService;
    private readonly IUserInitiatedActionHandler userInitiatedActionHandler;
    private readonly RefreshLimiter refreshLimiter;

    /// <summary>
    /// Set in DidConnect and cleared in DidDisconnect; the main-thread callbacks re-check it
    /// because it can become null between scheduling and running.
    /// </summary>
    private CPInterfaceController carplayInterfaceController;
    private CPTabBarTemplate tabBarTemplate;
    private CPListTemplate troubleCodesListTemplate;
    private CPGridTemplate gridTemplate;
    private bool infoTemplatesLoaded;
    /// <summary>
    /// Starts false, so event subscriptions happen only after DidBecomeActive sets it.
    /// </summary>
    private bool isActive;

    // Grid Buttons
    private CPGridButton connectButton;
    private CPGridButton disconnectButton;

    /// <summary>
    /// Tracks action grid buttons and re-evaluates their enabled state when the connection changes.
    /// </summary>
    private ActionButtonTracker actionButtonTracker;

    private CPListSection refreshTroubleCodesSection;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CarPlaySceneDelegate()
    {
        ApplicationContext context = AppBase.ServiceProvider.GetService<ApplicationContext>();
        // When no ApplicationContext is registered, a new one is created with BuildAllTemplates as
        // its menu callback before features are loaded, so loading configurations can rebuild the
        // CarPlay templates.
        if (context == null)
        {
            context = new ApplicationContext();
            context.CarScreenSetConfigurationMenusCallback = BuildAllTemplates;
            App.LoadFeatures(context);
        }

        pidMonitor = AppBase.ServiceProvider.GetService<IPIDMonitor>();
        errorService = AppBase.ServiceProvider.GetService<IErrorService>();
        mainThreadService = AppBase.ServiceProvider.GetService<IMainThreadService>();
        scanToolHelperService = AppBase.ServiceProvider.GetService<IScanToolHelperService>();
        licenseService = AppBase.ServiceProvider.GetService<ILicenseService>();
        carScreenService = AppBase.ServiceProvider.GetService<ICarScreenService>();
        userInitiatedActionHandler = AppBase.ServiceProvider.GetService<IUserInitiatedActionHandler>();
        refreshLimiter = AppBase.ServiceProvider.GetService<RefreshLimiter>(); ;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void BuildAllTemplates()
    {
        CPTemplate[] tabBarTemplates = new[]
        {
            carScreenService.BuildGaugeGridTemplate(),
            carScreenService.BuildGaugeListTemplate()
        };

        // Define the delegate that handles what happens when a user taps on a tab bar item.
        tabBarTemplate = new CPTabBarTemplate(tabBarTemplates)
        {
            Delegate = new TabBarTemplateDelegate(OnTabbarTemplateSelected)
        };

        // Controllers that are not CarPlay keep only the two gauge tabs, and the root template is
        // not set here.
        if (!carScreenService.IsCarPlayController)
            return;

        // The trouble-code and actions builds are wrapped separately so a failure in one still
        // lets the other and the tab bar be set up.
        try
        {
            troubleCodesListTemplate = carScreenService.BuildTroubleCodesListTemplate();
        }
        catch (Exception ex)
        {
            errorService.ShowError(NSLocalizedString("Error Building Trouble Codes", "Error building trouble codes template."), ex.Message);
        }

        try
        {
            gridTemplate = carScreenService.BuildActionsTemplate(CreateGridButtons());
        }
        catch (Exception ex)
        {
            errorService.ShowError(NSLocalizedString("Error Building Action Buttons", "Error building action buttons template."), ex.Message);
        }

        // The actions grid becomes a third tab only when the field holds a template.
        tabBarTemplate.UpdateTemplates(gridTemplate is null ? tabBarTemplates : [.. tabBarTemplates, gridTemplate]);
        // Does nothing before DidConnect has stored a controller; otherwise it replaces the root
        // without animation.
        carplayInterfaceController?.SetRootTemplate(tabBarTemplate, false, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateGridButtonsOnConfigurationLoaded()
    {
        // Shows "Loading" placeholders, and passing false disables every action button that needs
        // a real connection, until the next status change sets the real state.
        connectButton?.UpdateTitles(new[] { NSLocalizedString("Loading", "Loading...") });
        disconnectButton?.UpdateTitles(new[] { NSLocalizedString("Loading", "Loading...") });
        actionButtonTracker?.SetButtonStatusOnConnectionChanged(false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetConfigurationActiveState(CPTemplate selectedTemplate)
    {
        // For list tabs, the reaction depends on the active configuration type; for the actions
        // grid, buttons are refreshed from the adapter's current status.
        if (selectedTemplate is CPListTemplate listTemplate)
        {
            switch (carScreenService.ActiveConfiguration.ConfigurationType.ConfigurationType)
            {
                case ConfigurationType.DtcRead:
                case ConfigurationType.DtcClear:
                    // Leaving a trouble-code configuration pops back to the root only if the
                    // trouble-code list is still stacked.
                    if (carplayInterfaceController.TemplateStack.Contains(troubleCodesListTemplate))
                        carplayInterfaceController.PopToRootTemplate(false, null);
                    break;
                case ConfigurationType.ScanTool:
                    // Runs the selection handler of each list item whose config is the same
                    // instance as an active-on-scan-tool configuration, with a no-op completion;
                    // the cost is configurations × sections × items.
                    foreach (ICarScreenLoggableItemConfiguration config in carScreenService.ItemConfigurations)
                    {
                        foreach (CPListSection section in listTemplate.Sections)
                        {
                            foreach (CPListItem listItem in section.Items)
                            {
                                if (listItem is not LoggableConfigurationListItem lcli)
                                    continue;

                                if (!ReferenceEquals(config, lcli.Config))
                                    continue;

                                if (!config.IsActiveOnScanTool)
                                    continue;

                                lcli.Handler?.Invoke(listItem, () => { });
                            }
                        }
                    }
                    break;
            }
        }
        else if (selectedTemplate is CPGridTemplate)
        {
            SetGridButtonStates(scanToolHelperService.Adapter.Status.ConnectionStatus);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetGridButtonStates(ConnectionStatus connectionStatus)
    {
        // The connect and disconnect buttons are mutually exclusive: with a real connection,
        // connect is disabled and reads "Connected" while disconnect is enabled; otherwise the
        // reverse, with disconnect reading "Disconnected".
        connectButton.Enabled = BasicScanTool.IsRealConnection(connectionStatus) == false;
        connectButton.UpdateTitles(new[]
        {
            BasicScanTool.IsRealConnection(connectionStatus)
                ? NSLocalizedString("Connected", "Connected")
                : AppResources.Interface.ActionButtonConnect
        });
        disconnectButton.Enabled = BasicScanTool.IsRealConnection(connectionStatus);
        disconnectButton.UpdateTitles(new[]
        {
            BasicScanTool.IsRealConnection(connectionStatus)
                ? AppResources.Interface.ActionButtonDisconnect
                : NSLocalizedString("Disconnected", "Disconnected")
        });

        actionButtonTracker.SetButtonStatusOnConnectionChanged(BasicScanTool.IsRealConnection(connectionStatus));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void EmptyCompletionHandler(bool completed, NSError error)
    {
        // do nothing.
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void BeginReadAndDisplayTroubleCodes(Action completionBlock)
    {
        try
        {
            TroubleCodeGroup codeGroup = await ReadTroubleCodesAsync(ReadCodeOptions.DefaultForRead);

            // ReadTroubleCodesAsync returns null both when the read yields nothing and after it
            // has caught an exception.
            if (codeGroup == null)
            {
                errorService.ShowError(AppResources.ErrorTitles.ErrorRetrievingTroubleCodesTitle, AppResources.ErrorMessages.Error_RetrievingTroubleCodes);
                DisplayTroubleCodesError(NSLocalizedString("Trouble code read failed.", "Trouble code read failed."), NSLocalizedString("Failed to read trouble codes.", "Failed to read trouble codes."));
                return;
            }

            DisplayTroubleCodes(codeGroup);
        }
        catch (Exception ex)
        {
            errorService.ShowError(AppResources.ErrorTitles.ErrorRetrievingTroubleCodesTitle, ex.Message);
            DisplayTroubleCodesError(NSLocalizedString("Trouble code read failed.", "Trouble code read failed."), NSLocalizedString("Failed to read trouble codes.", "Failed to read trouble codes."));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisplayTroubleCodesError(string title, string message)
    {
        // The checks before and inside the main-thread callback skip the update if there is no
        // controller or trouble-code template, including when a disconnect happens before the
        // callback runs.
        if (carplayInterfaceController == null || troubleCodesListTemplate == null)
            return;

        mainThreadService.BeginInvokeOnMainThread(() =>
        {
            if (carplayInterfaceController == null || troubleCodesListTemplate == null)
                return;

            // Replaces the list's contents with a single title/message row, then pushes it
            // animated.
            CPListItem emptyListItem = new(title, message);
            troubleCodesListTemplate.UpdateSections(new[]
            {
                new CPListSection(new ICPListTemplateItem[] { emptyListItem })
            });
            carplayInterfaceController.PushTemplate(troubleCodesListTemplate, true, null);
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DisplayTroubleCodes(TroubleCodeGroup codeGroup)
    {
        // A null group is shown as a "No trouble codes found." row instead of a list.
        if (codeGroup == null)
        {
            DisplayTroubleCodesError(NSLocalizedString("No trouble codes found.", "No trouble codes found."), NSLocalizedString("No trouble codes found.", "No trouble codes found."));
            return;
        }

        if (carplayInterfaceController == null || troubleCodesListTemplate == null)
            return;

        mainThreadService.BeginInvokeOnMainThread(() =>
        {
            if (carplayInterfaceController == null || troubleCodesListTemplate == null)
                return;

            // When the list is already in the stack, the top template is popped before the list is
            // refilled and pushed again.
            if (carplayInterfaceController.TemplateStack.Contains(troubleCodesListTemplate))
                carplayInterfaceController.PopTemplate(false, null);

            ICPListTemplateItem[] listItems = carScreenService.BuildTroubleCodeListItems(codeGroup, true).ToArray();
            troubleCodesListTemplate.UpdateSections(new[]
            {
                new CPListSection(listItems)
            });
            carplayInterfaceController.PushTemplate(troubleCodesListTemplate, true, null);
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void EmptyListItemHandler(ICPSelectableListItem item, Action completionBlock)
    {
        // do nothing
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void DidConnect(CPTemplateApplicationScene templateApplicationScene, CPInterfaceController interfaceController)
    {
        // Must be stored before BuildAllTemplates, which sets the root template through this
        // controller.
        carplayInterfaceController = interfaceController;
        BuildAllTemplates();
        carScreenService.IsConnected = true;

        // Subscribes only if DidBecomeActive has already set isActive.
        subscribeToEventsWhenActive();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void DidDisconnect(CPTemplateApplicationScene templateApplicationScene, CPInterfaceController interfaceController)
    {
        // Unsubscribes only when isActive is already false; the controller is cleared last.
        unsubscribeFromEventsWhenNotActive();
        carScreenService.IsConnected = false;

        carplayInterfaceController = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void DidEnterBackground(UIScene scene)
    {
        // Without service access, both lifecycle methods return early, so isActive never becomes
        // true and no events are subscribed.
        if (!licenseService.CurrentLicense.AccessServices)
            return;

        isActive = false;

        unsubscribeFromEventsWhenNotActive();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void DidBecomeActive(UIScene scene)
    {
        if (!licenseService.CurrentLicense.AccessServices)
            return;

        // Prevents handlers from being attached twice when the scene becomes active repeatedly.
        if (isActive)
            return;

        isActive = true;

        subscribeToEventsWhenActive();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void subscribeToEventsWhenActive()
    {
        if (!isActive)
            return;

        // Each subscription here has a matching removal in unsubscribeFromEventsWhenNotActive; the
        // two lists must stay in step.
        userInitiatedActionHandler.StartEventsSubscription();

        carScreenService.ConfigurationLoaded += CarScreenServiceOnConfigurationLoaded;
        carScreenService.ConfigurationReloaded += CarScreenServiceOnConfigurationReloaded;

        scanToolHelperService.Adapter.ConnectionStatusDetailsStatusChanged += ScanTool_ConnectionStatusDetailsChanged;
        pidMonitor.NewPIDResponseArrived += PidMonitor_NewPIDResponseArrived;
        pidMonitor.PIDFrameCompleted += PidMonitor_PIDFrameCompleted;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void unsubscribeFromEventsWhenNotActive()
    {
        if (isActive)
            return;

        userInitiatedActionHandler.StopEventsSubscription();

        carScreenService.ConfigurationLoaded -= CarScreenServiceOnConfigurationLoaded;
        carScreenService.ConfigurationReloaded -= CarScreenServiceOnConfigurationReloaded;

        scanToolHelperService.Adapter.ConnectionStatusDetailsStatusChanged -= ScanTool_ConnectionStatusDetailsChanged;
        pidMonitor.NewPIDResponseArrived -= PidMonitor_NewPIDResponseArrived;
        pidMonitor.PIDFrameCompleted -= PidMonitor_PIDFrameCompleted;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CarScreenServiceOnConfigurationLoaded(object sender, EventArgs e)
    {
        // A freshly loaded configuration rebuilds every template and resets the root.
        BuildAllTemplates();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CarScreenServiceOnConfigurationReloaded(object sender, EventArgs e)
    {
        // A reload replaces the tabs in place without resetting the root; the actions grid is
        // always rebuilt and stored in gridTemplate by the assignment inside the collection, and
        // the trouble-code list is not rebuilt.
        UpdateGridButtonsOnConfigurationLoaded();

        CPTemplate[] newTabs = new[] { carScreenService.BuildGaugeGridTemplate(), carScreenService.BuildGaugeListTemplate() };
        tabBarTemplate.UpdateTemplates([.. newTabs, gridTemplate = carScreenService.BuildActionsTemplate(CreateGridButtons())]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void ConnectButtonHandler(CPGridButton button)
    {
        // Asks for scan-tool initialisation only when there is no real connection yet.
        if (!BasicScanTool.IsRealConnection(scanToolHelperService.Adapter.Status.ConnectionStatus))
        {
            await userInitiatedActionHandler.RequestInitializeScanToolAsync(false);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void ActionButtonHandler(CPGridButton button)
    {
        // Fire-and-forget: the action runs asynchronously and the tap handler does not wait for
        // it.
        async void gridAction(IGridAction g) => await userInitiatedActionHandler.TryPerformUserInitiatedActionAsync(g.Action);

        if (actionButtonTracker == null)
            return;

        IGridAction gridButtonWithAction = actionButtonTracker.FindGridAction(button);
        if (gridButtonWithAction == null || gridButtonWithAction.Action == null)
            return;

        // If the action needs file-system access that the licence lacks, a configuration picker is
        // presented; choosing an entry sets that configuration and then runs the action.
        if (gridButtonWithAction.Action.RequiredFileSystemContext && !licenseService.CurrentLicense.AccessFiles)
        {
            ListHandler handler = (item, _) =>
            {
                if (item is not ConfigurationListItem configListItem)
                    return;

                carScreenService.SetConfiguration(configListItem.Configuration);
                gridAction(gridButtonWithAction);
            };

            ConfigurationListItem[] listItems =
                carScreenService.ItemConfigurations.Select(c => new ConfigurationListItem(c, handler)).ToArray();

            CPListTemplate listTemplate = new(
                NSLocalizedString("Select Configuration", "Select Configuration"),
                new[] { new CPListSection(listItems) });

            await carplayInterfaceController.PresentTemplateAsync(listTemplate, true);

            return;
        }

        gridAction(gridButtonWithAction);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnTabbarTemplateSelected(CPTemplate selectedTemplate)
    {
        // Clears any pushed spinner or trouble-code templates before the newly selected tab's
        // state is applied.
        carplayInterfaceController.PopToRootTemplate(false, null);
        SetConfigurationActiveState(selectedTemplate);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ScanTool_ConnectionStatusDetailsChanged(object sender, ConnectionStatusDetailsEventArgs e)
    {
        // Adapter events are marshalled to the main thread before touching CarPlay templates.
        mainThreadService.BeginInvokeOnMainThread(() =>
        {
            SetGridButtonStates(e.ConnectionStatus);
            // Uses the top template, falling back to the actions grid when there is no controller
            // or top template.
            SetConfigurationActiveState((carplayInterfaceController?.TopTemplate) ?? gridTemplate);
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PidMonitor_NewPIDResponseArrived(object sender, PIDResponseEventArgs e)
    {
        // Each PID reading goes to the car-screen service, and every completed frame triggers
        // removal of invalid or stale data.
        carScreenService.UpdatePidData(e.PIDData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PidMonitor_PIDFrameCompleted(object sender, PIDFrameCompletedEventArgs e)
    {
        carScreenService.RemoveAnyInvalidOrStalePidData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RefreshInformationTemplates(CarPlayLoggableItemConfiguration activeConfiguration)
    {
        if (carplayInterfaceController == null)
            return;

        mainThreadService.BeginInvokeOnMainThread(() =>
        {
            CPListTemplate gaugeGridTemplate = carScreenService.BuildGaugeGridTemplate();
            CPListTemplate gaugeListTemplate = carScreenService.BuildGaugeListTemplate();
            // Replaces the tabs with only the two gauge templates, so the actions grid is not
            // among the tabs afterwards.
            tabBarTemplate.UpdateTemplates(new[] { gaugeGridTemplate, gaugeListTemplate });
        });
    }

    public async Task<bool> PresentAlertAsync(string title, string message, string positiveButtonText, string negativeButtonText)
    {
        // Completed by whichever alert button is tapped, after its dismissal finishes;
        // TrySetResult ignores a second completion.
        TaskCompletionSource<bool> tcs = new();
        CPListItem[] listItems = new[]
        {
            new CPListItem(null, message)
        };
        CPListTemplate[] alerts = new[]
        {
            new CPListTemplate(message, new[] { new CPListSection(listItems) })
        };
        // Captured locally so the button callbacks and later pops use the same controller even if
        // the field is cleared.
        CPInterfaceController controller = carplayInterfaceController;
        CPAlertAction[] alertActions = new[]
        {
            new CPAlertAction(positiveButtonText, CPAlertActionStyle.Default, _ =>
            {
                controller.DismissTemplate(false, (_, _) => tcs.TrySetResult(true));
            }),
            new CPAlertAction(negativeButtonText, CPAlertActionStyle.Cancel, _ =>
            {
                controller.DismissTemplate(false, (_, _) => tcs.TrySetResult(false));
            })
        };
        // The message list is pushed first and the alert presented over it; after a button is
        // tapped, the list is popped and the button's result returned.
        await controller.PushTemplateAsync(alerts.First(), true);
        await controller.PresentTemplateAsync(new CPAlertTemplate(new[] { title }, alertActions), true);

        bool result = await tcs.Task;
        controller.PopTemplate(false, null);
        return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async Task<TroubleCodeGroup> ReadTroubleCodesAsync(ReadCodeOptions options)
    {
        // The spinner is pushed before the read and popped on both paths: animated on success,
        // unanimated after an exception, which is reported and turned into a null result.
        carplayInterfaceController.PushTemplate(TemplateProvider.Instance.CarPlayWaitSpinnerTemplate, true, null);
        try
        {
            TroubleCodeGroup group = await scanToolHelperService.TryReadTroubleCodesAsync(options);
            await carplayInterfaceController.PopTemplateAsync(true);
            return group;
        }
        catch (Exception e)
        {
            errorService.ShowError(AppResources.ErrorTitles.ErrorRetrievingTroubleCodesTitle, e.Message);
            await carplayInterfaceController.PopTemplateAsync(false);
        }

        return null;
    }

    /// <summary>
    /// Forwards tab selection to a callback; a null callback makes selection a no-op.
    /// </summary>
    internal sealed class TabBarTemplateDelegate : CPTabBarTemplateDelegate
    {
        private readonly Action<CPTemplate> onTemplateSelected;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TabBarTemplateDelegate(Action<CPTemplate> onTemplateSelected)
            : base()
        {
            this.onTemplateSelected = onTemplateSelected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DidSelectTemplate(CPTabBarTemplate tabBarTemplate, CPTemplate selectedTemplate)
            => onTemplateSelected?.Invoke(selectedTemplate);
    }

    private sealed partial class ActionButtonTracker
    {
        private readonly IUserInitiatedActionHandler userInitiatedActionHandler;
        private readonly Action<CPGridButton> buttonHandler;
        private readonly List<GridButtonWithAction> gridButtons;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ActionButtonTracker(IUserInitiatedActionHandler userInitiatedActionHandler, Action<CPGridButton> handler, int ableGridActionButtonCount)
        {
            this.userInitiatedActionHandler = userInitiatedActionHandler;
            this.gridButtons = new List<GridButtonWithAction>();
            this.buttonHandler = handler;
            for (int i = 0; i < ableGridActionButtonCount; i++)
            {
                GridButtonWithAction actionWithButton = new() { Button = new CPGridButton(new[] { "" }, new UIImage(), handler) };
                gridButtons.Add(actionWithButton);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CreateAndAddButton(CarScreenAction action)
        {
            CPGridButton button = new(new[] { action.Title }, UIImage.GetSystemImage(action.ImageSource), buttonHandler);

            // Enabled only if each requirement is met: file access needs the licence's
            // AccessFiles, and a real connection needs IsInRealEnvironment.
            button.Enabled =
                (!action.RequiredFileSystemContext || userInitiatedActionHandler.CurrentLicense.AccessFiles)
                && (!action.RequiredRealConnection || userInitiatedActionHandler.IsInRealEnvironment);

            gridButtons.Add(new GridButtonWithAction { Button = button, Action = action });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetButtonStatusOnConnectionChanged(bool isConnected)
        {
            foreach (GridButtonWithAction button in gridButtons.Where(c => c.Action != null))
            {
                // Example: an action that requires a real connection but no file access, with
                // isConnected false, gives (false || false) && true = disabled.
                bool enabled = (!button.Action.RequiredRealConnection || isConnected)
                    && (!button.Action.RequiredFileSystemContext || userInitiatedActionHandler.CurrentLicense.AccessFiles);
                button.Button.Enabled = enabled;
            }
        }

        /// <summary>
        /// Pairs a grid button with the action it triggers; the action is fixed at construction.
        /// </summary>
        private sealed class GridButtonWithAction : IGridAction
        {
            private CPGridButton button;

            internal CPGridButton Button
            {
                get => this.button;
                set => this.button = value;
            }
            public CarScreenAction Action { get; init; }
        }
    }

    /// <summary>
    /// Exposes only the action, so the outer class can read it without access to the private nested
    /// pairing type.
    /// </summary>
    internal interface IGridAction
    {
        CarScreenAction Action { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
