/*
 * Central navigation contract. It groups page-opening operations by feature area (dashboards,
 * vehicles, trouble codes, logs, settings and more) behind one service that also exposes
 * route-based Shell navigation, modal handling, page titles and shimmer control. Parameters travel
 * either as a string-keyed dictionary for Shell routes or as a NavigationParameters list for
 * type-based navigation.
 */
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

public interface INavigationService
{
    /// <summary>
    /// Null when no page is active.
    /// </summary>
    Page? ActivePage { get; }

    /// <summary>
    /// Takes the application instance; the contract does not say whether this must run before the
    /// other members are used.
    /// </summary>
    void Initialize(Application c);

    IDashboardNavigation Dashboard { get; }

    IVehicleEditorNavigation VehicleEditor { get; }

    ITroubleCodeNavigation TroubleCode { get; }

    IPerformanceNavigation Performance { get; }

    ILogNavigation Log { get; }

    IDiagnosticNavigation Diagnostic { get; }

    ISettingsNavigation Settings { get; }

    ICustomizeNavigation Customize { get; }

    IHelpNavigation Help { get; }

    IViewNavigation View { get; }

    /// <summary>
    /// Lets callers tell whether any modal page is currently on the navigation stack.
    /// </summary>
    bool HasModalPagesCurrentlyInStack { get; }

    /// <summary>
    /// Associates a route string with a page type for the route-based navigation methods below.
    /// </summary>
    void RegisterRoute(string route, Type pageType);

    void AddPagesToNavigation(Application application);

    /// <summary>
    /// Generic form returns a typed result from the modal page, which may be null. The overload
    /// below reports only a bool.
    /// </summary>
    Task<T?> MauiShellNavigateToModalAsync<T>(string route, IDictionary<string, object>? parameters = null);

    Task<bool> MauiShellNavigateToModalAsync(string route, IDictionary<string, object>? parameters = null);

    Task MauiShellNavigateWithParametersAsync(string route, IDictionary<string, object> parameters);

    /// <summary>
    /// The action string and the animation flag are optional; animation defaults to on.
    /// </summary>
    Task NavigateToAsync(string route, string? action = null, bool animation = true);

    /// <summary>
    /// Navigates by page type instead of a route string.
    /// </summary>
    Task NavigateToPage<T>(NavigationParameters? parameters = null);

    Task NavigateBackAsync();

    Task PopAsync();

    Task UpdatePageTitle(string title);

    Task StartShimmerAsync();

    Task StopShimmerAsync();
}

/// <summary>
/// A single key/value pair used when navigating by page type.
/// </summary>
public sealed record NavigationParameter(string Key, object Value);

/// <summary>
/// Ordered list rather than a dictionary, so the same key can be added more than once.
/// </summary>
public sealed class NavigationParameters : List<NavigationParameter>
{
    /// <summary>
    /// Returns the value of the first parameter whose key matches exactly (case-sensitive), or null
    /// when no key matches. Later duplicates are never returned: with entries ("id", 1) and ("id",
    /// 2), this["id"] gives 1.
    /// </summary>
    public object? this[string key] => this.FirstOrDefault(p => p.Key == key)?.Value;
}

/// <summary>
/// Lets a caller wait until the page for a given route has appeared.
/// </summary>
public interface IPageAppearingAwaiter
{
    Task AwaitPageAppearingAsync(string route);
}

/// <summary>
/// Opens gauge configuration pages, dashboard management and gauge designers. Each designer takes a
/// starting style and returns a nullable style.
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

    /// <summary>
    /// Takes the active vehicle and returns a bool result.
    /// </summary>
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

    /// <summary>
    /// Picks one row from the supplied template groups; the result type allows no row.
    /// </summary>
    Task<DashboardGaugeStyleRow?> ShowLoadTemplate(List<DashboardGaugeStyleRowGroup> templates);

    /// <summary>
    /// Returns a nullable app color from the dashboard settings page.
    /// </summary>
    Task<AppCoreColor?> ShowDashboardSettings(SingleDashboardPage dashboardPage);
}

/// <summary>
/// Vehicle editing pages. The network and feature viewers both need a vehicle and its enhanced
/// diagnostic data.
/// </summary>
public interface IVehicleEditorNavigation
{
    Task ShowVehicleEditor();

    Task ShowNetworkViewer(Vehicle vehicle, EnhancedDiagnostic diagnostic);

    Task ShowFeatureViewer(Vehicle vehicle, EnhancedDiagnostic diagnostic);

    Task<ManuallyAddVehicleResult> ShowManuallyAddVehicle();
}

/// <summary>
/// Opens the trouble code list and the detail page for a single code.
/// </summary>
public interface ITroubleCodeNavigation
{
    Task ShowTroubleCodesViewer();

    Task ShowTroubleCodeDetails(TroubleCodeModel troubleCode);
}

public interface IPerformanceNavigation
{
    Task ShowQuarterMileDetails();
}

/// <summary>
/// Log file pages for both CSV logs and data log files. Several of them return a bool result.
/// </summary>
public interface ILogNavigation
{
    Task<bool> ShowLogFileDetails(CSVLogDisplayItem csvLogDisplayItem);

    Task<bool> ShowDataLogFileDetails(DataLogFileMetadata dataLogFileMetadata);

    Task ShowSelectCSVChartToEdit(CSVLogDisplayItem csvLogDisplayItem);

    Task ShowSelectDataLogFileToEdit(DataLogFileMetadata dataLogFileMetadata);

    /// <summary>
    /// graphNumber is passed alongside the configuration to identify which graph is being set up.
    /// </summary>
    Task<bool> ShowGraphConfiguration(GraphConfiguration graphConfiguration, int graphNumber);

    Task<bool> ShowEditGraph(GraphConfiguration graphConfiguration, GraphSettings graphSettings);
}

public interface IDiagnosticNavigation
{
    Task ShowMonitorTestResults(UnitTest item);
}

/// <summary>
/// Settings pages. The user-defined PID editor returns a nullable PID.
/// </summary>
public interface ISettingsNavigation
{
    Task ShowCarScreenConfiguration(CarScreen.CarScreenLoggableItemConfiguration configuration);

    Task ShowExtrasCategory(ExtrasCategory category);

    Task ShowExtrasProduct(ExtrasCategory category, ExtrasProduct product);

    Task<AdvancedUserPID?> ShowUserDefinedPidEditor(UserDefinedPidEditorViewModel viewModel);
}

public interface ICustomizeNavigation
{
    Task ShowCustomizeHistory();
}

/// <summary>
/// Declares no members.
/// </summary>
public interface IHelpNavigation
{
}

/// <summary>
/// General-purpose pages: setup assistant, web views, list pages, onboarding steps and terms of
/// use.
/// </summary>
public interface IViewNavigation
{
    Task<bool> ShowSetupAssistant(bool fullSetup);

    /// <summary>
    /// Shows HTML from a file path. The overload below takes HTML content with optional display
    /// options.
    /// </summary>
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
