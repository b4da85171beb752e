/*
 * Registers the dashboard services and view models, sets up gauge map rendering, and adds layout
 * helpers, a graph colour and several interfaces with no members. AddDashboards must run on the
 * service collection before App.Services is built.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using OBDFusion.Services;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Dashboards.Bindable.Gauges;
using OCTech.Dashboards.Gauges;
using OCTech.Mvvm.ViewModels.Dashboards;
using OCTech.Utilities.Settings;
using OCTech.Utilities.Settings.Dashboards;

namespace OBDFusion.Pages.Dashboards
{
    public static class DashboardServiceCollectionExtensions
    {
        public static IServiceCollection AddDashboards(this IServiceCollection services)
        {
            // The dashboard service and the three preference interfaces below are singletons; view
            // models are transient, so each resolution gives a new one.
            services.AddSingleton<IDashboardService, DashboardService>();
            services.AddTransient<IItemDetailsViewModel, DashboardPageViewModel>();
            // TryAdd keeps any IMainThreadService that was registered earlier.
            services.TryAddSingleton<IMainThreadService, MainThreadService>();
            // Each preference interface resolves to whatever Preferences instance the container
            // holds.
            services.AddSingleton<IUnitPreferences>(sp => sp.GetRequiredService<Preferences>());
            services.AddSingleton<IArcGaugePreferences>(sp => sp.GetRequiredService<Preferences>());
            services.AddSingleton<IDashboardPreferences>(sp => sp.GetRequiredService<Preferences>());
            // Registers every public, non-abstract type in the dashboard view models' assembly
            // whose name ends in "ViewModel" and whose namespace starts with theirs, so
            // sub-namespaces match too.
            foreach (var type in typeof(DashboardViewModel).Assembly.GetTypes().Where(t => t is { IsPublic: true, IsAbstract: false } && t.Name.EndsWith("ViewModel") && t.Namespace!.StartsWith(typeof(DashboardViewModel).Namespace!)))
            {
                services.AddTransient(type);
            }

            // The factory resolves IMainThreadService only when a provider is made, so
            // App.Services must be set by then.
            GaugeRenderingProvider.MapProviderFactory = () => new MapProvider(App.Services!.GetRequiredService<IMainThreadService>());
            return services;
        }
    }
}

namespace OBDFusion.Extensions
{
    public static class LayoutExtensions
    {
        public static void SetBackgroundColor(this Layout layout, Color? background, Color fallback, bool showGridLines)
        {
            // A null background falls back to the given colour.
            layout.BackgroundColor = background ?? fallback;
            layout.ChildrenAsViews<GridLinesView>().ForEach(g => g.ShowGridLines = showGridLines);
        }

        /// <summary>
        /// Only direct children are taken, and the result is a new list.
        /// </summary>
        public static List<T> ChildrenAsViews<T>(this Layout layout) => layout.Children.OfType<T>().ToList();
    }
}

namespace OBDFusion.Styles
{
    public static partial class GraphColors
    {
        public static readonly Color CarbonBlack = Color.FromArgb("#1E1E1E");
    }
}

namespace OBDFusion.Interfaces
{
    public interface IPidServices
    {
    }

    public interface IPidFilterServices
    {
    }

    public interface IGaugeService
    {
    }

    public interface ICacheFCaches
    {
    }
}

namespace OBDFusion.MauiMvvm
{
    public interface ISnackbarDisplayer
    {
    }
}
