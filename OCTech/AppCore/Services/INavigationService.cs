using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Primitives;
using OCTech.Dashboards;
using OCTech.Dashboards.Bindable.Gauges;
using OCTech.Graphing;
using OCTech.Mvvm.Core.ViewModels;
using OCTech.Mvvm.ViewModels.Diagnostics;
using OCTech.Mvvm.ViewModels.Settings;
using OCTech.Mvvm.ViewModels.Setup;
using OCTech.OBD2.Enhanced;
using OCTech.OBD2.Meters;
using OCTech.OBD2.Parameters;
using OCTech.Utilities.Logging.Csv;
using OCTech.Utilities.Logging.Data;
using OCTech.Utilities.Settings;
using OCTech.Utilities.VehicleManagement;
using AppCoreColor = OCTech.Core.Graphics.Color;

namespace OCTech.AppCore.Services;

/// <summary>
/// Opens the app's pages: one group of typed methods per area, and route-based navigation for the dialogs.
/// </summary>
public interface INavigationService
{
    /// <summary>Gets the page the user is on.</summary>
    Page? ActivePage { get; }

    /// <summary>Follows the pages that appear, so that <see cref="ActivePage"/> is current.</summary>
    void Initialize(Application c);

    /// <summary>Gets the dashboard pages.</summary>
    IDashboardNavigation Dashboard { get; }

    /// <summary>Gets the vehicle editor pages.</summary>
    IVehicleEditorNavigation VehicleEditor { get; }

    /// <summary>Gets the trouble-code pages.</summary>
    ITroubleCodeNavigation TroubleCode { get; }

    /// <summary>Gets the performance pages.</summary>
    IPerformanceNavigation Performance { get; }

    /// <summary>Gets the log pages.</summary>
    ILogNavigation Log { get; }

    /// <summary>Gets the diagnostic pages.</summary>
    IDiagnosticNavigation Diagnostic { get; }

    /// <summary>Gets the settings pages.</summary>
    ISettingsNavigation Settings { get; }

    /// <summary>Gets the customize pages.</summary>
    ICustomizeNavigation Customize { get; }

    /// <summary>Gets the help pages.</summary>
    IHelpNavigation Help { get; }

    /// <summary>Gets the general views: setup, web, lists, onboarding, terms.</summary>
    IViewNavigation View { get; }

    /// <summary>Gets a value indicating whether a modal page is shown.</summary>
    bool HasModalPagesCurrentlyInStack { get; }

    /// <summary>Registers the page a route opens.</summary>
    void RegisterRoute(string route, Type pageType);

    /// <summary>Registers the app's routes and follows its pages.</summary>
    void AddPagesToNavigation(Application application);

    /// <summary>Opens the page of a route modally; completes with the page's result when it closes.</summary>
    Task<T?> MauiShellNavigateToModalAsync<T>(string route, IDictionary<string, object>? parameters = null);

    /// <summary>Opens the page of a route modally; completes when it closes, true when it closed with a positive result.</summary>
    Task<bool> MauiShellNavigateToModalAsync(string route, IDictionary<string, object>? parameters = null);

    /// <summary>Opens the page of a route with parameters, without waiting for it to close.</summary>
    Task MauiShellNavigateWithParametersAsync(string route, IDictionary<string, object> parameters);

    /// <summary>Opens a page by route, with a query.</summary>
    Task NavigateToAsync(string route, string? action = null, bool animation = true);

    /// <summary>Opens a page by type, with parameters.</summary>
    Task NavigateToPage<T>(NavigationParameters? parameters = null);

    /// <summary>Closes the top modal page, or else the top page.</summary>
    Task NavigateBackAsync();

    /// <summary>Closes the top page.</summary>
    Task PopAsync();

    /// <summary>Sets the title of the page the user is on.</summary>
    Task UpdatePageTitle(string title);

    /// <summary>Shows the loading placeholder of the page the user is on.</summary>
    Task StartShimmerAsync();

    /// <summary>Hides the loading placeholder of the page the user is on.</summary>
    Task StopShimmerAsync();
}

/// <summary>
/// One parameter handed to a page that <see cref="INavigationService.NavigateToPage{T}"/> opens.
/// </summary>
public sealed record NavigationParameter(string Key, object Value);

/// <summary>
/// The parameters handed to a page that <see cref="INavigationService.NavigateToPage{T}"/> opens.
/// </summary>
public sealed class NavigationParameters : List<NavigationParameter>
{
    /// <summary>Gets the value of a parameter, or null.</summary>
    public object? this[string key] => this.FirstOrDefault(p => p.Key == key)?.Value;
}

/// <summary>
/// Waits until the page of a route appears.
/// </summary>
public interface IPageAppearingAwaiter
{
    /// <summary>Completes when the page of <paramref name="route"/> next appears.</summary>
    Task AwaitPageAppearingAsync(string route);
}

/// <summary>
/// The dashboard pages: gauge configuration, designers, management and settings.
/// </summary>
public interface IDashboardNavigation
{
    Task ShowRadialGaugeConfiguration(IRadialGaugeViewModel gaugeViewModel);

    Task ShowDigitalGaugeConfiguration(IDigitalGaugeViewModel gaugeViewModel);

    Task ShowGraphGaugeConfiguration(IGraphGaugeViewModel gaugeViewModel);

    Task ShowPushButtonGaugeConfiguration(IPushButtonGaugeViewModel gaugeViewModel);

    Task ShowArcGaugeConfiguration(IArcGaugeViewModel gaugeViewModel);

    Task ShowMapGaugeConfiguration(IMapGaugeViewModel gaugeViewModel);

    Task ShowClockGaugeConfiguration(IClockGaugeViewModel clockGaugeViewModel);

    Task<bool> ShowDashboardManagement();

    Task ShowSingleDashboard(SingleDashboardPage dashboardPage, DashboardItem dashboardItem);

    Task<bool> ShowCopyAndLinkDashboards(Vehicle activeVehicle);

    Task ShowSelectNewDisplayType(AddNewDisplayState addNewDisplayState);

    Task<DashboardGaugeStyle?> ShowRadialGaugeDesigner(DashboardGaugeStyle dashboardGaugeStyle);

    Task<DashboardGaugeStyle?> ShowDigitalGaugeDesigner(DashboardGaugeStyle dashboardGaugeStyle);

    Task<DashboardGaugeStyle?> ShowPushButtonGaugeDesigner(DashboardGaugeStyle dashboardGaugeStyle);

    Task<DashboardGaugeStyle?> ShowGraphGaugeDesigner(DashboardGaugeStyle dashboardGaugeStyle);

    Task<DashboardGaugeStyle?> ShowCompassGaugeDesigner(DashboardGaugeStyle dashboardGaugeStyle);

    Task<DashboardGaugeStyle?> ShowArcGaugeDesigner(DashboardGaugeStyle dashboardGaugeStyle);

    Task<DashboardGaugeStyle?> ShowMapGaugeDesigner(DashboardGaugeStyle dashboardGaugeStyle);

    Task<DashboardGaugeStyle?> ShowClockGaugeDesigner(DashboardGaugeStyle dashboardGaugeStyle);

    Task<DashboardGaugeStyleRow?> ShowLoadTemplate(List<DashboardGaugeStyleRowGroup> templates);

    Task<AppCoreColor?> ShowDashboardSettings(SingleDashboardPage dashboardPage);
}

/// <summary>
/// The vehicle editor pages.
/// </summary>
public interface IVehicleEditorNavigation
{
    Task ShowVehicleEditor();

    Task ShowNetworkViewer(Vehicle vehicle, EnhancedDiagnostic diagnostic);

    Task ShowFeatureViewer(Vehicle vehicle, EnhancedDiagnostic diagnostic);

    Task<ManuallyAddVehicleResult> ShowManuallyAddVehicle();
}

/// <summary>
/// The trouble-code pages.
/// </summary>
public interface ITroubleCodeNavigation
{
    Task ShowTroubleCodesViewer();

    Task ShowTroubleCodeDetails(TroubleCodeModel troubleCode);
}

/// <summary>
/// The performance pages.
/// </summary>
public interface IPerformanceNavigation
{
    Task ShowQuarterMileDetails();
}

/// <summary>
/// The log and graph pages.
/// </summary>
public interface ILogNavigation
{
    Task<bool> ShowLogFileDetails(CSVLogDisplayItem csvLogDisplayItem);

    Task<bool> ShowDataLogFileDetails(DataLogFileMetadata dataLogFileMetadata);

    Task ShowSelectCSVChartToEdit(CSVLogDisplayItem csvLogDisplayItem);

    Task ShowSelectDataLogFileToEdit(DataLogFileMetadata dataLogFileMetadata);

    Task<bool> ShowGraphConfiguration(GraphConfiguration graphConfiguration, int graphNumber);

    Task<bool> ShowEditGraph(GraphConfiguration graphConfiguration, GraphSettings graphSettings);
}

/// <summary>
/// The diagnostic pages.
/// </summary>
public interface IDiagnosticNavigation
{
    Task ShowMonitorTestResults(UnitTest item);
}

/// <summary>
/// The settings pages.
/// </summary>
public interface ISettingsNavigation
{
    Task ShowCarScreenConfiguration(CarScreen.CarScreenLoggableItemConfiguration configuration);

    Task ShowExtrasCategory(ExtrasCategory category);

    Task ShowExtrasProduct(ExtrasCategory category, ExtrasProduct product);

    Task<AdvancedUserPID?> ShowUserDefinedPidEditor(UserDefinedPidEditorViewModel viewModel);
}

/// <summary>
/// The customize pages.
/// </summary>
public interface ICustomizeNavigation
{
    Task ShowCustomizeHistory();
}

/// <summary>
/// The help pages.
/// </summary>
public interface IHelpNavigation
{
}

/// <summary>
/// The general views: the setup assistant, web content, lists, onboarding and terms of use.
/// </summary>
public interface IViewNavigation
{
    Task<bool> ShowSetupAssistant(bool fullSetup);

    Task ShowWebView(string htmlFilePath, bool displayModally);

    Task ShowWebView(string html, HtmlWebViewDisplayOptions? displayOptions = null);

    Task ShowNameDetailsCollection(NameDetailsCollectionViewModel viewModel, string? title = null);

    Task ShowNameDetailsImageGrouped(NameDetailsImageGroupedViewModel viewModel, string? title = null);

    Task ShowSimpleListPage(SimpleListViewModel viewModel);

    Task ShowOnboardingWelcome();

    Task ShowOnboardingUnits();

    Task ShowOnboardingVehicle();

    Task ShowOnboardingAdapters(IOnboardingAdaptersViewModel viewModel);

    Task ShowTermsOfUse(bool showAgreeButtons);
}
