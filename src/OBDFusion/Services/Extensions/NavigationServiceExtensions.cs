/*
 * Maps the dashboard route to the main page, then adds the application's pages to navigation, both
 * on the given navigation service.
 */
using OCTech.AppCore.Services;
using static OBDFusion.Constants;

namespace OBDFusion.Services.Extensions;

internal static partial class NavigationServiceExtensions
{
    internal static void Initialize(this INavigationService navigationService, Application application)
    {
        navigationService.RegisterRoute(Routes.Dashboard, typeof(Pages.Main.MainPage));

        navigationService.AddPagesToNavigation(application);
    }
}
