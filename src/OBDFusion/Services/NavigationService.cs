/*
 * Routes the app's page navigation through one service that hands out grouped navigators:
 * dashboard, vehicle editor, trouble codes, performance, logs, diagnostics, settings, customize,
 * help and view. Most navigation methods follow the same path. They resolve a view model from the
 * IServiceProvider, seed it with the caller's data, and push the matching MAUI page onto the
 * detail stack of the app's FlyoutPage. Many then await a TaskCompletionSourceHelper task before
 * reading results back out of the view model. Every nested navigator shares the outer instance's
 * Navigation property, and all but DiagnosticNavigation and HelpNavigation also share its service
 * provider. ActivePage is tracked only after Initialize has hooked the application's PageAppearing
 * event.
 */
#nullable enable

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.Core.Graphics;
using OCTech.Graphing;
using OCTech.Graphing.Controls;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.Core.ViewModels;
using OCTech.Mvvm.ViewModels.Diagnostics;
using OCTech.Mvvm.ViewModels.Enhanced;
using OCTech.Mvvm.ViewModels.Logs;
using OCTech.Mvvm.ViewModels.Logs.Graphing;
using OCTech.Mvvm.ViewModels.Monitors;
using OCTech.Mvvm.ViewModels.Performance;
using OCTech.Mvvm.ViewModels.Settings;
using OCTech.Mvvm.ViewModels.Setup;
using OCTech.OBD2.Enhanced;
using OCTech.OBD2.Exceptions;
using OCTech.OBD2.Meters;
using OCTech.OBD2.PluginModule;
using OCTech.OBD2.Services;
using OCTech.OBD2.Type;
using OCTech.OBD2.Units;
using OCTech.Utilities;
using OCTech.Utilities.Logging.Csv;
using OCTech.Utilities.Services;
using OCTech.Utilities.Settings;
using OCTech.Utilities.VehicleManagement;
using OCTech.Utilities.VehicleReporting;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Storage;
using AppInfoService = OCTech.Utilities.Settings.AppInfoService;
using Color = OCTech.Core.Graphics.Color;
using ICommunicationInterfaceFactory = OCTech.OBD2.Communications.ICommunicationInterfaceFactory;
using Preferences = OCTech.Utilities.Settings.Preferences;

namespace OBDFusion.Services;

/// <summary>
/// Navigation service for OBDFusion app. Provides typed navigation methods for all pages.
/// </summary>
sealed partial class NavigationService : INavigationService
{
    /// <summary>
    /// Container shared with the nested navigators. They resolve their view models and services
    /// from it, some at construction and most on each call.
    /// </summary>
    private readonly IServiceProvider serviceProvider;
    /// <summary>
    /// Backing fields for the lazily created navigators. Each stays null until its property is
    /// first read, and after that the same instance is returned on every read.
    /// </summary>
    private IDashboardNavigation? dashboardNavigation;
    private IVehicleEditorNavigation? vehicleEditorNavigation;
    private ITroubleCodeNavigation? troubleCodeNavigation;
    private ILogNavigation? logNavigation;
    private IDiagnosticNavigation? diagnosticNavigation;
    private ISettingsNavigation? settingsNavigation;
    private IViewNavigation? viewNavigation;

    /// <summary>
    /// NoInlining, repeated on almost every member here, stops the JIT from inlining the method, so
    /// each one keeps its own frame in stack traces.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public NavigationService(IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
        // These three navigators are built eagerly and exposed through get-only properties, unlike
        // the ??= cached ones. Performance and Customize only store the provider here and resolve
        // nothing until one of their methods runs.
        Performance = new PerformanceNavigation(this, serviceProvider);
        Customize = new CustomizeNavigation(this, serviceProvider);
        Help = new HelpNavigation(this);
    }

    /// <summary>
    /// Null until Initialize has run and the application has raised PageAppearing at least once.
    /// After that it holds the page that most recently appeared, which is tracked separately from
    /// the Navigation stack.
    /// </summary>
    public Page? ActivePage
    {
        get;
        private set;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Initialize(Application application)
    {
        // Each call adds another handler. A second call only repeats the same assignment, and the
        // shown code never removes the handler.
        application.PageAppearing += Instance_PageAppearing;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void Instance_PageAppearing(object sender, Page page)
    {
        // Runs on every PageAppearing raised by the application, so modal pages and detail pages
        // both overwrite the value.
        ActivePage = page;
    }

    /// <summary>
    /// Re-evaluated on every access rather than cached, so it always follows the FlyoutPage's
    /// current Detail. The cast throws InvalidCastException when MainPage is not a FlyoutPage. The
    /// null-forgiving operators turn a missing Application.Current or MainPage into a
    /// NullReferenceException at run time.
    /// </summary>
    INavigation Navigation => ((FlyoutPage)Application.Current!.MainPage!).Detail.Navigation;

    #region INavigationService Implementation

    /// <summary>
    /// ??= builds the navigator on first read. DashboardNavigation resolves seven required services
    /// in its field initializers, so a missing registration surfaces as an exception from this
    /// getter, not at startup.
    /// </summary>
    public IDashboardNavigation Dashboard { [MethodImpl(MethodImplOptions.NoInlining)] get => dashboardNavigation ??= new DashboardNavigation(this, serviceProvider); }
    public IVehicleEditorNavigation VehicleEditor { [MethodImpl(MethodImplOptions.NoInlining)] get => vehicleEditorNavigation ??= new VehicleEditorNavigation(this, serviceProvider); }
    public ITroubleCodeNavigation TroubleCode { [MethodImpl(MethodImplOptions.NoInlining)] get => troubleCodeNavigation ??= new TroubleCodeNavigation(this, serviceProvider); }
    /// <summary>
    /// Assigned once in the constructor and never replaced, so every reader gets the same
    /// PerformanceNavigation.
    /// </summary>
    public IPerformanceNavigation Performance { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public ILogNavigation Log { [MethodImpl(MethodImplOptions.NoInlining)] get => logNavigation ??= new LogNavigation(this, serviceProvider); }
    /// <summary>
    /// DiagnosticNavigation receives no provider, because its only method builds its view model
    /// directly.
    /// </summary>
    public IDiagnosticNavigation Diagnostic { [MethodImpl(MethodImplOptions.NoInlining)] get => diagnosticNavigation ??= new DiagnosticNavigation(this); }
    public ISettingsNavigation Settings { [MethodImpl(MethodImplOptions.NoInlining)] get => settingsNavigation ??= new SettingsNavigation(this, serviceProvider); }
    public ICustomizeNavigation Customize { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public IHelpNavigation Help { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    public IViewNavigation View { [MethodImpl(MethodImplOptions.NoInlining)] get => viewNavigation ??= new ViewNavigation(this, serviceProvider); }

    #endregion

    #region Dashboard Navigation

    /// <summary>
    /// Gauge configuration pages, gauge style designers, template loading, dashboard management and
    /// per-dashboard settings, all pushed onto the outer service's Navigation.
    /// </summary>
    sealed class DashboardNavigation(NavigationService navigationService, IServiceProvider serviceProvider) : IDashboardNavigation
    {
        readonly NavigationService navigationService = navigationService;
        readonly IServiceProvider serviceProvider = serviceProvider;
        /// <summary>
        /// GetRequiredService throws InvalidOperationException for an unregistered type. If any of
        /// these seven services is missing, constructing this navigator fails as a whole.
        /// </summary>
        readonly Preferences preferences = serviceProvider.GetRequiredService<Preferences>();
        readonly IDirectoryService directoryService = serviceProvider.GetRequiredService<IDirectoryService>();
        readonly IDialogService dialogService = serviceProvider.GetRequiredService<IDialogService>();
        readonly IErrorService errorService = serviceProvider.GetRequiredService<IErrorService>();
        readonly IUnitSystemProvider unitSystemProvider = serviceProvider.GetRequiredService<IUnitSystemProvider>();
        readonly IDashboardService dashboardService = serviceProvider.GetRequiredService<IDashboardService>();
        readonly IVehicleManagementService vehicleManagementService = serviceProvider.GetRequiredService<IVehicleManagementService>();

        #region Radial Gauge Configuration

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowRadialGaugeConfiguration(IRadialGaugeViewModel gaugeViewModel)
        {
            // Every gauge-configuration method uses the same shape: resolve the type-specific view
            // model, pass it the gauge's GaugeConfiguration, then push the page. This one returns
            // as soon as PushAsync completes.
            var viewModel = serviceProvider
                .GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Configuration.RadialGaugeConfigurationViewModel>();

            viewModel.SetGaugeConfiguration(gaugeViewModel.GaugeConfiguration);

            await navigationService.Navigation.PushAsync(
                new OBDFusion.Pages.Dashboards.Configuration.RadialGaugeConfigurationPage(viewModel)
                {
                    Title = AppResources.GaugeConfiguration,
                });
        }

        #endregion

        #region Digital Gauge Configuration

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowDigitalGaugeConfiguration(IDigitalGaugeViewModel gaugeViewModel)
        {
            // Same shape as the radial version, with the digital configuration view model and
            // page.
            var viewModel = serviceProvider
                    .GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Configuration.DigitalGaugeConfigurationViewModel>();

            viewModel.SetGaugeConfiguration(gaugeViewModel.GaugeConfiguration);

            await navigationService.Navigation.PushAsync(
                new OBDFusion.Pages.Dashboards.Configuration.DigitalGaugeConfigurationPage(viewModel)
                {
                    Title = AppResources.GaugeConfiguration,
                });
        }

        #endregion

        #region Graph Gauge Configuration

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowGraphGaugeConfiguration(IGraphGaugeViewModel gaugeViewModel)
        {
            var viewModel = serviceProvider
                    .GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Configuration.GraphGaugeConfigurationViewModel>();

            viewModel.SetGaugeConfiguration(gaugeViewModel.GaugeConfiguration);

            // Unlike its siblings, this one awaits
            // TaskCompletionSourceHelper.RunAwaiterOnPageAppearing with the navigation and the new
            // page instead of PushAsync. When it returns therefore depends on that helper's task,
            // not on the push alone.
            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new OBDFusion.Pages.Dashboards.Configuration.GraphGaugeConfigurationPage(viewModel)
                {
                    Title = AppResources.GaugeConfiguration,
                });
        }

        #endregion

        #region PushButton Gauge Configuration

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowPushButtonGaugeConfiguration(IPushButtonGaugeViewModel gaugeViewModel)
        {
            // Same resolve, configure and push sequence as the radial version, for push-button
            // gauges.
            var viewModel = serviceProvider
                    .GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Configuration.PushButtonGaugeConfigurationViewModel>();

            viewModel.SetGaugeConfiguration(gaugeViewModel.GaugeConfiguration);

            await navigationService.Navigation.PushAsync(
                new OBDFusion.Pages.Dashboards.Configuration.PushButtonGaugeConfigurationPage(viewModel)
                {
                    Title = AppResources.GaugeConfiguration,
                });
        }

        #endregion

        #region Arc Gauge Configuration

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowArcGaugeConfiguration(IArcGaugeViewModel gaugeViewModel)
        {
            // Same resolve, configure and push sequence, for arc gauges.
            var viewModel = serviceProvider
                    .GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Configuration.ArcGaugeConfigurationViewModel>();

            viewModel.SetGaugeConfiguration(gaugeViewModel.GaugeConfiguration);

            await navigationService.Navigation.PushAsync(
                new OBDFusion.Pages.Dashboards.Configuration.ArcGaugeConfigurationPage(viewModel)
                {
                    Title = AppResources.GaugeConfiguration,
                });
        }

        #endregion

        #region Map Gauge Configuration

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowMapGaugeConfiguration(IMapGaugeViewModel gaugeViewModel)
        {
            // Prefers the factory delegate held by GaugeRenderingProvider. ?.Invoke yields null
            // when no delegate is set, and ?? then falls back to MapProviderFactory.Create(). Only
            // when both give null does the check below throw.
            var mapProvider = OCTech.Dashboards.Bindable.Gauges.GaugeRenderingProvider.MapProviderFactory?.Invoke()
                ?? OCTech.Dashboards.Gauges.MapProviderFactory.Create();
            if (mapProvider is null)
            {
                // Thrown before any view model is resolved or page pushed, so the navigation stack
                // is left unchanged.
                throw new Exception("Map Provider is not available");
            }

            var viewModel = serviceProvider
                    .GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Configuration.MapGaugeConfigurationViewModel>();

            viewModel.SetMapProvider(mapProvider);
            viewModel.SetGaugeConfiguration(gaugeViewModel.GaugeConfiguration);

            await navigationService.Navigation.PushAsync(
                new OBDFusion.Pages.Dashboards.Configuration.MapGaugeConfigurationPage(viewModel)
                {
                    Title = AppResources.GaugeConfiguration,
                });
        }

        #endregion

        #region Clock Gauge Configuration

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowClockGaugeConfiguration(IClockGaugeViewModel clockGaugeViewModel)
        {
            // Same resolve, configure and push sequence as the other gauge types, for clock
            // gauges.
            var clockViewModel = serviceProvider
                    .GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Configuration.ClockGaugeConfigurationViewModel>();

            clockViewModel.SetGaugeConfiguration(clockGaugeViewModel.GaugeConfiguration);

            await navigationService.Navigation.PushAsync(
                new OBDFusion.Pages.Dashboards.Configuration.ClockGaugeConfigurationPage(clockViewModel)
                {
                    Title = AppResources.GaugeConfiguration,
                });
        }

        #endregion

        #region Dashboard Management

        /// <summary>
        /// Shows the dashboard management page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> ShowDashboardManagement()
        {
            // With no active vehicle the method returns false without resolving or showing
            // anything. Otherwise the management view model is given that vehicle before its page
            // is built.
            var activeVehicle = vehicleManagementService.ActiveVehicle;
            if (activeVehicle is null)
                return false;

            var dashboardManagementViewModel = serviceProvider
                .GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Management.DashboardManagementViewModel>();

            dashboardManagementViewModel.SetVehicle(activeVehicle);

            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.Dashboards.Management.DashboardManagementPage(dashboardManagementViewModel)
                {
                    Title = AppResources.DisplaysTitle,
                });

            // PersistAsync runs only after the helper task completes, and any exception it throws
            // goes to the caller. When it succeeds, true is returned regardless of what was done
            // on the page.
            await dashboardService.PersistAsync();
            return true;
        }

        /// <summary>
        /// Shows a single dashboard (display) page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowSingleDashboard(OCTech.Dashboards.SingleDashboardPage dashboardPage, OCTech.Dashboards.DashboardItem dashboardItem)
        {
            // The shown page wraps the given dashboard page together with a freshly resolved
            // IItemDetailsViewModel. Its title comes from the dashboard item's Name rather than a
            // resource string.
            await navigationService.Navigation.PushAsync(
                new Pages.Dashboards.SingleDashboardPage(
                    dashboardPage,
                    serviceProvider.GetRequiredService<IItemDetailsViewModel>())
                {
                    Title = dashboardItem.Name,
                });
        }

        /// <summary>
        /// Shows the copy and link dashboards configuration page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> ShowCopyAndLinkDashboards(Vehicle activeVehicle)
        {
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Management.CopyAndLinkDashboardsViewModel>();
            // Configure receives the vehicle before the page is constructed, so the page is built
            // on an already configured view model.
            viewModel.Configure(activeVehicle);

            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.Dashboards.Management.CopyAndLinkDashboardsPage(viewModel)
                {
                    Title = AppResources.CopyLink,
                });
            // Always true once the helper task completes. An exception from Configure or the
            // helper propagates instead of producing false.
            return true;
        }

        /// <summary>
        /// Shows the select new display type page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowSelectNewDisplayType(OCTech.Dashboards.AddNewDisplayState addNewDisplayState)
        {
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.SelectNewDisplayTypeViewModel>();
            viewModel.Configure(addNewDisplayState);
            // Presented modally through PushModalAsync. The method returns when the modal push
            // completes, with no result read back.
            await navigationService.Navigation.PushModalAsync(new Pages.Dashboards.SelectNewDisplayTypePage(viewModel));
        }

        #endregion

        #region Designer Pages

        /// <summary>
        /// Shows the radial gauge designer page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle?> ShowRadialGaugeDesigner(OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle dashboardGaugeStyle)
        {
            // Each designer method follows this pattern: resolve the designer view model, load the
            // style into it, push the page, and return a style only when the close was accepted.
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Style.RadialGaugeDesignerViewModel>();
            // CopyFrom loads the caller's style into the view model's own DashboardGaugeStyle, and
            // that instance is what the page is built on. The argument itself is never reassigned
            // here.
            viewModel.DashboardGaugeStyle.CopyFrom(dashboardGaugeStyle);

            OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle? result = null;
            // The pushing task goes to RunAwaiterOnClosedEvent together with a default
            // ClosedEventArgs(false) and a callback. result is set only when the args passed to
            // the callback have DialogResult true.
            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Dashboards.Style.RadialGaugeDesignerPage(viewModel)
                {
                    Title = AppResources.GaugeDesigner,
                }),
                new OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs(false),
                e => { if (e.DialogResult) result = viewModel.DashboardGaugeStyle; });

            // Null means no accepted close. When non-null it is the view model's
            // DashboardGaugeStyle instance itself, not a new copy, so the caller shares that
            // object with the view model.
            return result;
        }

        /// <summary>
        /// Shows the digital gauge designer page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle?> ShowDigitalGaugeDesigner(OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle dashboardGaugeStyle)
        {
            // Same load, push and accept sequence as ShowRadialGaugeDesigner. Only the view model
            // and page types differ.
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Style.DigitalGaugeDesignerViewModel>();
            viewModel.DashboardGaugeStyle.CopyFrom(dashboardGaugeStyle);

            OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle? result = null;
            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Dashboards.Style.DigitalGaugeDesignerPage(viewModel)
                {
                    Title = AppResources.GaugeDesigner,
                }),
                new OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs(false),
                e => { if (e.DialogResult) result = viewModel.DashboardGaugeStyle; });

            // Null unless the callback saw DialogResult true.
            return result;
        }

        /// <summary>
        /// Shows the push button gauge designer page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle?> ShowPushButtonGaugeDesigner(OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle dashboardGaugeStyle)
        {
            // Same designer pattern, using the push-button designer view model and page.
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Style.PushButtonGaugeDesignerViewModel>();
            viewModel.DashboardGaugeStyle.CopyFrom(dashboardGaugeStyle);

            OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle? result = null;
            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Dashboards.Style.PushButtonGaugeDesignerPage(viewModel)
                {
                    Title = AppResources.GaugeDesigner,
                }),
                new OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs(false),
                e => { if (e.DialogResult) result = viewModel.DashboardGaugeStyle; });

            return result;
        }

        /// <summary>
        /// Shows the graph gauge designer page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle?> ShowGraphGaugeDesigner(OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle dashboardGaugeStyle)
        {
            // Same designer pattern, using the graph designer view model and page.
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Style.GraphGaugeDesignerViewModel>();
            viewModel.DashboardGaugeStyle.CopyFrom(dashboardGaugeStyle);

            OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle? result = null;
            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Dashboards.Style.GraphGaugeDesignerPage(viewModel)
                {
                    Title = AppResources.GaugeDesigner,
                }),
                new OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs(false),
                e => { if (e.DialogResult) result = viewModel.DashboardGaugeStyle; });

            return result;
        }

        /// <summary>
        /// Shows the compass gauge designer page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle?> ShowCompassGaugeDesigner(OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle dashboardGaugeStyle)
        {
            // Same designer pattern, using the compass designer view model and page.
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Style.CompassGaugeDesignerViewModel>();
            viewModel.DashboardGaugeStyle.CopyFrom(dashboardGaugeStyle);

            OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle? result = null;
            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Dashboards.Style.CompassGaugeDesignerPage(viewModel)
                {
                    Title = AppResources.GaugeDesigner,
                }),
                new OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs(false),
                e => { if (e.DialogResult) result = viewModel.DashboardGaugeStyle; });

            return result;
        }

        /// <summary>
        /// Shows the arc gauge designer page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle?> ShowArcGaugeDesigner(OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle dashboardGaugeStyle)
        {
            // Same designer pattern, using the arc designer view model and page.
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Style.ArcGaugeDesignerViewModel>();
            viewModel.DashboardGaugeStyle.CopyFrom(dashboardGaugeStyle);

            OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle? result = null;
            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Dashboards.Style.ArcGaugeDesignerPage(viewModel)
                {
                    Title = AppResources.GaugeDesigner,
                }),
                new OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs(false),
                e => { if (e.DialogResult) result = viewModel.DashboardGaugeStyle; });

            return result;
        }

        /// <summary>
        /// Shows the map gauge designer page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle?> ShowMapGaugeDesigner(OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle dashboardGaugeStyle)
        {
            // Same designer pattern, using the map designer view model and page. No map provider
            // is resolved here, unlike ShowMapGaugeConfiguration.
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Style.MapGaugeDesignerViewModel>();
            viewModel.DashboardGaugeStyle.CopyFrom(dashboardGaugeStyle);

            OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle? result = null;
            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Dashboards.Style.MapGaugeDesignerPage(viewModel)
                {
                    Title = AppResources.GaugeDesigner,
                }),
                new OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs(false),
                e => { if (e.DialogResult) result = viewModel.DashboardGaugeStyle; });

            return result;
        }

        /// <summary>
        /// Shows the clock gauge designer page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle?> ShowClockGaugeDesigner(OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle dashboardGaugeStyle)
        {
            // Same designer pattern, using the clock designer view model and page.
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Style.ClockGaugeDesignerViewModel>();
            viewModel.DashboardGaugeStyle.CopyFrom(dashboardGaugeStyle);

            OCTech.Dashboards.Bindable.Gauges.DashboardGaugeStyle? result = null;
            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Dashboards.Style.ClockGaugeDesignerPage(viewModel)
                {
                    Title = AppResources.GaugeDesigner,
                }),
                new OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs(false),
                e => { if (e.DialogResult) result = viewModel.DashboardGaugeStyle; });

            return result;
        }

        /// <summary>
        /// Shows the load template page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<OCTech.AppCore.Primitives.DashboardGaugeStyleRow?> ShowLoadTemplate(List<OCTech.AppCore.Primitives.DashboardGaugeStyleRowGroup> templates)
        {
            // The ObservableCollection constructor copies the list's elements into a new
            // collection. Items added to or removed from the caller's list afterwards are not seen
            // by the view model.
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.Style.LoadTemplateViewModel>();
            viewModel.Templates = new System.Collections.ObjectModel.ObservableCollection<OCTech.AppCore.Primitives.DashboardGaugeStyleRowGroup>(templates);

            OCTech.AppCore.Primitives.DashboardGaugeStyleRow? result = null;
            // Calls the RunAwaiterOnPageAppearing overload that takes the view model, the pushing
            // task, a default ClosedEventArgs(false) and a callback. The chosen row is captured
            // only when DialogResult is true, so any other close returns null.
            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing<OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Dashboards.Style.LoadTemplatePage(viewModel)
                {
                    Title = AppResources.LoadTemplate,
                }),
                new OCTech.Mvvm.ViewModels.Dashboards.ClosedEventArgs(false),
                e => { if (e.DialogResult) result = viewModel.SelectedDashboardGaugeStyleRow; });

            return result;
        }

        /// <summary>
        /// Shows the dashboard settings page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<Color?> ShowDashboardSettings(OCTech.Dashboards.SingleDashboardPage dashboardPage)
        {
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dashboards.DashboardSettingsViewModel>();
            // The page starts from the dashboard's current background color.
            viewModel.ColorPageBackground = dashboardPage.PageBackgroundColor;

            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.Dashboards.DashboardSettingsPage(viewModel)
                {
                    Title = AppResources.DisplaySettings,
                });

            // Read only after the helper task completes. A non-null color is written back to
            // dashboardPage before being returned, so the caller receives a page that is already
            // updated. If ColorPageBackground is null, the page is left unchanged and null is
            // returned.
            Color? result = viewModel.ColorPageBackground;

            if (result is not null)
                dashboardPage.PageBackgroundColor = result.Value;

            return result;
        }

        #endregion
    }

    #endregion

    #region VehicleEditor Navigation

    /// <summary>
    /// Vehicle editor, autodetection viewers and manual vehicle entry. Each page's view model is
    /// looked up on every call instead of being held in a field.
    /// </summary>
    sealed class VehicleEditorNavigation(NavigationService navigationService, IServiceProvider serviceProvider) : IVehicleEditorNavigation
    {
        readonly NavigationService navigationService = navigationService;
        readonly IServiceProvider serviceProvider = serviceProvider;

        /// <summary>
        /// Displays the vehicle editor page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowVehicleEditor()
        {
            // GetService returns null for an unregistered type, and the null-forgiving operator
            // only silences the warning. A missing registration therefore reaches the page
            // constructor as null. The other GetService calls in this file behave the same way.
            var viewModel = serviceProvider.GetService<VehicleEditorViewModel>()!;
            await navigationService.Navigation.PushAsync(
                new Pages.Settings.VehicleEditorPage(viewModel)
                {
                    Title = AppResources.VehicleEditor,
                });
        }

        /// <summary>
        /// Shows the autodetection network viewer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowNetworkViewer(Vehicle vehicle, EnhancedDiagnostic diagnostic)
        {
            var viewModel = serviceProvider.GetService<EnhancedNetworkViewerViewModel>()!;
            // The supported-PID report is cleared before any navigation, so it stays cleared even
            // if pushing the page then fails.
            vehicle.VehicleReport.ClearSupportedPidsReport();

            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.Common.EnhancedNetworkViewerPage(viewModel));
            // Runs only after the helper task completes normally. If the helper throws,
            // OnDisconnect is skipped.
            diagnostic.AdapterCommunication.OnDisconnect();
        }

        /// <summary>
        /// Shows the autodetection feature viewer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowFeatureViewer(Vehicle vehicle, EnhancedDiagnostic diagnostic)
        {
            // Same sequence as ShowNetworkViewer, except the vehicle's report is not cleared.
            var viewModel = serviceProvider.GetService<EnhancedFeatureViewerViewModel>()!;

            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.Common.EnhancedFeatureViewerPage(viewModel));
            diagnostic.AdapterCommunication.OnDisconnect();
        }

        /// <summary>
        /// Shows the manually add vehicle page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<ManuallyAddVehicleResult> ShowManuallyAddVehicle()
        {
            // The eight PidRange entries below step through 01 to FF in blocks of 0x20, from
            // Pids_01_20 up to Pids_E1_FF.
            var viewModel = serviceProvider.GetService<ManuallyAddVehicleViewModel>()!;
            // define pids that we should test for as supported
            var supportedSaePids = new List<EcuSupportedItemsViewModel>
            {
                new EcuSupportedItemsViewModel(PidRange.Pids_01_20),
                new EcuSupportedItemsViewModel(PidRange.Pids_21_40),
                new EcuSupportedItemsViewModel(PidRange.Pids_41_60),
                new EcuSupportedItemsViewModel(PidRange.Pids_61_80),
                new EcuSupportedItemsViewModel(PidRange.Pids_81_A0),
                new EcuSupportedItemsViewModel(PidRange.Pids_A1_C0),
                new EcuSupportedItemsViewModel(PidRange.Pids_C1_E0),
                new EcuSupportedItemsViewModel(PidRange.Pids_E1_FF)
            };

            // The same list instance goes to the view model here and to SaveVehicle in the handler
            // below, so both calls see the same item objects.
            viewModel.SetSupportedSaePids(supportedSaePids);
            // Starts as not saved. This object is both captured by the SaveClicked handler and
            // returned, so WasSaved stays false if Save is never clicked.
            var addVehicleResult = new ManuallyAddVehicleResult(false);
            // The async handler awaits SaveVehicle, stores its bool, then pops the top page
            // whether or not the save succeeded. For example, SaveVehicle returning false still
            // closes the page, with WasSaved false. A new handler is attached on every call.
            viewModel.SaveClicked += async (sender, e) =>
            {
                var saveResult = await viewModel.SaveVehicle(supportedSaePids);
                addVehicleResult.WasSaved = saveResult;
                await navigationService.Navigation.PopAsync();
            };

            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.VehicleEditor.ManuallyAddVehiclePage(viewModel));
            // Returned once the helper task completes. If the handler's save is still running
            // then, WasSaved is updated later on this same object.
            return addVehicleResult;
        }
    }

    #endregion

    #region TroubleCode Navigation

    sealed class TroubleCodeNavigation(NavigationService navigationService, IServiceProvider serviceProvider) : ITroubleCodeNavigation
    {
        readonly NavigationService navigationService = navigationService;
        readonly IServiceProvider serviceProvider = serviceProvider;

        /// <summary>
        /// Displays the trouble codes viewer page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowTroubleCodesViewer()
        {
            // QuickEnsureInitialised runs before the page is constructed, so the page receives a
            // view model that has already been through that step.
            var viewModel = serviceProvider.GetService<TroubleCodesViewerViewModel>()!;
            viewModel.QuickEnsureInitialised();
            await navigationService.Navigation.PushAsync(
                new Pages.Diagnostics.TroubleCodesPage(viewModel)
                {
                    Title = AppResources.TroubleCodes,
                });
        }

        /// <summary>
        /// Shows detailed information for a trouble code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowTroubleCodeDetails(TroubleCodeModel troubleCode)
        {
            // Resolved outside the try so the catch block can use it. A failure to resolve it is
            // therefore not caught here.
            var errorService = serviceProvider.GetRequiredService<IErrorService>();
            try
            {
                // The code is upper-cased for the saved-code lookup, so "p0420" is queried as
                // "P0420". The page title below uses FullCode as given.
                var viewModel = new NameDetailsCollectionViewModel(
                    errorService,
                    await OCTech.Utilities.SavedCodes.SavedTroubleCodes.GetEnthusiastSelfHelpDashboardItems(troubleCode.FullCode.ToUpper(), Constants.GetAssignedTo(), false),
                    AppResources.TroubleCode);

                await navigationService.Navigation.PushAsync(
                    new Pages.Common.NameDetailsCollectionViewPage(viewModel)
                    {
                        Title = troubleCode.FullCode,
                    });
            }
            catch (Exception ex)
            {
                // Any failure in the lookup, view model construction or push is reported through
                // IErrorService and not rethrown. Callers see a completed task either way.
                await errorService.HandleErrorAsync(ex);
            }
        }
    }

    #endregion

    #region Performance Navigation

    /// <summary>
    /// Created eagerly by the outer constructor. Its single method shows quarter-mile timing
    /// details.
    /// </summary>
    sealed class PerformanceNavigation(NavigationService navigationService, IServiceProvider serviceProvider) : IPerformanceNavigation
    {
        readonly NavigationService navigationService = navigationService;
        readonly IServiceProvider serviceProvider = serviceProvider;

        /// <summary>
        /// Displays the quarter mile timing details page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowQuarterMileDetails()
        {
            var viewModel = serviceProvider.GetService<QuarterMileDetailsViewModel>()!;

            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.Performance.QuarterMileDetailsPage(viewModel));

            // FlushUnsavedChanges runs only after the helper task completes normally. An exception
            // from the helper skips it.
            viewModel.FlushUnsavedChanges();
        }
    }

    #endregion

    #region Log Navigation

    /// <summary>
    /// Log file detail pages and graph configuration. Several methods hand off to ShowGraphsOf to
    /// switch to the graphs tab of an open logs page.
    /// </summary>
    sealed class LogNavigation(NavigationService navigationService, IServiceProvider serviceProvider) : ILogNavigation
    {
        readonly NavigationService navigationService = navigationService;
        readonly IServiceProvider serviceProvider = serviceProvider;

        /// <summary>
        /// Displays the log file details page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> ShowLogFileDetails(CSVLogDisplayItem csvLogDisplayItem)
        {
            var viewModel = serviceProvider.GetService<LogFileDetailsViewModel>()!;
            var mainThreadService = serviceProvider.GetRequiredService<IMainThreadService>();
            var errorService = serviceProvider.GetRequiredService<IErrorService>();
            // The log file is set before the page is built, and the page title comes from the same
            // display item.
            viewModel.SetLogFile(csvLogDisplayItem);

            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.Logs.LogFileDetailsPage(viewModel)
                {
                    Title = csvLogDisplayItem.Name,
                });

            // DidFileChange is read after the helper task completes. When it is true, the graphs
            // view is pointed at the file and true is returned. Going through
            // navigationService.Log reaches this same cached navigator, because LogNavigation is
            // only created by that getter.
            if (viewModel.DidFileChange)
            {
                await navigationService.Log.ShowSelectCSVChartToEdit(csvLogDisplayItem);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Displays the data log file details page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> ShowDataLogFileDetails(OCTech.Utilities.Logging.Data.DataLogFileMetadata dataLogFileMetadata)
        {
            var viewModel = serviceProvider.GetService<DataLogFileDetailsViewModel>()!;
            var mainThreadService = serviceProvider.GetRequiredService<IMainThreadService>();
            var errorService = serviceProvider.GetRequiredService<IErrorService>();
            // Set before the page is built. The title below reads the name back from the view
            // model rather than from the argument.
            viewModel.SetLogFile(dataLogFileMetadata);

            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.Logs.DataLogFileDetailsPage(viewModel)
                {
                    Title = viewModel.DataLogFileMetadata.Name,
                });

            if (viewModel.DidFileChange)
            {
                OCTech.Utilities.Logging.Data.DataLogFileMetadata newDataLogFileMetadata;
                try
                {
                    // Builds new metadata from the file's FullPath instead of reusing the view
                    // model's object, so the graphs view gets a freshly constructed instance.
                    newDataLogFileMetadata = new OCTech.Utilities.Logging.Data.DataLogFileMetadata(viewModel.DataLogFileMetadata.LogFileMetadata.FullPath, errorService, mainThreadService);
                }
                catch (Exception ex)
                {
                    // A constructor failure is reported through the error service on the main
                    // thread, and false signals that no switch to the graphs view happened.
                    await mainThreadService.BeginInvokeOnMainThreadAsync(async () => { await errorService.HandleErrorAsync(ex); });
                    return false;
                }
                await navigationService.Log.ShowSelectDataLogFileToEdit(newDataLogFileMetadata);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the graphs of a CSV log file.
        /// </summary>
        public Task ShowSelectCSVChartToEdit(CSVLogDisplayItem csvLogDisplayItem) => ShowGraphsOf(csvLogDisplayItem.Name);

        /// <summary>
        /// Shows the graphs of a data log file.
        /// </summary>
        public Task ShowSelectDataLogFileToEdit(OCTech.Utilities.Logging.Data.DataLogFileMetadata dataLogFileMetadata) => ShowGraphsOf(dataLogFileMetadata.Name);

        /// <summary>
        /// Runs synchronously and returns a completed task. It first selects the file by name in
        /// GraphsViewModel, then looks for the LogsPage nearest the top of the stack. With no
        /// LogsPage on the stack, only the selection is made. First() throws
        /// InvalidOperationException if that LogsPage has no GraphsPage child.
        /// </summary>
        Task ShowGraphsOf(string name)
        {
            serviceProvider.GetRequiredService<GraphsViewModel>().SelectLogFile(name);
            if (navigationService.Navigation.NavigationStack.OfType<Pages.Logs.LogsPage>().LastOrDefault() is { } logsPage)
            {
                logsPage.CurrentPage = logsPage.Children.OfType<Pages.Logs.GraphsPage>().First();
            }

            return Task.CompletedTask;
        }

        #region Graphing

        /// <summary>
        /// Displays the graph configuration page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> ShowGraphConfiguration(GraphConfiguration graphConfiguration, int graphNumber)
        {
            var viewModel = serviceProvider.GetService<EditGraphViewModel>()!;

            // Loads the caller's configuration into the view model's own GraphConfiguration. The
            // page edits that copy.
            viewModel.GraphConfiguration.CopyFrom(graphConfiguration);

            // The title depends on graphNumber: 1 gives ConfigureTitle, and any other value, such
            // as 2 or 0, gives ConfigureGraphTitle.
            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.Logs.EditGraphPage(viewModel)
                {
                    Title = graphNumber == 1 ? AppResources.ConfigureTitle : AppResources.ConfigureGraphTitle,
                });

            // Copies back unconditionally. The caller's configuration receives the page's state
            // even when GraphConfigurationSubmited is false, so callers should check the return
            // value before relying on the change.
            graphConfiguration.CopyFrom(viewModel.GraphConfiguration);

            return viewModel.GraphConfigurationSubmited;
        }

        /// <summary>
        /// Displays the edit graph page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> ShowEditGraph(GraphConfiguration graphConfiguration, GraphSettings graphSettings)
        {
            // Both objects are copied into the view model only. Nothing is copied back to the
            // caller's graphConfiguration or graphSettings.
            var viewModel = serviceProvider.GetService<GraphConfigurationViewModel>()!;

            viewModel.GraphConfiguration.CopyFrom(graphConfiguration);
            viewModel.GraphSettings.CopyFrom(graphSettings);

            // Returns the bool produced by RunAwaiterOnClosedEvent for this view model and pushing
            // task.
            return await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Logs.GraphConfigurationPage(viewModel)
                {
                    Title = AppResources.EditGraphTitle,
                }));
        }

        #endregion
    }

    #endregion

    #region Diagnostic Navigation

    sealed class DiagnosticNavigation(NavigationService navigationService) : IDiagnosticNavigation
    {
        readonly NavigationService navigationService = navigationService;

        /// <summary>
        /// Displays the monitor test results page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowMonitorTestResults(UnitTest item)
        {
            var title = item.Description;
            // Replace is case-sensitive and removes every occurrence. For example, "Test results
            // of circuit Bank 1" becomes "Bank 1", and a description without that text is
            // unchanged.
            title = title.Replace("Test results of circuit ", "");

            // Built directly with Meter set rather than resolved from the container. This is why
            // DiagnosticNavigation needs no service provider.
            var viewModel = new TestResultsViewModel { Meter = item };
            // The stripped title is passed both to the page constructor and to its Title property.
            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.ClosedEventArgs>(
                viewModel,
                navigationService.Navigation.PushAsync(
                    new OBDFusion.Pages.Monitors.TestResultsPage(
                        viewModel, title)
                    {
                        Title = title,
                    }));
        }
    }

    #endregion

    #region Settings Navigation

    sealed class SettingsNavigation(NavigationService navigationService, IServiceProvider serviceProvider) : ISettingsNavigation
    {
        readonly NavigationService navigationService = navigationService;
        readonly IServiceProvider serviceProvider = serviceProvider;
        /// <summary>
        /// Resolved once when this navigator is created, as a result of the Settings getter's first
        /// read.
        /// </summary>
        readonly IErrorService errorService = serviceProvider.GetRequiredService<IErrorService>();

        /// <summary>
        /// Displays the car screen configuration page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowCarScreenConfiguration(OCTech.AppCore.CarScreen.CarScreenLoggableItemConfiguration configuration)
        {
            var viewModel = serviceProvider.GetRequiredService<OBDFusion.Pages.Settings.CarScreen.CarScreenConfigurationViewModel>();
            // Configure is applied before the page is built, so the page starts from the supplied
            // configuration.
            viewModel.Configure(configuration);

            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.Settings.CarScreen.CarScreenConfigurationPage(viewModel)
                {
                    Title = AppResources.CarScreenDisplayTitle,
                });
        }

        /// <summary>
        /// Displays the extras category page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowExtrasCategory(OCTech.Utilities.Settings.ExtrasCategory category)
        {
            var categoryViewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Settings.Extras.ExtrasCategoryViewModel>();
            // The category is set before the page exists, and the page title comes from the
            // category's Caption.
            categoryViewModel.SetExtrasCategory(category);

            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.Settings.Extras.ExtrasCategoryPage(categoryViewModel)
                {
                    Title = category.Caption,
                });
        }

        /// <summary>
        /// Displays the extras product page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowExtrasProduct(OCTech.Utilities.Settings.ExtrasCategory category, OCTech.Utilities.Settings.ExtrasProduct product)
        {
            var extrasProductViewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Settings.Extras.ExtrasProductViewModel>();
            // Only the product is passed to the view model. The category argument is not used by
            // this method.
            extrasProductViewModel.SetExtrasProduct(product);

            await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                new Pages.Settings.Extras.ExtrasProductPage(extrasProductViewModel)
                {
                    Title = product.Name,
                });
        }

        /// <summary>
        /// Displays the user defined PID editor page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<OCTech.OBD2.Parameters.AdvancedUserPID?> ShowUserDefinedPidEditor(UserDefinedPidEditorViewModel viewModel)
        {
            // The page is pushed and awaited first. Only then is RunAwaiterOnPopped called with
            // the view model, the navigation and true.
            await navigationService.Navigation.PushAsync(new Pages.Settings.UserDefinedPidEditorPage(viewModel));

            bool wroteSettings = await TaskCompletionSourceHelper.RunAwaiterOnPopped<bool>(
                viewModel, navigationService.Navigation, true);

            // True returns the view model's AdvancedUserPID, and false returns null.
            return wroteSettings ? viewModel.AdvancedUserPID : null;
        }
    }

    #endregion

    #region Customize Navigation

    sealed class CustomizeNavigation(NavigationService navigationService, IServiceProvider serviceProvider) : ICustomizeNavigation
    {
        readonly NavigationService navigationService = navigationService;
        readonly IServiceProvider serviceProvider = serviceProvider;

        /// <summary>
        /// Displays the customize history page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowCustomizeHistory()
        {
            // Pushed directly. The method returns when the push completes, with no result read
            // back.
            var viewModel = serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Customize.CustomizeHistoryViewModel>();
            await navigationService.Navigation.PushAsync(new Pages.Customize.CustomizeHistoryPage(viewModel));
        }
    }

    #endregion

    #region Help Navigation

    sealed class HelpNavigation(NavigationService navigationService) : IHelpNavigation
    {
        /// <summary>
        /// Stores only the outer service and defines no navigation methods of its own.
        /// </summary>
        readonly NavigationService navigationService = navigationService;
    }

    #endregion

    #region View Navigation

    sealed class ViewNavigation(NavigationService navigationService, IServiceProvider serviceProvider) : IViewNavigation
    {
        readonly NavigationService navigationService = navigationService;
        readonly IServiceProvider serviceProvider = serviceProvider;

        #region Setup Assistant

        /// <summary>
        /// Shows the setup assistant pages (units + adapter selection).
        /// </summary>
        /// <param name="fullSetup">When true, always shows both units and adapter pages. When false, shows the active one first.</param>
        /// <returns>True if completed successfully, false if aborted.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> ShowSetupAssistant(bool fullSetup)
        {
            var preferences = serviceProvider.GetRequiredService<Preferences>();
            var errorService = serviceProvider.GetRequiredService<IErrorService>();

            // unitsFirst is true when fullSetup is true or AppInformationCache reports
            // UnitSystemDefaultValue. It decides whether the units page is shown at all.
            bool unitsFirst = fullSetup || AppInformationCache.Instance.UnitSystemDefaultValue;

            if (unitsFirst)
            {
                var unitsViewModel = serviceProvider.GetRequiredService<SetupAssistantUnitsViewModel>();
                // The pushing task is not awaited here. It is passed to RunAwaiterOnClosedEvent,
                // and that call's bool result picks the branch below.
                var unitsPageReady = TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                    new Pages.Setup.SetupAssistantUnitsPage(unitsViewModel)
                    {
                        Title = AppResources.SetupAssistantTitle,
                    });

                bool unitsCompletedSuccessfully = await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.ClosedEventArgs>(unitsViewModel, unitsPageReady);

                // Saving happens only in full setup with OK pressed. It runs before the success
                // check, so the unit system can be saved even when the units step did not complete
                // successfully.
                if (fullSetup && unitsViewModel.StatusOkPressed)
                {
                    AppInformationCache.Instance.UpdateUnitSystem();
                    AppInformationCache.Instance.SaveToPreferences(preferences);
                }

                // In a full setup an unsuccessful units step returns false, which is the only path
                // to false. In a partial run the adapter page is still shown and true is returned.
                if (!unitsCompletedSuccessfully)
                {
                    if (fullSetup)
                        return false;

                    // Show adapter page regardless of status when prompted by main menu
                    var promptAdapterViewModel = serviceProvider.GetRequiredService<SetupAssistantAdapterSelectionViewModel>();
                    await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                        new Pages.Setup.SetupAssistantAdapterSelectionPage(promptAdapterViewModel)
                        {
                            Title = AppResources.SetupAssistantTitle,
                        });
                    return true;
                }
            }

            // Cases: with fullSetup true, the adapter page follows a successful units step. With
            // fullSetup false and UnitSystemDefaultValue false, only the adapter page is shown.
            // With fullSetup false and UnitSystemDefaultValue true after a successful units step,
            // nothing more is shown and true is returned.
            if (fullSetup || !unitsFirst)
            {
                var adapterViewModel = serviceProvider.GetRequiredService<SetupAssistantAdapterSelectionViewModel>();
                await TaskCompletionSourceHelper.RunAwaiterOnPageAppearing(navigationService.Navigation,
                    new Pages.Setup.SetupAssistantAdapterSelectionPage(adapterViewModel)
                    {
                        Title = AppResources.SetupAssistantTitle,
                    });
            }

            return true;
        }

        #endregion

        #region Web View

        /// <summary>
        /// Shows an HTML file in a web view page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowWebView(string htmlFilePath, bool displayModally)
        {
            // The using declarations dispose the reader and stream when the method ends. A failure
            // to open or read the package file propagates before any page is pushed.
            using var stream = await FileSystem.OpenAppPackageFileAsync(htmlFilePath);
            using var reader = new System.IO.StreamReader(stream);
            var html = await reader.ReadToEndAsync();

            var displayOptions = new HtmlWebViewDisplayOptions { IsModal = displayModally };

            // Only IsModal is set, so this path never waits for a close, injects a script or uses
            // a custom page.
            await ShowWebView(html, displayOptions);
        }

        /// <summary>
        /// Shows HTML content in a web view page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowWebView(string html, HtmlWebViewDisplayOptions? displayOptions = null)
        {
            // Rejects asking this method to wait while also supplying a completion source, before
            // anything is resolved or pushed.
            if (displayOptions is not null && displayOptions.WaitForClosedEvent && displayOptions.WaitForCloseCompletionSource is not null)
            {
                throw new NotSupportedException("Cannot have both WaitForClosedEvent and WaitForCloseCompletionSource set to true in HtmlWebViewDisplayOptions");
            }

            var errorService = serviceProvider.GetRequiredService<IErrorService>();
            OCTech.AppCore.Primitives.ClosedCompletionSource? waitForCloseCompletionSource = displayOptions?.WaitForCloseCompletionSource;

            // Given the guard above, this creates a source whenever waiting is requested. A
            // caller-supplied source with WaitForClosedEvent false still reaches the page, but it
            // is not awaited here.
            if (displayOptions?.WaitForClosedEvent == true && waitForCloseCompletionSource is null)
            {
                waitForCloseCompletionSource = new OCTech.AppCore.Primitives.ClosedCompletionSource();
            }

            // WebViewPage is always constructed, even when a CustomPage replaces it for the push.
            var webView = new Pages.Common.WebViewPage(html, errorService, waitForCloseCompletionSource);

            var page = displayOptions?.CustomPage ?? webView;
            // A null, empty or whitespace title is replaced by AppResources.OCTech, on whichever
            // page is about to be pushed.
            if (string.IsNullOrWhiteSpace(page.Title))
            {
                page.Title = AppResources.OCTech;
            }
            // Applied to the constructed WebViewPage, not to a CustomPage. Null options leave it
            // false.
            webView.InjectEnkoTapScript = displayOptions?.InjectEnkoTapScript ?? false;

            if (displayOptions?.IsModal == true)
            {
                await navigationService.Navigation.PushModalAsync(page);
                // Called on the WebViewPage after the modal push completes, even when a CustomPage
                // was the page pushed.
                webView.OnModalAppearing();
            }
            else
            {
                await navigationService.Navigation.PushAsync(page);
            }

            // The null-forgiving operator holds because waiting always leads to a source being
            // created above. With null options the page is pushed non-modally and the method
            // returns without waiting.
            if (displayOptions?.WaitForClosedEvent == true)
                await waitForCloseCompletionSource!.Task;
        }

        /// <summary>
        /// Displays a name details collection page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowNameDetailsCollection(NameDetailsCollectionViewModel viewModel, string? title = null)
        {
            // The title falls back to HelpTopics only when null. An empty string is used as given.
            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Common.NameDetailsCollectionViewPage(viewModel)
                {
                    Title = title ?? AppResources.HelpTopics,
                }));
        }

        /// <summary>
        /// Displays a name details image grouped page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowNameDetailsImageGrouped(NameDetailsImageGroupedViewModel viewModel, string? title = null)
        {
            // Same closed-event wait and HelpTopics title fallback as ShowNameDetailsCollection,
            // using the image-grouped page.
            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Common.NameDetailsImageGroupedCollectionPage(viewModel)
                {
                    Title = title ?? AppResources.HelpTopics,
                }));
        }

        /// <summary>
        /// Displays a simple list page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowSimpleListPage(SimpleListViewModel viewModel)
        {
            // Waits on the view model's closed event like the other list pages, but sets no title
            // here.
            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent<OCTech.Mvvm.ViewModels.ClosedEventArgs>(viewModel,
                navigationService.Navigation.PushAsync(new Pages.Common.SimpleListViewPage(viewModel, true)));
        }

        #endregion

        #region Onboarding

        /// <summary>
        /// Shows the onboarding welcome page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowOnboardingWelcome()
        {
            // Uses the units page's parameterless constructor, whereas ShowOnboardingUnits passes
            // it a resolved IOnboardingUnitsViewModel.
            await navigationService.Navigation.PushAsync(new Pages.Setup.SetupAssistantUnitsPage());
        }
        /// <summary>
        /// Shows the onboarding units page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowOnboardingUnits()
        {
            // The view model is resolved from the container on every call, and the method returns
            // when the push completes.
            await navigationService.Navigation.PushAsync(
                new Pages.Setup.SetupAssistantUnitsPage(
                    serviceProvider.GetRequiredService<IOnboardingUnitsViewModel>()));
        }

        /// <summary>
        /// Shows the onboarding vehicle page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowOnboardingVehicle()
        {
            await navigationService.Navigation.PushAsync(
                new Pages.Setup.SetupAssistantConnectionPage(
                    serviceProvider.GetRequiredService<IOnboardingVehicleViewModel>()));
        }

        /// <summary>
        /// Shows the onboarding adapters page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowOnboardingAdapters(IOnboardingAdaptersViewModel viewModel)
        {
            // The caller supplies the view model, so nothing is resolved from the container here.
            await navigationService.Navigation.PushAsync(
                new Pages.Setup.SetupAssistantAdapterSelectionPage(viewModel));
        }

        /// <summary>
        /// Shows the terms of use page.
        /// When <paramref name="showAgreeButtons"/> is true, presents it as a modal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ShowTermsOfUse(bool showAgreeButtons)
        {
            var viewModel = serviceProvider.GetRequiredService<Pages.Common.TermsOfUseViewModel>();
            // Set before the page is constructed, so the page is built with the chosen mode.
            viewModel.ShowAgreeButtons = showAgreeButtons;

            if (showAgreeButtons)
            {
                // When the agree buttons are shown the page is modal. Both branches then wait
                // through RunAwaiterOnClosedEvent on the same view model, differing only in
                // PushModalAsync versus PushAsync.
                await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent(viewModel, navigationService.Navigation.PushModalAsync(
                    new Pages.Common.TermsOfUsePage(viewModel)));
                return;
            }

            await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent(viewModel, navigationService.Navigation.PushAsync(
                new Pages.Common.TermsOfUsePage(viewModel)));
        }

        #endregion
    }

    #endregion
}
