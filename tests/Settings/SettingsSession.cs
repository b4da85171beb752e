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
/// The app past its start alert, with the adapter simulator. Until the navigation service is in the build, it and the dialogs it shows are doubles:
/// navigation opens the pages as NavigationService does, the single-selection dialog answers <see cref="Selection"/>, other dialogs are recorded.
/// </summary>
public sealed class SettingsSession : IDisposable
{
    readonly Elm327Server server = new();

    public SettingsSession()
    {
        server.Start(0);
        App = new AppSession(services =>
        {
            foreach (var type in services.Any(s => s.ServiceType == typeof(INavigationService)) ? [] : new[] { typeof(INavigationService), typeof(IDialogService) })
                services.AddSingleton(type, sp => Double.Create(type, this, sp));
        });
        App.Screen.WaitFor("Caution");
        App.Send("tap OK");
    }

    public AppSession App { get; }

    public List<string> Dialogs { get; } = [];

    public string? Selection { get; init; }

    public T Get<T>() where T : notnull => App.Screen.Services.GetRequiredService<T>();

    public string Open(params string[] path) => Send(["tap Settings", .. path]);

    public string Send(params string[] commands) => commands.Aggregate(string.Empty, (_, command) => App.Send(command));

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
            var proxy = (Double)typeof(DispatchProxy).GetMethod(nameof(Create), 2, [])!.MakeGenericMethod(type, typeof(Double)).Invoke(null, null)!;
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
                    page = (Page)Activator.CreateInstance(typeof(App).Assembly.GetTypes().First(t => t.Name == (string)args![0]!), Uri.UnescapeDataString(((string)args[1]!).Split('=')[1]))!;
                    break;
                case nameof(ISettingsNavigation.ShowExtrasCategory):
                    var category = services.GetRequiredService<ExtrasCategoryViewModel>();
                    category.SetExtrasCategory((ExtrasCategory)args![0]!);
                    page = new ExtrasCategoryPage(category);
                    break;
                case nameof(ISettingsNavigation.ShowExtrasProduct):
                    var product = services.GetRequiredService<ExtrasProductViewModel>();
                    product.SetExtrasProduct((ExtrasProduct)args![1]!);
                    page = new ExtrasProductPage(product);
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

            var result = method.ReturnType.IsGenericType ? method.ReturnType.GetGenericArguments()[0] : null;
            return method.ReturnType == typeof(Task) ? Task.CompletedTask : result == null ? null
                : typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(result).Invoke(null, [result.IsValueType ? Activator.CreateInstance(result) : null]);
        }
    }
}
