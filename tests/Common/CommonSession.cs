using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using OBDFusion.Services;
using OCTech.AppCore.Services;

namespace OBDFusion.Tests;

/// <summary>
/// The app on the text screen with its dialog service, whose route navigation is the one NavigationService.Routes gives, so that the common pages show before NavigationService joins the build.
/// </summary>
sealed class CommonSession : IDisposable, INavigationService, IDeviceDisplayService
{
    public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    public CommonSession()
    {
        Dialogs = new DialogService(this, WeakReferenceMessenger.Default, Services);
        App.Screen.WaitFor("Caution");
        App.Send("tap OK");
    }

    public AppSession App { get; } = new();

    public IServiceProvider Services => App.Screen.Services;

    public DialogService Dialogs { get; }

    public string WaitFor(string text) => App.Screen.WaitFor(text);

    public string Send(string command) => App.Send(command);

    public void Dispose() => App.Dispose();

    public event EventHandler? DisplayInfoChanged;

    public void ShowOrHideStatusBar()
    {
    }

    INavigation Detail => ((FlyoutPage)Application.Current!.MainPage!).Detail.Navigation;

    public Page? ActivePage => RouteTable.CurrentPage();

    public bool HasModalPagesCurrentlyInStack => Detail.ModalStack.Count > 0;

    public async Task<T?> MauiShellNavigateToModalAsync<T>(string route, IDictionary<string, object>? parameters = null) =>
        await RouteTable.ShowModalAsync(Services, route, parameters, this, this, Dialogs) is T result ? result : default;

    public async Task<bool> MauiShellNavigateToModalAsync(string route, IDictionary<string, object>? parameters = null) =>
        await RouteTable.ShowModalAsync(Services, route, parameters, this, this, Dialogs) is true;

    public Task MauiShellNavigateWithParametersAsync(string route, IDictionary<string, object> parameters) =>
        MainThread.InvokeOnMainThreadAsync(() => Detail.PushAsync((Page)RouteTable.CreatePage(Services, route, parameters, this, this, Dialogs)));

    public Task NavigateBackAsync() => HasModalPagesCurrentlyInStack ? Detail.PopModalAsync() : Detail.PopAsync();

    public Task PopAsync() => Detail.PopAsync();

    public Task UpdatePageTitle(string title) => Task.CompletedTask;

    public Task StartShimmerAsync() => Task.CompletedTask;

    public Task StopShimmerAsync() => Task.CompletedTask;

    public void Initialize(Application c) => throw new NotSupportedException();
    public IDashboardNavigation Dashboard => throw new NotSupportedException();
    public IVehicleEditorNavigation VehicleEditor => throw new NotSupportedException();
    public ITroubleCodeNavigation TroubleCode => throw new NotSupportedException();
    public IPerformanceNavigation Performance => throw new NotSupportedException();
    public ILogNavigation Log => throw new NotSupportedException();
    public IDiagnosticNavigation Diagnostic => throw new NotSupportedException();
    public ISettingsNavigation Settings => throw new NotSupportedException();
    public ICustomizeNavigation Customize => throw new NotSupportedException();
    public IHelpNavigation Help => throw new NotSupportedException();
    public IViewNavigation View => throw new NotSupportedException();
    public void RegisterRoute(string route, Type pageType) => throw new NotSupportedException();
    public void AddPagesToNavigation(Application application) => throw new NotSupportedException();
    public Task NavigateToAsync(string route, string? action = null, bool animation = true) => throw new NotSupportedException();
    public Task NavigateToPage<T>(NavigationParameters? parameters = null) => throw new NotSupportedException();
}
