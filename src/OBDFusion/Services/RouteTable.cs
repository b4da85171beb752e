using System.Reflection;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Pages.Common;
using OBDFusion.Views;
using OCTech.AppCore.Primitives;
using OCTech.Mvvm.ViewModels;

namespace OBDFusion.Services;

/// <summary>
/// The pages that the app's routes open, and the modal presentation that hands a route page's result back when it closes.
/// The alert routes show the platform's alerts.
/// </summary>
internal static class RouteTable
{
    static readonly Dictionary<string, Type> Routes = new()
    {
        [nameof(AppShellBasePage.Route.ColorPickerModal)] = typeof(ColorPickerPage),
        [nameof(AppShellBasePage.Route.ContactUsDialog)] = typeof(ContactSupportInformationPage),
        [nameof(AppShellBasePage.Route.EnhancedNetworkSelector)] = typeof(EnhancedNetworkSelectorPage),
        [nameof(AppShellBasePage.Route.LegalPageModal)] = typeof(TermsOfUsePage),
        [nameof(AppShellBasePage.Route.MultipleOptionSelectorModal)] = typeof(MultipleOptionSelectorPage),
        [nameof(AppShellBasePage.Route.ProgressBarDialog)] = typeof(ProgressBarView),
        [nameof(AppShellBasePage.Route.ProgressDialog)] = typeof(ProgressView),
        [nameof(AppShellBasePage.Route.ScanForDevicesModal)] = typeof(BluetoothLEDeviceSelectorPage),
        [nameof(AppShellBasePage.Route.SingleOptionSelectorModal)] = typeof(SingleOptionSelectorPage),
        [nameof(AppShell.Route.PidSelectorPage)] = typeof(LoggableItemSelectionPage),
    };

    /// <summary>Registers the page a route opens.</summary>
    public static void Register(string route, Type pageType) => Routes[route] = pageType;

    /// <summary>Gets the page the user is on: the top modal page, else the current page of the window's page.</summary>
    public static Page? CurrentPage()
    {
        var window = Application.Current?.Windows.FirstOrDefault();
        var page = window?.ModalStack.LastOrDefault() ?? window?.Page;
        while (page is FlyoutPage or NavigationPage or TabbedPage)
        {
            page = page switch
            {
                FlyoutPage flyout => flyout.Detail,
                NavigationPage navigation => navigation.CurrentPage,
                _ => ((TabbedPage)page).CurrentPage,
            };
        }

        return page;
    }

    /// <summary>Gets the pages open in the window: those of the flyout's detail, then the modal ones.</summary>
    public static IEnumerable<Page> OpenPages()
    {
        var window = Application.Current?.Windows.FirstOrDefault();
        var detail = (window?.Page as FlyoutPage)?.Detail?.Navigation.NavigationStack ?? [];
        return detail.Concat(window?.ModalStack ?? []);
    }

    /// <summary>
    /// Creates the page of a route with its longest constructor: each parameter takes the first unused value, of the route's parameters then <paramref name="more"/>,
    /// that fits its type, else a service.
    /// </summary>
    public static object CreatePage(IServiceProvider services, string route, IDictionary<string, object>? parameters, params object[] more)
    {
        var type = Routes.TryGetValue(route, out var found) ? found : throw new ArgumentException($"Unable to figure out route for: {route}", nameof(route));
        var constructor = type.GetConstructors().MaxBy(c => c.GetParameters().Length)!;
        var values = (parameters?.Values ?? []).Concat(more).ToList();
        object? Argument(ParameterInfo parameter) =>
            values.FirstOrDefault(parameter.ParameterType.IsInstanceOfType) is { } value && values.Remove(value) ? value
            : parameter.HasDefaultValue ? services.GetService(parameter.ParameterType) ?? parameter.DefaultValue
            : services.GetRequiredService(parameter.ParameterType);
        return constructor.Invoke([.. constructor.GetParameters().Select(Argument)]);
    }

    /// <summary>Splits a route from its query: "Route?key=value&amp;…" gives the route and the query's values added to the parameters.</summary>
    public static string SplitQuery(string route, ref IDictionary<string, object>? parameters)
    {
        var parts = route.Split('?', 2);
        if (parts.Length == 2)
        {
            parameters = new Dictionary<string, object>(parameters ?? new Dictionary<string, object>());
            foreach (var pair in parts[1].Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2)))
            {
                parameters[Uri.UnescapeDataString(pair[0])] = Uri.UnescapeDataString(pair.ElementAtOrDefault(1) ?? string.Empty);
            }
        }

        return parts[0];
    }

    /// <summary>Pushes the page of a route, with the parameters of the route's query, onto a navigation stack.</summary>
    public static Task PushAsync(IServiceProvider services, INavigation navigation, string route, IDictionary<string, object>? parameters, bool animated, params object[] more)
    {
        route = SplitQuery(route, ref parameters);
        return navigation.PushAsync((Page)CreatePage(services, route, parameters, more), animated);
    }

    /// <summary>Shows the page of a route modally; completes with its result when it closes.</summary>
    public static async Task<object?> ShowModalAsync(IServiceProvider services, string route, IDictionary<string, object>? parameters, params object[] more)
    {
        route = SplitQuery(route, ref parameters);
        var host = CurrentPage() ?? throw new InvalidOperationException("There is no page to show the dialog on.");
        if (Enum.TryParse<AppShellBasePage.Route>(route, out var alert) && alert is AppShellBasePage.Route.AlertModal or AppShellBasePage.Route.ConfirmDialog
            or AppShellBasePage.Route.ActionSheet or AppShellBasePage.Route.PromptForTextDialogBox)
        {
            return await ShowAlertAsync(host, alert, parameters ?? new Dictionary<string, object>());
        }

        switch (CreatePage(services, route, parameters, more))
        {
            case Popup popup:
                return await host.ShowPopupAsync(popup);
            case Page { BindingContext: IModalResult viewModel } page:
                await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent(viewModel, host.Navigation.PushModalAsync(page));
                return viewModel.Result;
            case Page page:
                var closed = TaskCompletionSourceHelper.WhenClosed(page);
                await host.Navigation.PushModalAsync(page);
                await closed;
                return null;
            default:
                throw new InvalidOperationException($"The route {route} opens no page.");
        }
    }

    static async Task<object?> ShowAlertAsync(Page host, AppShellBasePage.Route route, IDictionary<string, object> parameters)
    {
        string? Text(string key) => parameters.TryGetValue(key, out var value) && value is string { Length: > 0 } text ? text : null;
        var title = Text("title") ?? string.Empty;
        var message = Text("message") ?? string.Empty;
        switch (route)
        {
            case AppShellBasePage.Route.ActionSheet:
                var button = await host.DisplayActionSheetAsync(title, Text("cancel"), Text("destruction"), (string[])parameters["buttons"]);
                return new ActionSheetResult(button == Text("cancel") ? null : button);
            case AppShellBasePage.Route.PromptForTextDialogBox:
                return await host.DisplayPromptAsync(title, message, initialValue: Text("initialValue") ?? string.Empty);
            case AppShellBasePage.Route.AlertModal when Text("positiveButtonText") == null:
                await host.DisplayAlertAsync(title, message, "OK");
                return true;
        }

        if (Text("neutralButtonText") is { } neutral)
        {
            var positive = Text("positiveButtonText")!;
            return await host.DisplayActionSheetAsync($"{title}\n{message}", Text("negativeButtonText"), null, positive, neutral) == positive;
        }

        return await host.DisplayAlertAsync(title, message, Text("positiveButtonText") ?? "OK", Text("negativeButtonText") ?? "Cancel");
    }
}
