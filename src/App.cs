using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using OCTech.Utilities.Settings;
using OBDFusion.Pages.Main;
using OCTech.AppCore.Services;

namespace OBDFusion;

/// <summary>
/// The application: holds the services the pages reach statically, and opens the main window with the flyout menu and the main menu.
/// </summary>
public sealed class App : Application
{
    /// <summary>
    /// Initializes a new instance of the <see cref="App"/> class.
    /// </summary>
    public App(IServiceProvider services)
    {
        Services = services;
        ErrorService = services.GetRequiredService<IErrorService>();
        Preferences = services.GetRequiredService<Preferences>();
        Logger = services.GetRequiredService<ILogger<App>>();
    }

    /// <summary>Gets the app's services.</summary>
    public static IServiceProvider? Services { get; private set; }

    /// <summary>Gets the service that reports errors.</summary>
    public static IErrorService? ErrorService { get; private set; }

    /// <summary>Gets the app's settings.</summary>
    public static Preferences? Preferences { get; private set; }

    /// <summary>Gets the app's log.</summary>
    public static ILogger? Logger { get; private set; }

    /// <summary>Gets a value indicating whether the status bar is hidden.</summary>
    public static bool HideStatusBar => Preferences?.General.HideStatusBar.Value == true;

    /// <inheritdoc />
    protected override Window CreateWindow(IActivationState? activationState)
    {
        var flyoutPage = Services!.GetRequiredService<MainFlyoutPage>();
        flyoutPage.Flyout = ActivatorUtilities.CreateInstance<MainFlyoutMenuPage>(Services!, flyoutPage);
        flyoutPage.Detail = new NavigationPage(Services!.GetRequiredService<MainPage>());
        return new Window(flyoutPage);
    }
}
