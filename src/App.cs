using Microsoft.Extensions.DependencyInjection;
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
        Resources.MergedDictionaries.Add(new OBDFusion.Resources.Styles.ExplicitStyles());
    }

    /// <summary>Gets the app's services.</summary>
    public static IServiceProvider? Services { get; private set; }

    /// <summary>Gets the service that reports errors.</summary>
    public static IErrorService? ErrorService { get; private set; }

    /// <inheritdoc />
    protected override Window CreateWindow(IActivationState? activationState)
    {
        var flyoutPage = Services!.GetRequiredService<MainFlyoutPage>();
        flyoutPage.Flyout = ActivatorUtilities.CreateInstance<MainFlyoutMenuPage>(Services!, flyoutPage);
        flyoutPage.Detail = new NavigationPage(Services!.GetRequiredService<MainPage>());
        return new Window(flyoutPage);
    }
}
