/*
 * Creates pages through RouteTable with the service provider, then pushes them on the Navigation
 * stack or shows them modally. AddPagesToNavigation calls Initialize before registering its
 * routes, so it has to run before those routes are used. Modal navigation returns the page's
 * result: the generic form casts it to T or gives default, and the boolean form is true only for a
 * boxed true.
 */
using OCTech.AppCore.Services;

namespace OBDFusion.Services;

partial class NavigationService
{
    public bool HasModalPagesCurrentlyInStack => Navigation.ModalStack.Count > 0;

    public void RegisterRoute(string route, Type pageType) => RouteTable.Register(route, pageType);

    public void AddPagesToNavigation(Application application)
    {
        Initialize(application);
        RegisterRoute(AppShellBasePage.Route.TripEventSelector.AsRoute(), typeof(Pages.Trips.TripEventSelectionView));
        RegisterRoute(AppShellBasePage.Route.TripFilterModal.AsRoute(), typeof(Pages.Trips.TripFilterView));
        RegisterRoute(AppShell.Route.TripTagModal.AsRoute(), typeof(Pages.Trips.TripTagSelectorPage));
        RegisterRoute(AppShell.Route.StreamingPidValuesPage.AsRoute(), typeof(Pages.Diagnostics.PIDValuesPage));
    }

    public async Task<T?> MauiShellNavigateToModalAsync<T>(string route, IDictionary<string, object>? parameters = null) =>
        await RouteTable.ShowModalAsync(serviceProvider, route, parameters, this) is T result ? result : default;

    public async Task<bool> MauiShellNavigateToModalAsync(string route, IDictionary<string, object>? parameters = null) =>
        await RouteTable.ShowModalAsync(serviceProvider, route, parameters, this) is true;

    public Task MauiShellNavigateWithParametersAsync(string route, IDictionary<string, object> parameters) =>
        Navigation.PushAsync((Page)RouteTable.CreatePage(serviceProvider, route, parameters, this));

    /// <summary>
    /// An action is appended as a query, so route "a" with action "b" becomes "a?b".
    /// </summary>
    public Task NavigateToAsync(string route, string? action = null, bool animation = true) =>
        Navigation.PushAsync((Page)RouteTable.CreatePage(serviceProvider, action == null ? route : $"{route}?{action}", null, this), animation);

    /// <summary>
    /// Maps a marker type to the page actually built; unlisted types are built as themselves.
    /// </summary>
    static readonly Dictionary<Type, Type> PageKeys = new()
    {
        [typeof(Pages.Settings.CarScreen.CarScreenScreens)] = typeof(Pages.Settings.CarScreen.CarScreenScreensPage),
        [typeof(Pages.Settings.CarScreen.CarScreenConfiguring)] = typeof(Pages.Settings.CarScreen.CarScreenConfigurationPage),
    };

    public Task NavigateToPage<T>(NavigationParameters? parameters = null) =>
        Navigation.PushAsync((Page)RouteTable.Create(serviceProvider, PageKeys.GetValueOrDefault(typeof(T), typeof(T)), [.. parameters?.Select(p => p.Value) ?? [], this]));

    /// <summary>
    /// Pops the modal page when one is open, and otherwise the top of the navigation stack.
    /// </summary>
    public Task NavigateBackAsync() => HasModalPagesCurrentlyInStack ? Navigation.PopModalAsync() : Navigation.PopAsync();

    public Task PopAsync() => Navigation.PopAsync();

    public Task UpdatePageTitle(string title)
    {
        // The null-conditional assignment does nothing when there is no current page.
        RouteTable.CurrentPage()?.Title = title;
        return Task.CompletedTask;
    }

    public Task StartShimmerAsync() => SetBusy(true);

    public Task StopShimmerAsync() => SetBusy(false);

    static Task SetBusy(bool isBusy)
    {
        RouteTable.CurrentPage()?.IsBusy = isBusy;
        return Task.CompletedTask;
    }
}
