/*
 * Maps route names to page types and builds those pages by reflection. Each constructor argument
 * is filled from the caller's extra objects and query values, then from the service container.
 * ShowModalAsync splits the route into its name and query. The four alert routes go to the
 * platform alert dialogs; any other route gets a page from CreatePage, which is shown on the page
 * CurrentPage finds. It is shown as a popup, as a modal whose view model supplies the result, or
 * as a plain modal that is awaited until it closes. OpenPages lists the pages in the open stacks,
 * and TaskCompletionSourceHelper searches it for the page of a view model.
 */
using System.Reflection;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Pages.Common;
using OBDFusion.Views;
using OCTech.AppCore.Primitives;
using OCTech.Mvvm.ViewModels;
using R = OBDFusion.AppShellBasePage.Route;

namespace OBDFusion.Services;

/// <summary>
/// The pages that the app's routes open, and the modal presentation that hands a route page's result back when it closes.
/// The alert routes show the platform's alerts.
/// </summary>
internal static class RouteTable
{
    /// <summary>
    /// The keys are route names taken from the enum members, so a route string has to match a
    /// member name exactly, with no query part.
    /// </summary>
    static readonly Dictionary<string, Type> Routes = new()
    {
        [nameof(R.ColorPickerModal)] = typeof(ColorPickerPage),
        [nameof(R.ContactUsDialog)] = typeof(ContactSupportInformationPage),
        [nameof(R.HandshakingProgress)] = typeof(ConnectionProgressPage),
        [nameof(R.EnhancedNetworkSelector)] = typeof(EnhancedNetworkSelectorPage),
        [nameof(R.LegalPageModal)] = typeof(TermsOfUsePage),
        [nameof(R.MultipleOptionSelectorModal)] = typeof(MultipleOptionSelectorPage),
        [nameof(R.ProgressBarDialog)] = typeof(ProgressBarView),
        [nameof(R.ProgressDialog)] = typeof(ProgressView),
        [nameof(R.ScanForDevicesModal)] = typeof(BluetoothLEDeviceSelectorPage),
        [nameof(R.SingleOptionSelectorModal)] = typeof(SingleOptionSelectorPage),
        [nameof(AppShell.Route.PidSelectorPage)] = typeof(LoggableItemSelectionPage),
    };

    /// <summary>
    /// A route that is already registered is overwritten, not rejected.
    /// </summary>
    public static void Register(string route, Type pageType) => Routes[route] = pageType;

    public static Page? CurrentPage()
    {
        var window = Application.Current?.Windows.FirstOrDefault();
        // Only the first window is used, and its topmost modal page comes before the root page.
        // The result is null when there is no application or window.
        var page = window?.ModalStack.LastOrDefault() ?? window?.Page;
        // Nested containers are unwrapped until a content page is left. For example, a flyout
        // whose Detail is a NavigationPage showing a TabbedPage ends at that tab's selected page.
        while (page is FlyoutPage or NavigationPage or TabbedPage)
        {
            page = page is FlyoutPage flyout ? flyout.Detail : page is NavigationPage navigation ? navigation.CurrentPage : ((TabbedPage)page).CurrentPage;
        }

        return page;
    }

    public static IEnumerable<Page> OpenPages()
    {
        var window = Application.Current?.Windows.FirstOrDefault();
        // The navigation stack is included only when the window's root is a FlyoutPage. Modal
        // pages follow it, so LastOrDefault finds the most recently opened match.
        return ((window?.Page as FlyoutPage)?.Detail?.Navigation.NavigationStack ?? []).Concat(window?.ModalStack ?? []);
    }

    public static object CreatePage(IServiceProvider services, string route, IDictionary<string, object>? parameters, params object[] more)
    {
        // The route's query values and the extra objects become candidate constructor arguments,
        // and an unknown route throws ArgumentException. The query is also handed to the page when
        // it implements IQueryAttributable.
        var page = Create(services, Routes.TryGetValue(Split(route, parameters, out var query), out var type) ? type : throw new ArgumentException($"Unable to figure out route for: {route}", nameof(route)),
            query.Values.Concat(more));
        (page as IQueryAttributable)?.ApplyQueryAttributes(query);
        return page;
    }

    public static object Create(IServiceProvider services, Type type, IEnumerable<object> values)
    {
        var unused = values.ToList();
        // The constructor with the most parameters is tried first. When none can be fully
        // supplied, that one is used anyway, and the missing service then makes GetRequiredService
        // throw.
        var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToList();
        var constructor = constructors.FirstOrDefault(c => c.GetParameters().All(p =>
            unused.Any(p.ParameterType.IsInstanceOfType) || p.HasDefaultValue || services.GetService(p.ParameterType) != null)) ?? constructors[0];
        // Each supplied value is removed once it is used, so two parameters of the same type get
        // two different values in order. For example, values ["a", 5] and a constructor (string s,
        // int n, ILogger log) give s = "a", n = 5 and log from the container. For a parameter with
        // a default, a registered service takes precedence over the default.
        object? Argument(ParameterInfo parameter) =>
            unused.FirstOrDefault(parameter.ParameterType.IsInstanceOfType) is { } value && unused.Remove(value) ? value
            : parameter.HasDefaultValue ? services.GetService(parameter.ParameterType) ?? parameter.DefaultValue
            : services.GetRequiredService(parameter.ParameterType);
        return constructor.Invoke([.. constructor.GetParameters().Select(Argument)]);
    }

    static string Split(string route, IDictionary<string, object>? given, out Dictionary<string, object> parameters)
    {
        var parts = route.Split('?', 2);
        // The caller's dictionary is copied, so it is never changed, and query keys override any
        // given entry with the same key.
        parameters = new(given ?? new Dictionary<string, object>());
        // The route is split only at its first '?', and each pair only at its first '='. For
        // example, "Picker?title=A%20B&x" returns "Picker" with title = "A B" and x = "".
        foreach (var pair in (parts.ElementAtOrDefault(1) ?? string.Empty).Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2)))
        {
            parameters[Uri.UnescapeDataString(pair[0])] = Uri.UnescapeDataString(pair.ElementAtOrDefault(1) ?? string.Empty);
        }

        return parts[0];
    }

    public static async Task<object?> ShowModalAsync(IServiceProvider services, string route, IDictionary<string, object>? parameters, params object[] more)
    {
        var host = CurrentPage() ?? throw new InvalidOperationException("There is no page to show the dialog on.");
        // The alert routes are recognised by their enum name, so they need no entry in the route
        // table.
        if (Enum.TryParse<R>(Split(route, parameters, out var query), out var alert) && alert is R.AlertModal or R.ConfirmDialog or R.ActionSheet or R.PromptForTextDialogBox)
        {
            return await ShowAlertAsync(host, alert, query);
        }

        switch (CreatePage(services, route, parameters, more))
        {
            case Popup popup:
                // The popup's own result is returned.
                return await host.ShowPopupAsync(popup);
            case Page { BindingContext: IModalResult viewModel } page:
                // The wait ends when the view model raises Closed or the page leaves its stack,
                // and the view model's Result is then read.
                await TaskCompletionSourceHelper.RunAwaiterOnClosedEvent(viewModel, host.Navigation.PushModalAsync(page));
                return viewModel.Result;
            case var page:
                // The close watch is attached before the push so that a close during the push is
                // not missed. These pages return null.
                var closed = TaskCompletionSourceHelper.WhenClosed((Page)page);
                await host.Navigation.PushModalAsync((Page)page);
                await closed;
                return null;
        }
    }

    static async Task<object?> ShowAlertAsync(Page host, R alert, Dictionary<string, object> parameters)
    {
        // A key that is missing, holds something other than a string, or holds an empty string
        // counts as absent.
        string? Text(string key) => parameters.GetValueOrDefault(key) is string { Length: > 0 } text ? text : null;
        string title = Text("title") ?? string.Empty, message = Text("message") ?? string.Empty, positive = Text("positiveButtonText") ?? "OK";
        switch (alert)
        {
            case R.ActionSheet:
                // The "buttons" entry must be a string[]; a missing entry or another type throws.
                // Choosing the cancel button gives a null button.
                var button = await host.DisplayActionSheetAsync(title, Text("cancel"), Text("destruction"), (string[])parameters["buttons"]);
                return new ActionSheetResult(button == Text("cancel") ? null : button);
            case R.PromptForTextDialogBox:
                return await host.DisplayPromptAsync(title, message, initialValue: Text("initialValue") ?? string.Empty);
            // An alert with no positiveButtonText shows a single "OK" button and always returns
            // true.
            case R.AlertModal when Text("positiveButtonText") == null:
                await host.DisplayAlertAsync(title, message, positive);
                return true;
        }

        // This handles ConfirmDialog and AlertModal with custom button text. With a neutral
        // button, an action sheet offers the positive and neutral buttons, and the result is true
        // only for the positive one. Without it, a two-button alert returns true for the positive
        // button, and its cancel button defaults to "Cancel".
        return Text("neutralButtonText") is { } neutral
            ? await host.DisplayActionSheetAsync($"{title}\n{message}", Text("negativeButtonText"), null, positive, neutral) == positive
            : await host.DisplayAlertAsync(title, message, positive, Text("negativeButtonText") ?? "Cancel");
    }
}
