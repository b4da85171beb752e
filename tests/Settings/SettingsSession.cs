using System.Reflection;
using Elm327Simulator;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using OBDFusion.Pages.Settings.Extras;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.ViewModels.Settings.Extras;
using OCTech.OBD2;
using OCTech.OBD2.Communications;
using OCTech.Utilities.Settings;

namespace OBDFusion.Tests;

/// <summary>
/// The app past its start alert, with the adapter simulator; the navigation and dialog services that are not
/// in the build yet are test doubles: navigation opens the settings pages as the navigation service does, dialogs answer as told.
/// </summary>
public sealed class SettingsSession : IDisposable
{
    readonly Elm327Server server = new();

    public SettingsSession()
    {
        server.Start(0);
        App = new AppSession(services =>
        {
            foreach (var type in new[] { typeof(INavigationService), typeof(IDialogService) }.Where(t => !services.Any(s => s.ServiceType == t)))
                services.AddSingleton(type, sp => Double.Create(type, this, sp));
        });
        App.Screen.WaitFor("Caution");
        App.Send("tap OK");
    }

    public AppSession App { get; }

    /// <summary>Gets the dialog calls, as "Method: first argument".</summary>
    public List<string> Dialogs { get; } = [];

    /// <summary>Gets or sets the title of the item the single-selection dialog answers.</summary>
    public string? Selection { get; set; }

    public T Get<T>() where T : notnull => App.Screen.Services.GetRequiredService<T>();

    /// <summary>Opens a settings page from the main menu: Settings, then each button in turn.</summary>
    public string Open(params string[] path) => Send(["tap Settings", .. path]);

    /// <summary>Runs commands in turn; returns the screen after the last.</summary>
    public string Send(params string[] commands)
    {
        var screen = string.Empty;
        foreach (var command in commands)
            screen = App.Send(command);

        return screen;
    }

    public void Connect()
    {
        Get<ScanToolSettings>().Port = server.Port;
        Get<ScanTool>().ConnectAsync().GetAwaiter().GetResult();
    }

    public void Dispose()
    {
        App.Dispose();
        server.Stop();
    }

    public class Double : DispatchProxy
    {
        SettingsSession session = null!;
        IServiceProvider services = null!;

        public static object Create(Type type, SettingsSession session, IServiceProvider services)
        {
            var proxy = (Double)typeof(DispatchProxy).GetMethod(nameof(DispatchProxy.Create), 2, [])!.MakeGenericMethod(type, typeof(Double)).Invoke(null, null)!;
            (proxy.session, proxy.services) = (session, services);
            return proxy;
        }

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            Page? page = null;
            switch (method!.Name)
            {
                case "get_Settings":
                    return Create(typeof(ISettingsNavigation), session, services);
                case nameof(INavigationService.NavigateToAsync):
                    page = (Page)Activator.CreateInstance(typeof(App).Assembly.GetTypes().First(t => t.Name == (string)args![0]!))!;
                    var (name, value) = (((string)args![1]!).Split('=')[0], ((string)args![1]!).Split('=')[1]);
                    page.GetType().GetProperty(char.ToUpperInvariant(name[0]) + name[1..])!.SetValue(page, value);
                    break;
                case nameof(ISettingsNavigation.ShowExtrasCategory):
                    var category = services.GetRequiredService<ExtrasCategoryViewModel>();
                    category.SetExtrasCategory((ExtrasCategory)args![0]!);
                    page = new ExtrasCategoryPage(category) { Title = ((ExtrasCategory)args[0]!).Caption };
                    break;
                case nameof(ISettingsNavigation.ShowExtrasProduct):
                    var product = services.GetRequiredService<ExtrasProductViewModel>();
                    product.SetExtrasProduct((ExtrasProduct)args![1]!);
                    page = new ExtrasProductPage(product) { Title = ((ExtrasProduct)args[1]!).Name };
                    break;
                case nameof(IDialogService.DisplaySingleSelectionDialogAsync):
                    return Task.FromResult(((SingleOptionItem[])args![2]!).FirstOrDefault(i => i.Title == session.Selection));
                default:
                    lock (session.Dialogs)
                        session.Dialogs.Add($"{method.Name}: {args?.FirstOrDefault()}");
                    break;
            }

            if (page != null)
                return ((FlyoutPage)Application.Current!.Windows[0].Page!).Detail!.Navigation.PushAsync(page);

            return method.ReturnType == typeof(Task) ? Task.CompletedTask
                : method.ReturnType.IsGenericType && method.ReturnType.GetGenericTypeDefinition() == typeof(Task<>)
                    ? typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(method.ReturnType.GetGenericArguments())
                        .Invoke(null, [method.ReturnType.GetGenericArguments()[0] is { IsValueType: true } t ? Activator.CreateInstance(t) : null])
                    : null;
        }
    }
}
